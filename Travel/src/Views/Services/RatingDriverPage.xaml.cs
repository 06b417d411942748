/*
 * Shows a driver's name, car and photo, then sends the passenger's rating of that driver and
 * reports the outcome. The constructor fills the labels, using English text when App.LangID is 1
 * and Arabic text aligned to the end otherwise. The button handler builds a RatingDriver request
 * from App.UserId, the stored DriverID and App.Rating, then awaits RestClient_API.RatingDriver. On
 * success it thanks the user and returns to the main menu; other results and exceptions go to
 * NotSent.
 */
using System;
using System.Threading.Tasks;
using Travel.Model;
using Travel.RestClient;
using Travel.ModelView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Extensions;
using FFImageLoading.Work;
using Plugin.Connectivity;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingDriverPage : ContentPage
    {
        public string driverName { get; set; }
        public string _DriverImage { get; set; }
        public string DriverCar { get; set; }
        /// <summary>
        /// Set by the constructor and read by Button_Clicked as the rated driver's id.
        /// </summary>
        public int DriverID { get; set; }

        public RatingDriverPage(string DriverName,string DriverCar , string _DriverImage , int driverId)
        {
            InitializeComponent();
            driverName = DriverName;
            this._DriverImage = _DriverImage;
            this.DriverCar = DriverCar;
            DriverID = driverId;

            // The photo is set only when a path is given, and the path is appended to the client's
            // base url.
            if (!string.IsNullOrEmpty(_DriverImage))
            {
                DriverImage.Source = new RestClient_API().url + _DriverImage;
            }
            Driver.Text = new ModelView.Language(App.LangID).NameDriver + DriverName;

            // LangID 1 selects English labels; any other value selects Arabic labels with both
            // texts aligned to the end.
            if (App.LangID == 1)
            {
                Cartxt.Text = "Car Name : " + DriverCar;
            }
            else
            {
                Driver.HorizontalTextAlignment = TextAlignment.End;
                Cartxt.HorizontalTextAlignment = TextAlignment.End;
                Cartxt.Text = "اسم العربة : " + DriverCar;
            }
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {

            try
            {
                RestClient_API client = new RestClient_API();
                RatingDriver rate = new RatingDriver();
                rate.RatingDriverobj = new RatingDriverData();
                // int.Parse throws on an empty or non-numeric App.UserId; the catch below tells the
                // user, and nothing is sent.
                rate.RatingDriverobj.userid = int.Parse(App.UserId);
                rate.RatingDriverobj.driverid = DriverID;
                rate.RatingDriverobj.rating = App.Rating;

                // The spinner runs only during the awaited call. It is cleared after the call and
                // again in the catch, so a failed call does not leave it spinning.
                Loading.IsRunning = true;
                int result = await client.RatingDriver(rate);
                Loading.IsRunning = false;
                // Only a result of 1 thanks the passenger and leaves the page; any other result
                // tells the user and leaves the page open.
                if (result == 1)
                {
                    if (App.LangID == 1)
                    {
                        await DisplayAlert("Note", "Thanks To Rating ", "OK");

                    }
                    else
                    {
                        await DisplayAlert("تاكيد ", "شكرا لتقيمك لسائق", "تم");
                    }

                    // Navigation is queued on the main thread once the thank-you alert has been
                    // dismissed.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        new Functions().GoToMainMenu();

                    });
                }
                else
                    await NotSent();
            }
            catch (Exception)
            {
                Loading.IsRunning = false;
                await NotSent();
            }


        }

        /// <summary>
        /// Shared failure path that shows the localized try-again text; callers await the alert.
        /// </summary>
        Task NotSent()
        {
            return DisplayAlert("Note !", new Language(App.LangID).TryAgain, "OK");
        }
    }
}
