/*
 * Builds a white list row with one start-aligned label bound to the item's TextResponse, padded 5
 * on the sides and 15 on top and bottom.
 */
using Xamarin.Forms;

namespace Travel.Model
{
    public class TripCustomCell : ViewCell
    {
        public TripCustomCell()
        {
            StackLayout MainstackLayout = new StackLayout();
            StackLayout stackLayout = new StackLayout();

            Label lbl = new Label();
            // TripDetails has only a TextResponse property, so its rows can be shown with this
            // cell.
            lbl.SetBinding(Label.TextProperty, "TextResponse");
            Image myImage = new Image();
            myImage.SetBinding(Image.SourceProperty, "ImageCar");
            myImage.HeightRequest = 50;
            myImage.WidthRequest = 50;

            MainstackLayout.BackgroundColor = Color.FromHex("#ffffff");
            lbl.TextColor = Color.FromHex("#000000");
            // Application.Current must be set. The label's own color and size override the style's
            // setters.
            lbl.Style = (Style)Application.Current.Resources["LabelStype"];
            lbl.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lbl.HorizontalTextAlignment = TextAlignment.Start;

            MainstackLayout.Padding = new Thickness(5, 15, 5, 15);
            stackLayout.Children.Add(lbl);
            MainstackLayout.Children.Add(stackLayout);
            View = MainstackLayout;
        }
    }
}
