/*
 * Lists the cars it is given and books the one the user picks. It first checks the car's distance
 * against App.AppConstraint, then orders the car from the REST booking API, then records the
 * request in the Parse store through App._DBmanger. The trip is built once as a GetOrderOUTData
 * and copied into the REST OrderCarData, so both stores get the same values. On success it fills
 * many App fields and replaces MainPage with a new NavigationPage around RouteCoordinates, which
 * leaves the booking pages behind.
 */
using System;
using System.Collections.Generic;
using FenneRen.Model;
using Travel.Model;
using Travel.ModelView;
using Travel.RestClient;
using Travel.Views.Services;
using Xamarin.Forms;

namespace Travel.Views.RidesView
{
    /// <summary>
    /// The nearest free cars for the chosen trip. Choosing one orders it from the booking service,
    /// records the request in the Parse store and opens the trip page for it.
    /// </summary>
    public class AutoSearchBookingResultPage : ContentPage
    {
        readonly string totalMoney;
        /// <summary>
        /// Set while an order is under way so that a second pick sends nothing. It is cleared when
        /// the order is refused or fails, and it stays set after success because the page is
        /// replaced.
        /// </summary>
        bool ordering = false;

        public AutoSearchBookingResultPage(List<ListCar> cars, string totalMoney)
        {
            this.totalMoney = totalMoney;
            Title = new Language(App.LangID).AutoBookingTitle;
            // When App.LangID is 1 the list uses CustomCell; any other value uses CustomCellAR.
            var listView = new ListView
            {
                ItemTemplate = new DataTemplate(App.LangID == 1 ? typeof(CustomCell) : typeof(CustomCellAR)),
                HasUnevenRows = true,
                ItemsSource = cars
            };
            listView.ItemSelected += OnItemSelected;
            Content = new StackLayout
            {
                Children =
                {
                    new Label { Text = new Language(App.LangID).confirmbooking, Style = (Style)Application.Current.Resources["LabelStype"], HorizontalTextAlignment = TextAlignment.Center },
                    listView
                }
            };
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var car = e.SelectedItem as ListCar;
            if (car == null || ordering)
                return;
            ((ListView)sender).SelectedItem = null;
            var language = new Language(App.LangID);
            try
            {
                // A car at or beyond the allowed distance is refused without an order. For
                // example, with AllowDistanse "5" a car at 5.0 gets RequestSent5. A malformed
                // setting throws and ends in the catch below.
                if (car.Distance >= Double.Parse(App.AppConstraint.AllowDistanse))
                {
                    await DisplayAlert(language.Confirmation, language.RequestSent5, language.OK);
                    return;
                }
                ordering = true;
                // The driver must be in App.OnlineCars under the car's Id. If the driver is not
                // there, reading driver.UserName throws, and the catch shows the general error.
                var driver = App.OnlineCars.Find(x => x.UserID == car.Id);
                var request = new GetOrderOUTData
                {
                    Date = DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                    determinPlace_lat = App.ToLat.ToString(),
                    determinPlace_long = App.ToLong.ToString(),
                    determinPlace_name = App.ToPlace,
                    determinPlace_latFrom = App.fromLatitude.ToString(),
                    determinPlace_longFrom = App.fromLongitude.ToString(),
                    determinPlace_nameFrom = App.FromPlace,
                    UserName = App.UserName,
                    UserID = App.UserId,
                    UserPhone = App.User_phone,
                    UserImage = App.UserImage ?? "",
                    Latitude = car.lat.ToString(),
                    Longitude = car.logg.ToString(),
                    DriverID = car.Id,
                    DriverName = driver.UserName,
                    DriverPhone = driver.Phone,
                    distance = App.distance.ToString(),
                    KMPrice = App.SelectedService.KMprice,
                    isdeterminPlace = "1",
                    TotalMony = totalMoney,
                    Status = "1"
                };
                var order = new OrderCar
                {
                    orderCar = new OrderCarData
                    {
                        UserID = request.UserID,
                        DriverID = request.DriverID,
                        TripTotalPrice = request.TotalMony,
                        isdeterminPlace = request.isdeterminPlace,
                        determinPlace_lat = request.determinPlace_lat,
                        determinPlace_long = request.determinPlace_long,
                        determinPlace_name = request.determinPlace_name,
                        determinPlace_lat_From = request.determinPlace_latFrom,
                        determinPlace_long_From = request.determinPlace_longFrom,
                        determinPlace_name_From = request.determinPlace_nameFrom,
                        distance = request.distance
                    }
                };
                // The REST order comes first. Only a positive id leads to the Parse record, so a
                // refused order leaves nothing in Parse.
                int orderId = await new RestClient_API().OrderCar(order);
                if (orderId <= 0)
                {
                    ordering = false;
                    // -3 and -4 each get their own message; zero and every other negative value
                    // get RequestSent2.
                    string message = orderId == -3 ? language.RequestSent3 : orderId == -4 ? language.RequestSent4 : language.RequestSent2;
                    await DisplayAlert(language.Confirmation, message, language.OK);
                    return;
                }
                request.OrderID = orderId.ToString();
                App.RequestObjectID = await App._DBmanger.NewRequestAsync(request);
                App.HasBooking = true;
                App.FromRequst = true;
                App.OrderStatus = 1;
                App.PhoneNo = driver.Phone;
                // DriverName packs the name and the phone as "name#phone".
                App.DriverName = driver.UserName + "#" + driver.Phone;
                App.OrderUserImage = request.UserImage;
                App.isDerterminePlace = "1";
                App.DerterminePlaceName = App.ToPlace;
                App.ToPlaceDeterimne.Latitude = request.determinPlace_lat;
                App.ToPlaceDeterimne.Longitude = request.determinPlace_long;
                App.DriverFristPostion.Latitude = request.Latitude;
                App.DriverFristPostion.Longitude = request.Longitude;
                var trip = new List<TripDetails>
                {
                    new TripDetails { TextResponse = language.TripDate + " : " + request.Date },
                    new TripDetails { TextResponse = language.NameDriver + " : " + driver.UserName },
                    new TripDetails { TextResponse = language.PhoneNumberDriver + " : " + driver.Phone },
                    new TripDetails { TextResponse = language.From + App.FromPlace },
                    new TripDetails { TextResponse = language.To + App.ToPlace },
                    new TripDetails { TextResponse = language.TotalDistance + Math.Round(App.distance, 2) },
                    new TripDetails { TextResponse = language.Price + totalMoney + "SDG" }
                };
                // Driver name, from, to, distance rounded to 2 places and price, joined by '#'.
                // For example, a distance of 3.14159 with price 20 gives "Driver#A#B#3.14#20".
                string tripData = driver.UserName + "#" + App.FromPlace + "#" + App.ToPlace + "#" + Math.Round(App.distance, 2) + "#" + totalMoney;
                var position = new CustomPosition { Latitude = request.Latitude, Longitude = request.Longitude };
                // The alert is awaited before MainPage is replaced, so the user sees the
                // confirmation on this page.
                await DisplayAlert(language.Confirmation, language.RequestSent, language.OK);
                Application.Current.MainPage = new NavigationPage(new RouteCoordinates(position, tripData, orderId, "", trip));
            }
            catch (Exception)
            {
                ordering = false;
                // Every failure, whether parsing, the REST call or the Parse store, ends in a
                // toast through the platform's IMessage rather than an alert.
                DependencyService.Get<Travel.Helpers.IMessage>().LongAlert("حصل خطأ في النظام الرجاء تواصل مع الدعم الفني");
            }
        }
    }
}
