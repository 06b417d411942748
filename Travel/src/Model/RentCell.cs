/*
 * Builds a white row of three stacked labels. The first shows a name bound to ArabicLabel. The
 * other two show price lines written in code from the bound paramterValue item.
 */
using Xamarin.Forms;

namespace Travel.Model
{
    public class RentCell : ViewCell
    {
        /// <summary>
        /// The labels are kept as fields so OnBindingContextChanged can set their text after
        /// construction.
        /// </summary>
        private Label lblName = new Label();
        private Label lblFrom = new Label();
        private Label LblKmPrice = new Label();

        public RentCell()
        {
            StackLayout MainstackLayout = new StackLayout();
            StackLayout NewCstackLayout1 = new StackLayout();
            StackLayout NewCstackLayout2 = new StackLayout();
            StackLayout NewCstackLayout3 = new StackLayout();


            lblName.SetBinding(Label.TextProperty, "ArabicLabel");

            MainstackLayout.BackgroundColor = Color.FromHex("#ffffff");
            lblName.TextColor = Color.FromHex("#000000");
            lblName.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lblName.FontAttributes = FontAttributes.Italic;
            lblFrom.TextColor = Color.FromHex("#000000");
            lblFrom.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            lblFrom.FontAttributes = FontAttributes.Italic;
            LblKmPrice.TextColor = Color.FromHex("#000000");
            LblKmPrice.FontSize = (Device.GetNamedSize(NamedSize.Medium, typeof(Label)));
            LblKmPrice.FontAttributes = FontAttributes.Italic;

            NewCstackLayout1.Children.Add(lblName);//ar
            NewCstackLayout2.Children.Add(lblFrom);
            NewCstackLayout3.Children.Add(LblKmPrice);

            MainstackLayout.Padding = new Thickness(20, 15, 20, 15);
            MainstackLayout.Children.Add(NewCstackLayout1);
            MainstackLayout.Children.Add(NewCstackLayout2);
            MainstackLayout.Children.Add(NewCstackLayout3);


            View = MainstackLayout;
        }
        /// <summary>
        /// This runs whenever the cell's BindingContext is replaced.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // If the context is null or not a paramterValue, both price labels keep whatever text
            // they already had.
            var item = BindingContext as paramterValue;
            if (item != null)
            {
                // LangID 1 selects English and any other value selects Arabic; for example,
                // FromPrice 50 gives "Start From  50 SDG". The text is written only here, so later
                // changes to the item or to the language show only when the context is set again.
                lblFrom.Text = (App.LangID == 1) ? "Start From  " + item.FromPrice + " SDG" : "إبتداءاً من " + item.FromPrice + " SDG";
                LblKmPrice.Text = (App.LangID == 1) ? "Km Price " + item.KMprice + " SDG" : " الكيلو  " + item.KMprice + " SDG";
            }
        }
    }
}
