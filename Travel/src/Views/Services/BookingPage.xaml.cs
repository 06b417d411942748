/*
 * Shows a driver's details and a destination, prices the trip, and sends a car order to the
 * server. The four-argument constructor stores the user, driver, distance and per-km price, and
 * fills the driver labels from the cached car list. OnAppearing then recomputes the fare from
 * App.ToLat/ToLong and App.customPosition each time the page shows, and keeps it in TotalMonay.
 * The confirm handler builds an OrderCar from these fields and App's destination values, checks
 * Distance against App.AppConstraint.AllowDistanse, posts the order, and reports the result code
 * in a dialog.
 */
using System;
using Travel.ModelView;
using Travel.RestClient;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Travel.Model;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingPage : ContentPage
    {
        /// <summary>
        /// Only the four-argument constructor sets these. The parameterless constructor leaves them
        /// null or zero, so its fare uses a per-km price of 0.
        /// </summary>
        string UsrID;string DriverID;
        double Distance;
        double kmprice;
        /// <summary>
        /// Holds the fare as a string rounded to two places. OnAppearing writes it, and it is sent
        /// as TripTotalPrice. It is "0" when no destination is set.
        /// </summary>
        string TotalMonay = "0";
        /// <summary>
        /// True while an order request is in flight. Repeated taps then show a wait message instead
        /// of sending a second order.
        /// </summary>
        bool confirmBookingPressd = false;
        public BookingPage()
        {
            InitializeComponent();
            // LangID 1 aligns the labels to the start. Any other value aligns them to the end.
            if (App.LangID == 1)
            {
                DriverName.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                DriverPhone.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                CarSeat.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                CarNo.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                GoingingTo.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            }
            else
            {
                DriverName.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                DriverPhone.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                CarSeat.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                CarNo.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                GoingingTo.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
            }
            GoingingTo.Text = new Travel.ModelView.Language(App.LangID).GoingingTo;
        }

        protected override void OnAppearing()
        {
            LabelPlace.Text = App.ToPlace;
            // A fare is computed only when there is a destination name and both coordinates are
            // positive. A zero or negative latitude or longitude counts as no destination.
            if(!string.IsNullOrEmpty(App.ToPlace)&&App.ToLat>0 && App.ToLong > 0)
            {
                Functions f = new Functions();
                
                // Computes the distance between the destination and App.customPosition with the
                // 'K' option. The label below reports this value as KM.
                var locDistance = f.distance(Convert.ToDouble(App.ToLat), Convert.ToDouble(App.ToLong), Convert.ToDouble(App.customPosition.Latitude), Convert.ToDouble(App.customPosition.Longitude),'K');
               // Fare is the base price plus the per-km price for every km after the first. For
               // example, FromPrice 10, kmprice 5 and a 3.4 km trip give 10 + 5 × 2.4 = 22; a trip
               // under 1 km costs the base price.
               var totmoney=Convert.ToDouble(App.FromPrice)+(Convert.ToDouble(kmprice)*Math.Max(locDistance-1, 0));
                TotalMonay = Math.Round(totmoney, 2).ToString();
                TotalPrice.Text = "Distance is :"+Math.Round(locDistance, 2).ToString()+" KM  Price is :"+Math.Round(totmoney, 2).ToString() + " SDG";
            }
            else
            {
                // Reset so that a fare from an earlier destination is not sent with the order.
                TotalMonay = "0";
                TotalPrice.Text ="";
            }
        }
        public BookingPage(string UserID, string DriverID, double Distance,double KMprice)
        {
            InitializeComponent();
            UsrID = UserID;kmprice = KMprice;
            this.Distance = Distance;
            Confiram.Text = new Travel.ModelView.Language(App.LangID).confirmbooking;
            this.DriverID = DriverID;
            CarImage.Source = "defaultcar.png";
            // Expects DriverID to match a UserID in App.cars.d.CarsList. The matching entry
            // supplies every driver and car label below.
            CarsData cars = App.cars.d.CarsList.Find(x => x.UserID.Equals(DriverID));
            DriverName.Text = new Travel.ModelView.Language(App.LangID).NameDriver + cars.UserName;
            CarName.Text = "-- "+cars.CarName + " --";
            DriverPhone.Text =new Travel.ModelView.Language(App.LangID).PhoneNumberDriver +  cars.Phone;
            CarSeat.Text =new Travel.ModelView.Language(App.LangID).Numberseats +  cars.CarSeat;
            CarNo.Text =new Travel.ModelView.Language(App.LangID).carLicense +  cars.CarNo;
            LabelPlace.Text = App.ToPlace;
            if (App.LangID == 1)
            {
                DriverName.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                DriverPhone.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                CarSeat.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                CarNo.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                GoingingTo.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            }
            else
            {
                DriverName.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                DriverPhone.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                CarSeat.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                CarNo.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                GoingingTo.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
            }
            GoingingTo.Text = new Travel.ModelView.Language(App.LangID).GoingingTo;
        }
        /// <summary>
        /// Opens the place-selection page. OnAppearing runs again when this page shows, so it
        /// rereads App.ToPlace and reprices the trip.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Travel.Views.DetermineView.DetermainPlaceCS());
        }
        /// <summary>
        /// Runs SendToServer every ExpectedTicks seconds. The callback returns true, which keeps
        /// the Xamarin.Forms timer repeating.
        /// </summary>
        public void Call(int ExpectedTicks)
        {
            Device.StartTimer(TimeSpan.FromSeconds(ExpectedTicks), () => {

                SendToServer();
                return true;
            });
        }
        bool SendToServer()
        {
            // Replaces the destination caption with the place name only when App.TapLocation and
            // App.ToPlace are both non-empty. The method always returns true.
            if (!string.IsNullOrEmpty(App.TapLocation)&&!string.IsNullOrEmpty(App.ToPlace))
            {
                GoingingTo.Text = App.ToPlace;
            }
            return true;
        }
        async void Button_Clicked(object sender, EventArgs e)
        {
            if (!confirmBookingPressd)
            {
                // Set before any await, so a tap that arrives while the request is pending takes
                // the else branch.
                confirmBookingPressd = true;
                RestClient_API rest = new RestClient_API();
                OrderCar order = new OrderCar();
                order.orderCar = new OrderCarData();
                order.orderCar.DriverID = this.DriverID;
                order.orderCar.UserID = UsrID;
                order.orderCar.TripTotalPrice = TotalMonay;
                // Uses the same test OnAppearing uses to compute the fare. Latitude, longitude and
                // name are sent even when the flag is "0".
                if (!string.IsNullOrEmpty(App.ToPlace) && App.ToLat > 0 && App.ToLong > 0)
                {
                    order.orderCar.isdeterminPlace = "1";
                }
                else
                {
                    order.orderCar.isdeterminPlace = "0";
                }
                order.orderCar.determinPlace_lat = App.ToLat.ToString();
                order.orderCar.determinPlace_long = App.ToLong.ToString();
                order.orderCar.determinPlace_name = App.ToPlace;
                // Orders only when the stored Distance is strictly below the configured limit.
                // With AllowDistanse "5", a distance of 4.9 sends the order, while 5 shows
                // RequestSent5. Double.Parse throws if the setting is not a number.
                if (Distance < Double.Parse(App.AppConstraint.AllowDistanse))
                {
                    Loading.IsRunning = true;
                    var back = await rest.OrderCar(order);
                    Loading.IsRunning = false;
                    // Cleared once the server replies, so the user can try again after a refused
                    // order.
                    confirmBookingPressd = false;
                    // A positive result is treated as success. The booking flag and the per-km
                    // price are stored app-wide, and the page closes after the alert.
                    if (back > 0)
                    {
                        App.HasBooking = true;
                        App.KmPricerRegusted = kmprice;
                        await DisplayAlert(new Travel.ModelView.Language(App.LangID).Confirmation, new Travel.ModelView.Language(App.LangID).RequestSent, new Travel.ModelView.Language(App.LangID).OK);
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        // Results -3 and -4 each have their own message. Any other zero or
                        // negative value shows RequestSent2.
                        if(back== -3)
                        {
                            await DisplayAlert(new Travel.ModelView.Language(App.LangID).Confirmation, new Travel.ModelView.Language(App.LangID).RequestSent3, new Travel.ModelView.Language(App.LangID).OK);
                        }
                        else if(back==-4)
                        {
                            await DisplayAlert(new Travel.ModelView.Language(App.LangID).Confirmation, new Travel.ModelView.Language(App.LangID).RequestSent4, new Travel.ModelView.Language(App.LangID).OK);
                        }
                        else
                        {
                            await DisplayAlert(new Travel.ModelView.Language(App.LangID).Confirmation, new Travel.ModelView.Language(App.LangID).RequestSent2, new Travel.ModelView.Language(App.LangID).OK);
                        }
                      
                    }
                }
                else
                {
                    // Cleared here too, since no request was sent.
                    confirmBookingPressd = false;
                    await DisplayAlert(new Travel.ModelView.Language(App.LangID).Confirmation, new Travel.ModelView.Language(App.LangID).RequestSent5, new Travel.ModelView.Language(App.LangID).OK);
                }
            }
            else
            {
                // Shown while an earlier order is still pending. The message is a fixed string
                // rather than a Language entry.
                await DisplayAlert(new Travel.ModelView.Language(App.LangID).Confirmation, "من فضلك انتظر ريثما تكتمل العملية", new Travel.ModelView.Language(App.LangID).OK);
            }
        }
    }
}
