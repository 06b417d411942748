/*
 * Builds a white list row holding one label bound to the item's TextResponse, start-aligned and
 * vertically centered.
 */
using Xamarin.Forms;

namespace Travel.Model
{
    public class OrderOutputCustomCell : ViewCell
    {
        public OrderOutputCustomCell()
        {
            StackLayout MainstackLayout = new StackLayout();
            StackLayout stackLayout = new StackLayout();

            Label lbl = new Label();
            // The bound item needs a TextResponse property, as OrderOutput and TripDetails have;
            // otherwise the label stays blank.
            lbl.SetBinding(Label.TextProperty, "TextResponse");
            Image myImage = new Image();
            myImage.SetBinding(Image.SourceProperty, "ImageCar");
            myImage.HeightRequest = 50;
            myImage.WidthRequest = 50;

            MainstackLayout.BackgroundColor = Color.FromHex("#ffffff");
            stackLayout.Orientation = StackOrientation.Horizontal;
            lbl.TextColor = Color.FromHex("#000000");
            // This requires Application.Current. Values set directly on the label, before or after
            // this line, take precedence over the style's setters.
            lbl.Style = (Style)Application.Current.Resources["LabelStype"];
            lbl.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lbl.HorizontalTextAlignment = TextAlignment.Start;
            lbl.VerticalTextAlignment = TextAlignment.Center;
            // Centering both the text and the label itself keeps the text in the middle of the
            // row's height.
            lbl.VerticalOptions = LayoutOptions.Center;

            MainstackLayout.Padding = new Thickness(5, 15, 5, 15);
            stackLayout.Children.Add(lbl);
            MainstackLayout.Children.Add(stackLayout);
            View = MainstackLayout;
        }
    }
}
