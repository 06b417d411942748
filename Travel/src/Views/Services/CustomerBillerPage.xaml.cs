/*
 * Shows a trip bill from one '#'-separated string: the constructor splits it, fills the labels
 * with text in the language chosen by App.LangID, and keeps the driver's details. Both the back
 * button and the page's button go to the main menu when App.FromRequst is set, and otherwise pop
 * this page. The rating action passes the kept driver details to RatingDriverPage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Travel.ModelView;


namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerBillerPage : ContentPage
    {
        /// <summary>
        /// These four values are kept only so RatingDriverClicked can pass them on.
        /// </summary>
        public string driverName { get; set; }
        public string DriverImage { get; set; }
        public string DriverCar { get; set; }
        public int Driverid { get; set; }
        public CustomerBillerPage(string txt)
        {
            InitializeComponent();
            // The string needs at least six fields, in the order name, image, car, id, distance,
            // money. For example, "N#I#C#7#12.5#30" sets Driverid to 7, and the distance label
            // ends in "12.5 KM".
            string[] d = txt.Split('#');
            CustomerName.Text = (App.LangID == 1 ? "Driver Name : " : "اسم السائق   :") + d[0];
            driverName = d[0];
            DriverImage = d[1];
            DriverCar = d[2];
            Driverid = int.Parse(d[3]);
            CustomerCar.Text = (App.LangID == 1 ? "Motor Name  : " : "اسم الموتر :") + d[2];
            Distance.Text = (App.LangID == 1 ? "Distance :" : "المسافة الكلية : ") + d[4] + " KM";
            Money.Text = (App.LangID == 1 ? "Total Money " : "المبلغ الكلي :") + d[5];

            // With LangID 2 the labels read right to left.
            if (App.LangID == 2)
            {

                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (App.FromRequst)
                {

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Travel.ModelView.Functions function = new Travel.ModelView.Functions();
                        function.GoToMainMenu();
                    });
                }
                else
                {
                    Navigation.PopAsync();
                }

                // Returning true tells Xamarin.Forms the back press was handled, so it doesn't pop
                // the page a second time.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            if (App.FromRequst)
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    Travel.ModelView.Functions function = new Travel.ModelView.Functions();
                    function.GoToMainMenu();
                });

            }
            else
            {
                Navigation.PopAsync();
            }


        }

        private void RatingDriverClicked(object sender, EventArgs e)
        {
            // Passes the values kept by the constructor, in the order name, car, image, id.
            Navigation.PushAsync(new RatingDriverPage(driverName, DriverCar, DriverImage, Driverid));
        }
    }
}
