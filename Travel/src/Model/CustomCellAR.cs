/*
 * Builds a list row showing the bound item's Address text beside its Url image. A horizontal stack
 * holds the text stack first and the image stack second. That puts the text before the 100 by 100
 * image and pushes it toward the image. Everything sits inside a white, padded outer stack.
 */
using Xamarin.Forms;

namespace Travel.Model
{
    public class CustomCellAR : ViewCell
    {
        public CustomCellAR()
        {
            StackLayout MainstackLayout = new StackLayout();
            StackLayout ChildstackLayout = new StackLayout();
            StackLayout TextstackLayout = new StackLayout();
            StackLayout stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };



            Label lbl = new Label();
            // Binding paths are resolved by name on the bound item at runtime, so an item without
            // an Address property leaves the label blank.
            lbl.SetBinding(Label.TextProperty, "Address");
            Image myImage = new Image();
            myImage.SetBinding(Image.SourceProperty, "Url");
            myImage.HeightRequest = 100;
            myImage.WidthRequest = 100;

            MainstackLayout.BackgroundColor = Color.FromHex("#ffffff");
            ChildstackLayout.Orientation = StackOrientation.Horizontal;
            TextstackLayout.Orientation = StackOrientation.Horizontal;
            stackLayout.Orientation = StackOrientation.Horizontal;
            lbl.TextColor = Color.FromHex("#000000");
            lbl.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lbl.FontAttributes = FontAttributes.Italic;
            lbl.HorizontalTextAlignment = TextAlignment.Start;
            // The style is read from the app-wide resources, so Application.Current must exist
            // when the cell is built. The color, size and italics set directly on the label still
            // override the style's setters.
            lbl.Style = (Style)Application.Current.Resources["LabelStype"];

            TextstackLayout.HorizontalOptions = LayoutOptions.EndAndExpand;




            TextstackLayout.Children.Add(lbl);
            ChildstackLayout.Children.Add(myImage);

            stackLayout.Children.Add(TextstackLayout);
            stackLayout.Children.Add(ChildstackLayout);



            // Left and right padding is 5 and top and bottom padding is 15. The 2-unit bottom
            // margin leaves a thin gap under each white row.
            MainstackLayout.Padding = new Thickness(5, 15, 5, 15);
            MainstackLayout.Margin = new Thickness(0, 0, 0, 2);
            MainstackLayout.Children.Add(stackLayout);

            View = MainstackLayout;
        }
    }
}
