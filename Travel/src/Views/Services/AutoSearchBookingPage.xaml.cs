/*
 * Runs a booking page that quotes a fare for the selected service and then lists nearby free cars
 * of the chosen type. The constructor localizes the labels, shows the service card and
 * reverse-geocodes the start point when App.FromPlace is empty. OnAppearing asks
 * Functions.Getdistance for the trip distance and prices it as the start price plus the
 * per-kilometre price times the distance, retrying through GetLoop. A tapped car type can replace
 * the prices and recompute them from a straight-line distance. Confirming filters App.OnlineCars
 * by the type id in value and opens the result page with the five nearest cars and the fare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Travel.ModelView;
using Travel.Model;
using Travel.Views.RidesView;
using Travel.RestClient;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoSearchBookingPage : ContentPage
    {
        /// <summary>
        /// Fare as text, rounded to two decimals and handed to AutoSearchBookingResultPage on
        /// confirm; it stays "0" when no distance could be priced.
        /// </summary>
        String TotalMonay = "0";
        /// <summary>
        /// Per-kilometre price and base price used in every fare formula on this page; the
        /// constructor sets them and a tapped car type replaces them.
        /// </summary>
        double kmprice = 0.0;
        String startFrom = "0.0";
        /// <summary>
        /// Car type id; getList keeps only online cars whose CarTypeID equals it.
        /// </summary>
        String value = "0";
        /// <summary>
        /// Trip distance in kilometres from the last successful calculation; it also feeds
        /// App.distance.
        /// </summary>
        double distance = 0.0;

        /// <summary>
        /// Slots filled by column index in GetCarTypeList, one per car type, so their lengths bound
        /// how many types it can lay out.
        /// </summary>
        Label[] label = new Label[100];
        FFImageLoading.Forms.CachedImage[] image1 = new FFImageLoading.Forms.CachedImage[50];
        StackLayout[] stack = new StackLayout[50];
        /// <summary>
        /// Car types in the same order as the stack slots, so index j in the tap handler refers to
        /// the same type in both.
        /// </summary>
        List<Travel.Model.paramterValue> ParameterValues;
        string[] key = new string[50];
        /// <summary>
        /// Counts distance attempts since the page last appeared.
        /// </summary>
        int loopNumber = 0;
        /// <summary>
        /// Counts failed geocoding attempts; it is only ever incremented, so the five-try cap
        /// covers the whole life of the page.
        /// </summary>
        int addressTries = 0;

        /// <summary>
        /// Reverse-geocodes App.customPosition through Geoapify and shows the result as the start
        /// place; it is async void, so the constructor does not wait for it.
        /// </summary>
        async void getAddress()
        {
            try
            {
                var possibleAddresses = await MyGeocoder.GetGeoapifyAddressesForPositionAsync(Convert.ToDouble(App.customPosition.Latitude), Convert.ToDouble(App.customPosition.Longitude), App.geoapify_APIKey);
                // Only the first candidate address is used; with no candidates App.FromPlace keeps
                // its old value.
                if (possibleAddresses.Count() > 0)
                {
                    App.FromPlace = possibleAddresses.First();
                }
                // The start coordinates are stored even when no address came back, because the
                // fare checks in OnAppearing need them to be positive.
                App.fromLongitude = Convert.ToDouble(App.customPosition.Longitude);
                App.fromLatitude = Convert.ToDouble(App.customPosition.Latitude);
                FromPlace.Text = App.FromPlace;
            }
            catch (Exception)
            {
                // A failure, such as a geocoder that keeps throwing, is retried after a pause, at
                // most five times.
                if (++addressTries < 5)
                {
                    await System.Threading.Tasks.Task.Delay(2000);
                    getAddress();
                }
            }
        }
        /// <summary>
        /// kmprice and startFrom are the service's prices and value is its car type id; together
        /// they are all the fare and the car search need until a car type is tapped.
        /// </summary>
        public AutoSearchBookingPage(double kmprice, string startFrom, string value)
        {
            InitializeComponent();
            // Builds the card from App.SelectedService only, so calling it before the fields are
            // assigned does not matter.
            GetSelectedService();
            this.kmprice = kmprice;
            this.startFrom = startFrom;
            this.value = value;
            backGround.Source = ImageSource.FromResource("Travel.Images.booking_background.png");
            if (App.LangID == 1) { Title = "Booking Now "; }
            else { Title = "احجز الان "; }
            if (App.LangID == 2) { FlowDirection = FlowDirection.RightToLeft; }
            lblPaymentMathod.Text = new Travel.ModelView.Language(App.LangID).PaymentMathod;
            PaymentMathod.Title = new Travel.ModelView.Language(App.LangID).PaymentMathod;
            PaymentMathod.Items.Add(new Travel.ModelView.Language(App.LangID).Cash);
            // Cash is the only entry, so index 0 always selects it.
            PaymentMathod.SelectedIndex = 0;

            To.Text = new Travel.ModelView.Language(App.LangID).To;
            from.Text = new Travel.ModelView.Language(App.LangID).From;
            GoingingTo.Text = new Travel.ModelView.Language(App.LangID).GoingingTo;
            lblTotalDistance.Text = new Travel.ModelView.Language(App.LangID).lblTotalDistance;
            lblTotalAmount.Text = new Travel.ModelView.Language(App.LangID).lblTotalAmount;
            lblTotalAmountCriterion.Text = new Travel.ModelView.Language(App.LangID).lblAmountMusure;
            lblTotalDistanceCriterion.Text = new Travel.ModelView.Language(App.LangID).lblDistanceMusure;
            Confiram.Text = new Travel.ModelView.Language(App.LangID).confirmbooking;
            // A start place already chosen is kept; otherwise it is looked up from the current
            // position.
            if (!String.IsNullOrEmpty(App.FromPlace))
            {
                FromPlace.Text = App.FromPlace;
            }
            else
            {
                getAddress();
            }

        }

        /// <summary>
        /// Adds one card to SeletedService with the service image, its localized name and its
        /// starting price in SDG.
        /// </summary>
        void GetSelectedService()
        {

            Label label = new Label();
            if (App.LangID == 1) { label.Text = App.SelectedService.EnglishLabel; }
            else { label.Text = App.SelectedService.ArabicLabel; }
            label.FontSize = 14;
            label.HorizontalTextAlignment = TextAlignment.Center;
            FFImageLoading.Forms.CachedImage image1 = new FFImageLoading.Forms.CachedImage();
            image1.HorizontalOptions = LayoutOptions.FillAndExpand;
            image1.HeightRequest = App.ScreenHeight / 10;
            image1.WidthRequest = App.ScreenWidth / 3;
            image1.DownsampleToViewSize = true;
            image1.TransformPlaceholders = false;
            image1.LoadingPlaceholder = "Loading.gif";
            image1.ErrorPlaceholder = "Loading.gif";
            image1.LoadingDelay = 50;
            // The image is an embedded resource, so Url must name a file under Travel.Images.
            image1.Source = ImageSource.FromResource("Travel.Images." + App.SelectedService.Url);
            StackLayout stack = new StackLayout();
            stack.Padding = new Thickness(0, 5, 0, 10);
            stack.Children.Add(image1);
            stack.Children.Add(label);
            Label label1 = new Label() { Text = "من " + App.SelectedService.FromPrice + " SDG", HorizontalTextAlignment = TextAlignment.Center };
            stack.Children.Add(label1);
            Frame serviceCard = new Frame
            {
                Content = stack,
                Padding = 0,

                CornerRadius = 7,
                BorderColor = Color.Gray,
                BackgroundColor = Color.White,
                HasShadow = true

            };
            SeletedService.Children.Add(serviceCard);
        }


        void CartType_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Retries the distance request that OnAppearing made and, on success, also writes the
        /// totals to the screen itself, because OnAppearing has already written them by then.
        /// </summary>
        async void GetLoop()
        {
            PopupLoadingPage loadingPage = new PopupLoadingPage();
            await Navigation.PushPopupAsync(loadingPage, true);
            // Destination first, then origin, each as "lat,long"; the reply is expected as a
            // status and a distance separated by '#'.
            string Dist = await new Functions().Getdistance(Convert.ToDouble(App.ToLat).ToString() + "," + Convert.ToDouble(App.ToLong).ToString(),
                                                                                App.fromLatitude.ToString() + "," + App.fromLongitude.ToString());

            await Navigation.RemovePopupPageAsync(loadingPage, true);
            // A status of "1" means success and strings[1] holds the distance text.
            string[] strings = Dist.Split('#');
            if (strings[0].Equals("1"))
            {
                Confiram.IsEnabled = true;
                // Both the "km" and "m" suffixes are removed and the remaining number is used as
                // kilometres, e.g. "3.2 km" becomes 3.2.
                distance = double.Parse(strings[1].Replace("km", "").Replace("m", "").Trim());
                // Example: startFrom "5", kmprice 2.5 and distance 3.2 give 5 + 2.5 × 3.2 = 13,
                // shown as "13".
                double total = Convert.ToDouble(startFrom, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(kmprice) * distance;
                TotalMonay = Math.Round(total, 2).ToString(); ;
                App.distance = distance;
                TotalDistance.Text = Math.Round(distance, 2).ToString();
                TotalAmount.Text = TotalMonay.ToString();
            }
            else
            {
                // Retries are capped by loopNumber, which is shared with OnAppearing and reset
                // each time the page appears, so at most five retries happen per appearance;
                // after that the alert shows and the modal is closed.
                if (loopNumber < 5)
                {
                    GetLoop();
                }
                else
                {
                    DependencyService.Get<Travel.Helpers.IMessage>().LongAlert((App.LangID == 2) ? "يوجد خطأ الرجاء المحاولة مرة اخري" : "somesthing Wrong . Please try again");
                    await Navigation.PopModalAsync();
                }
            }
            // Incremented after every attempt, including a failed one that has already started the
            // next retry.
            loopNumber++;
        }
        /// <summary>
        /// Recomputes the fare each time the page shows, which picks up the places chosen on the
        /// pages opened by GoingingTo_Clicked and FromPlace_Clicked.
        /// </summary>
        protected override async void OnAppearing()
        {
            // The confirm button stays disabled until a distance has been parsed.
            Confiram.IsEnabled = false;
            // Resetting here gives each appearance its own five retries.
            loopNumber = 0;
            if (!String.IsNullOrEmpty(App.ToPlace))
            {
                GoingingTo.Text = App.ToPlace;
            }
            if (!String.IsNullOrEmpty(App.FromPlace))
            {
                FromPlace.Text = App.FromPlace;
            }
            // Both places must be named and all four coordinates must be above zero; otherwise no
            // distance is requested.
            if (!String.IsNullOrEmpty(App.FromPlace) && App.fromLongitude > 0 && App.fromLatitude > 0 && !String.IsNullOrEmpty(App.ToPlace) && App.ToLat > 0 && App.ToLong > 0)
            {
                PopupLoadingPage loadingPage = new PopupLoadingPage();
                await Navigation.PushPopupAsync(loadingPage, true);
                string Dist = await new Functions().Getdistance(Convert.ToDouble(App.ToLat).ToString() + "," + Convert.ToDouble(App.ToLong).ToString(),
                                                                                    App.fromLatitude.ToString() + "," + App.fromLongitude.ToString());

                // The loading popup is removed before the reply is parsed, so a parse error cannot
                // leave it on screen.
                await Navigation.RemovePopupPageAsync(loadingPage, true);
                string[] strings = Dist.Split('#');
                if (strings[0].Equals("1"))
                {
                    Confiram.IsEnabled = true;
                    distance = double.Parse(strings[1].Replace("km", "").Replace("m", "").Trim());

                    double total = Convert.ToDouble(startFrom, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(kmprice) * distance;
                    TotalMonay = Math.Round(total, 2).ToString(); ;
                    App.distance = distance;
                }
                else
                {
                    if (loopNumber < 5)
                    {
                        // The retry runs without being awaited, so the totals set below still show
                        // the old distance and fare until GetLoop updates TotalDistance and
                        // TotalAmount.
                        GetLoop();
                    }
                    else
                    {
                        DependencyService.Get<Travel.Helpers.IMessage>().LongAlert((App.LangID == 2) ? "يوجد خطا في حساب الاجرة الرجاء المحاولة مرة اخري" : "There is a mistake in the rental calculation. Please try again");

                        await Navigation.PopModalAsync();

                    }
                }

            }
            else
            {

                // With missing places or coordinates the fare is cleared, and the alert adds the
                // raw coordinates to the message.
                TotalPrice.Text = "";
                TotalMonay = "0";
                DependencyService.Get<Travel.Helpers.IMessage>().LongAlert(((App.LangID == 2) ? "يوجد خطأ الرجاء المحاولة مرة اخري" : "somesthing Wrong . Please try again") + " test " + App.fromLongitude.ToString() + " lat=" + App.fromLatitude.ToString() + "To " + App.ToLat.ToString() + "to Long =" + App.ToLong.ToString());
            }
            // These run on every path; when nothing was priced, TotalDistance shows whatever
            // distance holds from the last successful calculation.
            TotalDistance.Text = Math.Round(distance, 2).ToString();
            TotalAmount.Text = TotalMonay.ToString();
        }
        /// <summary>
        /// Opens the place search modally with argument 1; OnAppearing then reads App.ToPlace and
        /// the destination coordinates.
        /// </summary>
        void GoingingTo_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Travel.Views.DetermineView.DetermainPlaceWithSearch(1));

        }
        /// <summary>
        /// Starts a repeating timer every ExpectedTicks seconds; SendToServer returns true and so
        /// does the lambda, so the timer never stops by itself.
        /// </summary>
        public void Call(int ExpectedTicks)
        {
            Device.StartTimer(TimeSpan.FromSeconds(ExpectedTicks), () =>
            {
                SendToServer();
                return true;
            });

        }
        /// <summary>
        /// Builds a single-row grid with one equal-width column per car type, each a tappable image
        /// and localized label.
        /// </summary>
        private void GetCarTypeList()
        {
            TapGestureRecognizer[] gestureRecognizer = new TapGestureRecognizer[30];
            // Loads the car types for App.CarType synchronously on the calling thread.
            ParameterValues = new Functions().GetCarTypeList(App.CarType);

            Grid grid = new Grid
            {
                RowSpacing = 2,
                ColumnSpacing = 3,
            };
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            int i = 0;
            int col = 0;
            foreach (var item in ParameterValues)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                label[col] = new Label();
                if (App.LangID == 1) { label[col].Text = item.EnglishLabel; }
                else { label[col].Text = item.ArabicLabel; }
                label[col].FontSize = 14;
                label[col].HorizontalTextAlignment = TextAlignment.Center;
                image1[col] = new FFImageLoading.Forms.CachedImage();
                image1[col].HorizontalOptions = LayoutOptions.FillAndExpand;
                image1[col].HeightRequest = App.ScreenHeight / 10;
                image1[col].WidthRequest = App.ScreenWidth / 3;
                image1[col].DownsampleToViewSize = true;
                image1[col].TransformPlaceholders = false;
                image1[col].LoadingPlaceholder = "Loading.gif";
                image1[col].ErrorPlaceholder = "Loading.gif";
                image1[col].LoadingDelay = 50;
                image1[col].Source = ImageSource.FromResource("Travel.Images." + item.Url);
                // Stores the type id next to its visual slot, keyed by the same column index.
                key[col] = item.value;
                gestureRecognizer[col] = new TapGestureRecognizer();
                gestureRecognizer[col].Tapped += TapGestureRecognizer_Tapped;
                stack[col] = new StackLayout();
                // The recognizer is attached to the StackLayout, so the tap handler finds the
                // tapped type by comparing sender with the stack slots.
                stack[col].GestureRecognizers.Add(gestureRecognizer[col]);
                stack[col].Padding = new Thickness(0, 5, 0, 0);
                stack[col].Children.Add(image1[col]);
                stack[col].Children.Add(label[col]);
                grid.Children.Add(stack[col], col, i);
                grid.Margin = new Thickness(0, 30, 0, 0);
                col++;
            }
            CarTypeStack.Children.Add(grid);
        }

        /// <summary>
        /// Applies the tapped car type's prices and id, then reprices the trip without a network
        /// call.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                for (int j = 0; j < ParameterValues.Count; j++)
                {
                    if (sender == stack[j])
                    {
                        paramterValue paramterValue = ParameterValues[j];
                        // KMprice is parsed with the invariant culture, so a decimal point is
                        // expected whatever the device locale is.
                        kmprice = double.Parse(paramterValue.KMprice, System.Globalization.CultureInfo.InvariantCulture);
                        startFrom = paramterValue.FromPrice;
                        // From here on Confiram_Clicked searches for cars of this type.
                        value = paramterValue.value;

                        txt.Text = "From " + startFrom + " SDG KM Price " + paramterValue.KMprice + "SDG";
                        // The same place and coordinate checks as OnAppearing guard the
                        // recalculation.
                        if (!String.IsNullOrEmpty(App.FromPlace) && App.fromLongitude > 0 && App.fromLatitude > 0 && !String.IsNullOrEmpty(App.ToPlace) && App.ToLat > 0 && App.ToLong > 0)
                        {
                            // Uses Functions.distance with unit 'K' between the two coordinates
                            // instead of the route distance from Getdistance, so the fare can
                            // differ from the one set on appearing.
                            distance = new Functions().distance(Convert.ToDouble(App.ToLat), Convert.ToDouble(App.ToLong), App.fromLatitude, App.fromLongitude, 'K');

                            double total = Convert.ToDouble(startFrom, System.Globalization.CultureInfo.InvariantCulture) + Convert.ToDouble(kmprice) * distance;
                            TotalMonay = Math.Round(total, 2).ToString(); ;
                            App.distance = distance;
                            TotalDistance.Text = Math.Round(distance, 2).ToString();
                            TotalAmount.Text = TotalMonay.ToString();
                        }

                    }
                    else
                    {
                        // Every type except the tapped one gets its default background back.
                        stack[j].BackgroundColor = Color.Default;
                    }
                }


            }
            catch (Exception) { };
        }
        /// <summary>
        /// Copies App.ToPlace into the destination label when both a tapped location and a
        /// destination exist, and always returns true.
        /// </summary>
        bool SendToServer()
        {

            if (!String.IsNullOrEmpty(App.TapLocation) && !String.IsNullOrEmpty(App.ToPlace))
            {
                GoingingTo.Text = App.ToPlace;
            }

            return true;
        }

        /// <summary>
        /// Looks up free cars of type value and opens the result page with at most five of them and
        /// the current fare.
        /// </summary>
        async void Confiram_Clicked(object sender, EventArgs e)
        {
            try
            {
                var RestClient_API = new RestClient_API();
                List<ListCar> ListCar = new List<ListCar>();
                List<ListCar> carsData = await getList(value);
                if (carsData.Count > 0)
                {
                    // getList returns the cars sorted nearest first, so GetRange(0, 5) keeps the
                    // five closest, e.g. 8 matches become the first 5.
                    if (carsData.Count > 5)
                    {
                        ListCar = carsData.GetRange(0, 5);
                    }
                    else
                    {
                        ListCar = carsData;
                    }

                    await Navigation.PushModalAsync(new AutoSearchBookingResultPage(ListCar, TotalMonay));
                }
                else
                {

                    // The no-car alert is posted to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyService.Get<Travel.Helpers.IMessage>().LongAlert(new ModelView.Language(App.LangID).NoCarBody);
                    });
                }
            }
            catch (Exception e1)
            {
                // Any failure in the lookup or navigation ends in one fixed alert and leaves the
                // page open.
                DependencyService.Get<Travel.Helpers.IMessage>().LongAlert("حصل خطأ في النظام الرجاء تواصل مع الدعم الفني");
            }
        }
        /// <summary>
        /// Turns the online cars of type id into display entries, keeps only those whose IsPassy is
        /// "0" and orders them by distance from App.customPosition.
        /// </summary>
        private async System.Threading.Tasks.Task<List<ListCar>> getList(String id)
        {

            List<Travel.Model.CarsData> carsData = App.OnlineCars.Where(s => s.CarTypeID == id).ToList();

            List<ListCar> ListCar = new List<ListCar>();
            CustomPosition postions = App.customPosition;
            // Clears App.pins as a side effect of every search.
            App.pins.Clear();

            foreach (var item in carsData)
            {
                if (item.UserName.Equals(App.UserName))
                {
                    if (App.UserType.Equals("2"))
                    {
                    }
                    else
                    {
                    }
                }
                // Distance in kilometres from the car to the user's position, also written into
                // the display text rounded to two decimals.
                double distance = new Functions().distance(Convert.ToDouble(item.Latitude), Convert.ToDouble(item.Longitude), Convert.ToDouble(postions.Latitude), Convert.ToDouble(postions.Longitude), 'K');
                ListCar listCar = new ListCar()
                {
                    Distance = distance,
                    Address = item.CarName + "\n" + new ModelView.Language(App.LangID).carLicense + item.CarNo + "\n" + new ModelView.Language(App.LangID).NameDriver + item.UserName + "\n" + new ModelView.Language(App.LangID).Numberseats + item.CarSeat + "\n" + new ModelView.Language(App.LangID).Distanceyou + Math.Round(distance, 2).ToString() + " KM"
                    ,
                    Id = item.UserID,
                    lat = Convert.ToDouble(item.Latitude),
                    logg = Convert.ToDouble(item.Longitude),
                    IsPassy = item.isPassy,
                    SearchScope = item.SearchScope
                };

                ListCar.Add(listCar);

            }

            // Filtering runs after every entry is built, so the distance is worked out even for
            // cars that are dropped.
            ListCar = ListCar.FindAll(x => x.IsPassy.Equals("0"));
            ListCar = ListCar.OrderBy(x => x.Distance).ToList();
            return ListCar;
        }
        /// <summary>
        /// Opens the same place search with argument 2; OnAppearing then shows the updated
        /// App.FromPlace.
        /// </summary>
        void FromPlace_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new Travel.Views.DetermineView.DetermainPlaceWithSearch(2));
        }
    }
}
