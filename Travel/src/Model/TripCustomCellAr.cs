/*
 * Builds a white list row whose italic, end-aligned TextResponse label is pushed to the far end of
 * a horizontal row. A 2-unit bottom margin separates each row from the next.
 */
using Xamarin.Forms;

namespace Travel.Model
{
    public class TripCustomCellAr : ViewCell
    {
        public TripCustomCellAr()
        {
            StackLayout MainstackLayout = new StackLayout();
            StackLayout ChildstackLayout = new StackLayout();
            StackLayout TextstackLayout = new StackLayout();
            StackLayout stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };



            Label lbl = new Label();
            lbl.SetBinding(Label.TextProperty, "TextResponse");
            Image myImage = new Image();
            myImage.SetBinding(Image.SourceProperty, "ImageCar");
            myImage.HeightRequest = 50;
            myImage.WidthRequest = 50;

            MainstackLayout.BackgroundColor = Color.FromHex("#ffffff");
            ChildstackLayout.Orientation = StackOrientation.Horizontal;
            TextstackLayout.Orientation = StackOrientation.Horizontal;
            // stackLayout holds only the text stack, so nothing else competes with it for width.
            stackLayout.Orientation = StackOrientation.Horizontal;
            lbl.TextColor = Color.FromHex("#000000");
            lbl.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lbl.FontAttributes = FontAttributes.Italic;
            lbl.HorizontalTextAlignment = TextAlignment.End;
            // The style comes from app resources and needs Application.Current. The label's
            // locally set values win over the style's setters.
            lbl.Style = (Style)Application.Current.Resources["LabelStype"];

            // EndAndExpand gives the text stack the spare width and places it at the end of that
            // space, so short text hugs the right edge in left-to-right flow.
            TextstackLayout.HorizontalOptions = LayoutOptions.EndAndExpand;




            TextstackLayout.Children.Add(lbl);

            stackLayout.Children.Add(TextstackLayout);



            MainstackLayout.Padding = new Thickness(5, 15, 5, 15);
            MainstackLayout.Margin = new Thickness(0, 0, 0, 2);
            MainstackLayout.Children.Add(stackLayout);

            View = MainstackLayout;
        }
    }
}
