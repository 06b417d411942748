using Xamarin.Forms;

namespace FenneRen.Model
{
#pragma warning disable
	/// <summary>
	/// A list row showing an image followed by a label, bound to the item's "Address" and "Url"
	/// properties.
	/// </summary>
	public class CustomCell : ViewCell
	{
        #region Costructor
        public CustomCell()
		{
            //instantiate each of our views
            StackLayout stackLayout1 = new StackLayout();
           
            StackLayout horizontalLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Label label = new Label { HorizontalTextAlignment = TextAlignment.Start };
            // The fixed 70x70 size keeps every row's image the same size, whatever the source
            // image is.
            Image image = new Image() { HeightRequest = 70, WidthRequest = 70 };
            //set bindings
            label.SetBinding(Label.TextProperty, "Address");
            // Binding paths are plain strings, so renaming Address or Url on the bound item leaves
            // the row empty instead of failing.
            image.SetBinding(Image.SourceProperty, "Url");
         
            stackLayout1.BackgroundColor = Color.FromHex("#ffffff");

            //Size your views
            horizontalLayout.Orientation = StackOrientation.Horizontal;

            //size and color your text
            label.TextColor = Color.FromHex("#000000");

            //Give the text a style from our resource file
            label.Style = (Style)Application.Current.Resources["LabelStype"];

            //set font size for platform
            label.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));

            //Align where the label will appear inside the cell
            label.HorizontalTextAlignment = TextAlignment.Start;
            label.VerticalTextAlignment = TextAlignment.Center;
            // VerticalOptions centres the label inside the row next to the taller image.
            // VerticalTextAlignment only centres the text within the label's own box.
            label.VerticalOptions = LayoutOptions.Center;

            //add some breathing room at the top and bottom
            stackLayout1.Padding = new Thickness(5, 15, 5, 15);

            //Add the image to the layout
            horizontalLayout.Children.Add(image);
            //Add the label to teh layout
            horizontalLayout.Children.Add(label);
            //Add the layout to your view cell
            stackLayout1.Children.Add(horizontalLayout);
            // The outer layout carries the white background and the padding. The inner row holds
            // the image and then the label, in that order.
            View = stackLayout1;
        }
        #endregion

    }
}
