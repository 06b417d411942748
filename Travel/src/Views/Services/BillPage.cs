/*
 * Fetches the bill of one order from the REST API each time the page appears and writes it into
 * one label. The text is in English when App.LangID is 1 and in Arabic otherwise. The Back button
 * leaves through Functions.GoToMainMenu.
 */
using System;
using Travel.Model;
using Travel.RestClient;
using Xamarin.Forms;

namespace Travel.Views.Services
{
    /// <summary>The bill of an ended order as the booking service reckons it.</summary>
    public class BillPage : ContentPage
    {
        readonly int orderId;
        readonly Label bill = new Label { Style = (Style)Application.Current.Resources["LabelStype"], FontSize = 20 };

        public BillPage(int orderId)
        {
            this.orderId = orderId;
            Title = App.LangID == 1 ? "Bill" : "الفاتورة";
            var back = new Button { Text = "Back To Menu", Style = (Style)Application.Current.Resources["buttonStyle"] };
            back.Clicked += (sender, e) => new Travel.ModelView.Functions().GoToMainMenu();
            Content = new StackLayout { Margin = new Thickness(10, 20, 10, 0), Children = { bill, back } };
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every OnAppearing, so coming back to the page loads the bill again.
            Biller biller = await new RestClient_API().GetBillerAsync(new BillerIn { billerIn = new BillerData { OrderId = orderId } });
            // When there is no reply, or the status is "-1", the label shows the reply's Message,
            // or stays empty if there is no Message, instead of the bill lines.
            if (biller?.d == null || biller.d.status == "-1")
            {
                bill.Text = biller?.d?.Message ?? "";
                return;
            }
            bill.Text = (App.LangID == 1 ? "Customer : " : "الزبون : ") + biller.d.UserName + "\n"
                + (App.LangID == 1 ? "From Price : " : "سعر البداية : ") + biller.d.FromPrice + " SDG\n"
                + (App.LangID == 1 ? "KM Price : " : "سعر الكيلو : ") + biller.d.KMPrice + " SDG\n"
                + (App.LangID == 1 ? "Total Money : " : "المبلغ الكلي : ") + biller.d.TotalMony + " SDG";
        }
    }
}
