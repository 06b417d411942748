/*
 * Builds a white list row with an italic, end-aligned TextResponse label. The label sits in a text
 * stack that expands across the horizontal row, and a 2-unit bottom margin leaves a gap below each
 * row.
 */
using Xamarin.Forms;

namespace Travel.Model
{
    public class OrderOutputCustomCellAr : ViewCell
    {
        public OrderOutputCustomCellAr()
        {
            StackLayout MainstackLayout = new StackLayout();
            StackLayout ChildstackLayout = new StackLayout();
            StackLayout TextstackLayout = new StackLayout();
            StackLayout stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };



            Label lbl = new Label();
            // This uses the same binding path as OrderOutputCustomCell, so either cell can show
            // the same items.
            lbl.SetBinding(Label.TextProperty, "TextResponse");
            Image myImage = new Image();
            myImage.SetBinding(Image.SourceProperty, "ImageCar");
            myImage.HeightRequest = 50;
            myImage.WidthRequest = 50;

            MainstackLayout.BackgroundColor = Color.FromHex("#ffffff");
            ChildstackLayout.Orientation = StackOrientation.Horizontal;
            TextstackLayout.Orientation = StackOrientation.Horizontal;
            stackLayout.Orientation = StackOrientation.Horizontal;
            lbl.TextColor = Color.FromHex("#000000");
            lbl.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lbl.FontAttributes = FontAttributes.Italic;
            lbl.HorizontalTextAlignment = TextAlignment.End;
            // This requires Application.Current. The label's local color, size, italics and
            // alignment outrank the style's setters.
            lbl.Style = (Style)Application.Current.Resources["LabelStype"];

            // EndAndExpand gives the text stack the row's spare width and places it at the end of
            // that space, which is the right side in left-to-right flow.
            TextstackLayout.HorizontalOptions = LayoutOptions.EndAndExpand;




            TextstackLayout.Children.Add(lbl);

            stackLayout.Children.Add(TextstackLayout);
            stackLayout.Children.Add(ChildstackLayout);



            MainstackLayout.Padding = new Thickness(5, 15, 5, 15);
            MainstackLayout.Margin = new Thickness(0, 0, 0, 2);
            MainstackLayout.Children.Add(stackLayout);

            View = MainstackLayout;
        }
    }
}
