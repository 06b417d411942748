/*
 * Builds the same three-label white row as RentCell, with each label start-aligned. The name binds
 * to ArabicLabel, and the two price lines are filled in code from the bound paramterValue item
 * whenever the context changes.
 */
using Xamarin.Forms;

namespace Travel.Model
{
    public class RentCellAr : ViewCell
    {
        /// <summary>
        /// These are fields rather than locals so the context handler can write their text.
        /// </summary>
        private Label lblName = new Label();
        private Label lblFrom = new Label();
        private Label LblKmPrice = new Label();

        public RentCellAr()
        {
            StackLayout MainstackLayout = new StackLayout();
            StackLayout NewCstackLayout1 = new StackLayout();
            StackLayout NewCstackLayout2 = new StackLayout();
            StackLayout NewCstackLayout3 = new StackLayout();


            // Only the name uses a binding; the two price labels never bind and get their text
            // solely from OnBindingContextChanged.
            lblName.SetBinding(Label.TextProperty, "ArabicLabel");

            MainstackLayout.BackgroundColor = Color.FromHex("#ffffff");
            lblName.TextColor = Color.FromHex("#000000");
            lblName.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lblName.FontAttributes = FontAttributes.Italic;
            lblName.HorizontalTextAlignment = TextAlignment.Start;

            lblFrom.TextColor = Color.FromHex("#000000");
            lblFrom.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lblFrom.FontAttributes = FontAttributes.Italic;
            lblFrom.HorizontalTextAlignment = TextAlignment.Start;

            LblKmPrice.TextColor = Color.FromHex("#000000");
            LblKmPrice.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            LblKmPrice.FontAttributes = FontAttributes.Italic;
            LblKmPrice.HorizontalTextAlignment = TextAlignment.Start;

            NewCstackLayout1.Children.Add(lblName);//ar
            NewCstackLayout2.Children.Add(lblFrom);
            NewCstackLayout3.Children.Add(LblKmPrice);

            MainstackLayout.Padding = new Thickness(20, 15, 20, 15);
            MainstackLayout.Children.Add(NewCstackLayout1);
            MainstackLayout.Children.Add(NewCstackLayout2);
            MainstackLayout.Children.Add(NewCstackLayout3);


            View = MainstackLayout;
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null or non-paramterValue context skips the update, so the labels keep their
            // earlier text.
            var item = BindingContext as paramterValue;
            if (item != null)
            {
                // Any LangID other than 1 selects Arabic text. For example, KMprice 20 on the next
                // line gives "Km Price 20 SDG" in English. The values are joined by string
                // concatenation, so a null value adds nothing, and the text does not follow later
                // changes to the item.
                lblFrom.Text = (App.LangID == 1) ? "Start From  " + item.FromPrice + " SDG" : "إبتداءاً من " + item.FromPrice + " SDG";
                LblKmPrice.Text = (App.LangID == 1) ? "Km Price " + item.KMprice + " SDG" : " الكيلو  " + item.KMprice + " SDG";
            }
        }
    }
}
