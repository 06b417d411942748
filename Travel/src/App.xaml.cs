/*
 * Holds the app's shared state in static fields and handles startup. The constructor loads config
 * keys and asks for permissions in the background, reads the language and registration
 * preferences, and picks the first page. Other code reads and writes these statics directly. The
 * shared DBManager must be set through SetTodoItemManager before App is constructed, because
 * GetConfig uses it at once. Call starts a repeating timer that uploads the device location
 * through SendToServer. OnStart subscribes to push topics, and OnResume reloads the current
 * request and, when its status is "2", reopens the route page.
 */
using System;
using System.Threading.Tasks;
using Travel.Config;
using Travel.Helpers;
using Travel.Model;
using Travel.ModelView;

using Travel.Views;
using Travel.Views.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Position = Xamarin.Forms.Maps.Position;
using Device = Xamarin.Forms.Device;

using System.Collections.Generic;
using System.Linq;
using Plugin.FirebasePushNotification;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace Travel
{
    public partial class App : Application
    {
        #region InitialValue
        /// <summary>
        /// Last location read by SendToServer; it is replaced on every timer tick.
        /// </summary>
        public static CustomPosition customPosition = new CustomPosition();

        /// <summary>
        /// Destination of a fixed-place trip, filled by OnResume when the order's isdeterminPlace
        /// is "1".
        /// </summary>
        public static CustomPosition ToPlaceDeterimne = new CustomPosition();
        /// <summary>
        /// Position copied from the order's Latitude and Longitude in OnResume.
        /// </summary>
        public static CustomPosition DriverFristPostion = new CustomPosition();

        /// <summary>
        /// Language index passed to Language. The constructor overwrites it from Settings.LangID,
        /// which defaults to "2". OnResume uses the English open-trip label only when this is 1.
        /// </summary>
        public static int LangID = 2;

        public static double ToLat { get; set; } = 0;
        public static double KmPricerRegusted { get; set; }
        public static double ToLong { get; set; } = 0;

        /// <summary>
        /// Set from the order's Status string in OnResume, so "2" becomes 2.
        /// </summary>
        public static int OrderStatus = 1;
        public static bool FromRequst = false;
        public static string ToPlace = "";
        public static bool Active = true;
        public static bool HasBooking = false;
        public static string FromPrice { get; internal set; }
        public static string FromPlace { get; internal set; }
        public static double fromLatitude { get; internal set; }
        /// <summary>
        /// Together with fromLatitude, 0/0 means there is no start point yet. SendToServer fills
        /// both from the first location that has both coordinates.
        /// </summary>
        internal static double fromLongitude = 0;
        public static double distance { get; internal set; }
        public static string SearchName { get; internal set; }
        public static double SearchLatitude { get; internal set; }
        public static double SearchLongitude { get; internal set; }
        public static int Secand = 0;
        public static int Munite = 0;
        public static int Hour = 0;

        public static double ScreenHeight;
        public static double ScreenWidth;
        public static string UserName;
        public static string UserId;
        public static string User_phone;
        public static string UserType;
        public static string DriverName { get; internal set; }
        /// <summary>
        /// Replaced by GetConfig with the CustomerAndroidKey config value when that value is
        /// non-empty.
        /// </summary>
        public static string GOOGLE_MAP_API_KEY = "YOUR_GOOGLE_MAPS_API_KEY";

        /// <summary>
        /// Replaced by GetConfig with the CustomerAndroidGeoKey config value when that value is
        /// non-empty.
        /// </summary>
        public static string geoapify_APIKey { get; set; } = "YOUR_GEOAPIFY_API_KEY";
        public static string Isdriver = "00";
        public static string TapLocation;
        public static paramterValue SelectedService { get; internal set; }
        public static string CarType;
        public static string UserEmail { get; set; }
        public static string UserCar = "";
        public static List<CustomPin> pins;
        public static Car cars;
        public static UserCar UserCarObj { get; set; }
        public static string UserImage { get; set; }
        public static string OrderUserImage { get; set; }
        public static int Rating { get; internal set; }
        public static string PhoneNo { get; internal set; }
        public static string PhoneNoFromReg { get; internal set; }

        public static AppConstraintClass AppConstraint;
        public static string TimeTrip;

        internal static int TimerCondictionTime;
        internal static int TimeTosendotherRequst;
        internal static int TimeToCheckRequst;
        public static int TimerCondiction = 1000;
        /// <summary>
        /// Backing field for _DBmanger; it is set through SetTodoItemManager.
        /// </summary>
        private static DBManager DBItemManger;
        public static bool NewRegust = false;

        /// <summary>
        /// OnResume sets this to the order's isdeterminPlace value ("1") for a fixed destination,
        /// or to "0" for an open trip.
        /// </summary>
        public static string isDerterminePlace = "";
        public static string DerterminePlaceName = "";
        public static ConfigClass ConfigsData { get; set; }

        public static DBManager _DBmanger
        {
            get { return DBItemManger; }
            set { DBItemManger = value; }
        }

        public static List<CarsData> OnlineCars { get; set; }
        /// <summary>
        /// OnResume looks for the request whose ObjectID equals this value.
        /// </summary>
        public static string RequestObjectID { get; set; }
        #endregion

        public App()
        {
            InitializeComponent();
                try
                {
                    GeoPositionList = new List<Position>();
                    
                    // GetConfig is async void, so the constructor goes on before the keys arrive.
                    // Listeners learn of a new map key through the "UpdateKey" message.
                    GetConfig();

                    // The returned task is not awaited, so the permission prompts run while the
                    // first page is being chosen.
                    GetPermissions();


                    pins = new List<CustomPin>();
                    AppConstraint = new AppConstraintClass();
                    // An empty setting is stored as "2" first, so later starts read the same
                    // default.
                    if (string.IsNullOrEmpty(Settings.LangID))
                    {
                        Settings.LangID = "2";
                        LangID = int.Parse(Settings.LangID);
                    }
                    else
                    {
                        LangID = int.Parse(Settings.LangID);
                    }

                    int defaultValue = Preferences.Get("test", 1);

                    // When no date is stored, the default is the current time, which gives a
                    // difference of 0.
                    DateTime oldDate = Preferences.Get("RegisterDate", DateTime.Now);
                    bool IsSent = Preferences.Get("Sent", false);

                    // The difference is taken in minutes. For example, a code sent 3 minutes ago
                    // with Sent true gives 3 < 5, so LoginPage opens with the saved user name.
                    // After 5 minutes, or with Sent false, registration starts again.
                    var diffInSeconds = Math.Abs((DateTime.Now - oldDate).TotalMinutes);

                    if (IsSent && diffInSeconds < 5)
                    {
                        PhoneNoFromReg = Preferences.Get("UserName", "");
                        LoginPage Home = new LoginPage();
                        MainPage = Home;
                    }
                    else
                    {
                        // The registration page is wrapped in a NavigationPage with its bar
                        // hidden, so it can push further pages.
                        var Home = new Travel.Views.UserRegisteration();
                        NavigationPage.SetHasNavigationBar(Home, false);
                        MainPage = new NavigationPage(Home);
                    }


                }
                catch (Exception e)
                {
                    Current.MainPage.DisplayAlert("error", e.Message.ToString(), "ok");
                    
                }
        }

        /// <summary>
        /// Reads the config list from the database and copies two key values into the static key
        /// fields. A missing entry makes Find return null, so the ConfigValue access throws. The
        /// empty catch swallows this and leaves that key and any later key unchanged.
        /// </summary>
        private async void GetConfig()
        {
            try
            {
                var data = await _DBmanger.getConfigAsync();
                string GMapKey = data.Find(x => x.ConfigParamKey.Equals("CustomerAndroidKey")).ConfigValue;
                if (!string.IsNullOrEmpty(GMapKey))
                {
                    GOOGLE_MAP_API_KEY = GMapKey;
                    // Sent only when the map key was actually replaced, with this App as the
                    // sender.
                    MessagingCenter.Send(this, "UpdateKey");

                }

                string GeoKey = data.Find(x => x.ConfigParamKey.Equals("CustomerAndroidGeoKey")).ConfigValue;
                if (!string.IsNullOrEmpty(GeoKey))
                {
                    geoapify_APIKey = GeoKey;
                }

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Checks Location, Storage and Camera in that order and requests each one not yet granted,
        /// first showing the rationale alert when the platform asks for it. A Granted or Unknown
        /// answer counts as success. Any other answer shows a denial alert and stops the loop, so
        /// later permissions are not requested and false is returned.
        /// </summary>
        private async Task<bool> GetPermissions()
        {
            bool permissionsGranted = false;


            try
            {

                var permissionsLsit = new List<Permission> { Permission.Location, Permission.Storage, Permission.Camera };
                foreach (var permission in permissionsLsit)
                {

                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
                    if (status != PermissionStatus.Granted)
                    {
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission))
                        {
                            await Current.MainPage.DisplayAlert("Need a permission", "Required: " + permission.ToString(),
                                "OK");
                        }

                        var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permission });

                        //Best practice to always check that the key exists
                        if (results.ContainsKey(permission))
                            status = results[permission];
                        if (status == PermissionStatus.Granted || status == PermissionStatus.Unknown)
                        {
                            permissionsGranted = true;
                        }
                        else
                        {
                            await Current.MainPage.DisplayAlert("Location Denied",
                                "Can not continue, try again.", "OK");
                            permissionsGranted = false;
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                await Current.MainPage.DisplayAlert("Error", "Error: " + ex.Message, "Ok");
            }

            return permissionsGranted;
        }
        /// <summary>
        /// Asks the user to turn on location. On the accept button, it calls the platform IGPS
        /// service that is registered with DependencyService.
        /// </summary>
        private async void Enable()
        {
            if (await Current.MainPage.DisplayAlert("Note !", "Your Loaction Is Disable .\nPlease Enable it And try again", "Enabel", "Close"))
            {
                DependencyService.Get<IGPS>().EnableGPS();

            }
        }
        /// <summary>
        /// Replaces the whole main page with a new BookingPage, dropping any navigation stack.
        /// </summary>
        public static void GetUserBooking(int ExpectedTicks)
        {
            
            var BookingPages = new BookingPage();
            Current.MainPage = BookingPages;
        }

        /// <summary>
        /// Stores the shared database manager that GetConfig, SendToServer and OnResume use. It
        /// must be called before App is constructed.
        /// </summary>
        public static void SetTodoItemManager(DBManager todoItemManager)
        {
            _DBmanger = todoItemManager;
        }
        #region TimerFunction

        /// <summary>
        /// Starts a timer that fires every ExpectedTicks seconds; for example, Call(10) uploads the
        /// location every 10 seconds. The callback returns true, so the timer keeps running.
        /// SendToServer is not awaited, so a slow tick can overlap the next one.
        /// </summary>
        public static void Call(int ExpectedTicks)
        {
            Device.StartTimer(TimeSpan.FromSeconds(ExpectedTicks), () =>
            {
              
                SendToServer();

                    return true;

            });

        }
        #endregion

        #region SendToServer
        /// <summary>
        /// Reads the current location, stores it in customPosition, seeds the start point once, and
        /// uploads the coordinates for UserId. It returns false only when an exception was thrown.
        /// A fix with an empty coordinate returns true without uploading.
        /// </summary>
        private static async Task<bool> SendToServer()
        {
            try
            {
                var customPositions = await new Functions().getCurrentLocation();
                customPosition = customPositions;
              
                // Only the first usable fix becomes the start point; after that the values are
                // kept.
                if(fromLongitude==0&& fromLatitude == 0 )
                {
                    if (!string.IsNullOrEmpty(customPositions.Latitude) && !string.IsNullOrEmpty(customPositions.Longitude))
                    {
                        fromLongitude = double.Parse(customPositions.Longitude);
                        fromLatitude = double.Parse(customPositions.Latitude);
                    }

                }
               
                // This object gathers the position with the user's phone and name, but the upload
                // below sends only UserId and the two coordinates.
                UserLocation userLocation = new UserLocation();
                userLocation.userLocation = new UserLocationData();
                userLocation.userLocation.Latitude = customPositions.Latitude;
                userLocation.userLocation.Longitude = customPositions.Longitude;
                userLocation.userLocation.User_phone = User_phone;
                userLocation.userLocation.UserName = UserName;
                // Skips the upload when either coordinate is missing.
                if (!string.IsNullOrEmpty(customPositions.Latitude) && !string.IsNullOrEmpty(customPositions.Longitude))
                {
                    await _DBmanger.UpdateUserLocationAsync(UserId, customPositions.Latitude, customPositions.Longitude);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        public static List<Position> GeoPositionList { get; set; }

        #endregion

        /// <summary>
        /// Subscribes the device to the "DriverAndCustomer" and "Customer" push topics and attaches
        /// the notification handlers. Any exception is swallowed, so startup continues.
        /// </summary>
        protected override async void OnStart()
        {

            try
            {
                #region FirebasePushNotification

                CrossFirebasePushNotification.Current.Subscribe("DriverAndCustomer");
                CrossFirebasePushNotification.Current.Subscribe("Customer");

                CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
                {
                };

                //handle notification when app is running
                CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
                {
                    try
                    {

                        // Only messages that carry a "body" key reach the main-thread dispatch.
                        if (p.Data.ContainsKey("body"))
                        {

                            Device.BeginInvokeOnMainThread(() => { });

                        }

                    }
                    catch (Exception ex)
                    {
                    }
                };

                //handle notification when app is closed here
                CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
                {

                    foreach (var data in p.Data)
                    {
                    }

                    // The checks run in order: an identifier wins over "color", which wins over
                    // "aps.alert.title".
                    if (!string.IsNullOrEmpty(p.Identifier))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                        });

                    }
                    else if (p.Data.ContainsKey("color"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                        });

                    }
                    else if (p.Data.ContainsKey("aps.alert.title"))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                        });

                    }
                };

                CrossFirebasePushNotification.Current.OnNotificationDeleted += (s, p) =>
                {
                };
                #endregion
            }
            catch (Exception ex)
            {

            }

        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        /// <summary>
        /// When the app returns to the foreground, fetches the requests for UserId and looks for
        /// the one matching RequestObjectID with Status "2". If found, it rebuilds the trip summary
        /// and replaces the main page with the route page. Exceptions, such as a non-numeric Status
        /// or OrderID, are swallowed and the current page stays.
        /// </summary>
        protected override async void OnResume()
        {
            #region MyRegion
            try
            {
                var db = await _DBmanger.DriverRequestAsync(UserId);
                var data = db.FirstOrDefault(s => s.ObjectID == RequestObjectID && s.Status.Equals("2"));

                if (data != null)
                {
                    var Order = data;

                    FromRequst = true;

                    // This local variable shadows the static customPosition, so the static field
                    // is left alone. It carries the order's position to RouteCoordinates.
                    CustomPosition customPosition = new CustomPosition();
                    customPosition.Latitude = Order.Latitude;
                    customPosition.Longitude = Order.Longitude;
                    OrderStatus = int.Parse(Order.Status);
                    PhoneNo = Order.DriverPhone;
                    // Holds one line per detail for the route page's list; Text below holds the
                    // same details as a single string.
                    List<TripDetails> list = new List<TripDetails>
                                    {
                                                new TripDetails() { TextResponse = new Language(LangID).NameDriver + " : " +Order.DriverName },
                                                new TripDetails() { TextResponse = new Language(LangID). TripDate+ " : " +Order.Date},
                                                new TripDetails() { TextResponse = new Language(LangID). status+ " : " +new Functions().getStatusString(int.Parse(Order.Status))},
                                                new TripDetails() { TextResponse = new Language(LangID). PhoneNumberDriver + " : " + Order.DriverPhone }
                                    };
                    // Stored as the driver's name and phone joined by '#'.
                    DriverName = Order.DriverName + "#" + Order.DriverPhone;
                    string Text = new Language(LangID).NameDriver + " : " + Order.DriverName + "\n" +
                                    new Language(LangID).TripDate + " : " + Order.Date + "\n" +
                                    new Language(LangID).status + " : " + new Functions().getStatusString(int.Parse(Order.Status)) + "\n" +
                                    new Language(LangID).PhoneNumberDriver + " : " + Order.DriverPhone;
                    // A '#'-separated string for the route page: driver, start, destination,
                    // distance, price. The trailing '#' joins it to the destination part, giving
                    // for example "D#A#B#3.42#150".
                    var Name = Order.DriverName + "#" + Order.determinPlace_nameFrom + "#";
                    OrderUserImage = Order.UserImage;
                    DriverFristPostion.Latitude = Order.Latitude;
                    DriverFristPostion.Longitude = Order.Longitude;
                    Text += "\n"+ new Language(LangID).From + Order.determinPlace_nameFrom + "\n";
                    list.Add(new TripDetails() { TextResponse = new Language(LangID).From + Order.determinPlace_nameFrom}) ;
                   
                    // An isdeterminPlace value of "1" means the order has a fixed destination with
                    // coordinates, a name and a price.
                    if (Order.isdeterminPlace.Equals("1"))
                    {
                        ToPlaceDeterimne.Latitude = Order.determinPlace_lat;
                        ToPlaceDeterimne.Longitude = Order.determinPlace_long;
                        isDerterminePlace = Order.isdeterminPlace;
                        DerterminePlaceName = Order.determinPlace_name;
                        // The price is rounded to 2 decimal places, so 150.456 becomes 150.46.
                        Text += new Language(LangID).To + Order.determinPlace_name + "\n"+ new Language(LangID).Price + Math.Round(Convert.ToDouble(Order.TotalMony), 2).ToString() + "SDG";
                   
                        // Distance from the destination to the order position, computed by
                        // Functions.distance with the 'K' flag. It is rounded to 2 places below,
                        // so 3.4167 becomes 3.42.
                        double distances = new Functions().distance(Convert.ToDouble(Order.determinPlace_lat), Convert.ToDouble(Order.determinPlace_long), Convert.ToDouble(Order.Latitude), Convert.ToDouble(Order.Longitude), 'K');
                        Name += Order.determinPlace_name + "#" + Math.Round(distances, 2).ToString() + "#" +
                                                                  Math.Round(double.Parse(Order.TotalMony), 2).ToString();
                        list.Add(new TripDetails() { TextResponse = new Language(LangID).TotalDistance + Math.Round(distances, 2).ToString() });
                        // This line uses the raw TotalMony string, not the rounded value used in
                        // Text.
                        list.Add(new TripDetails() { TextResponse = new Language(LangID).Price+ Order.TotalMony + "SDG" });
                        list.Add(new TripDetails() { TextResponse = new Language(LangID).To + Order.determinPlace_name });


                    }
                    else
                    {
                        // An open trip has no destination, so isDerterminePlace is reset and the
                        // name carries placeholder distance and price parts.
                        isDerterminePlace = "0";

                        // The label is the English text when LangID is 1 and the other-language
                        // text otherwise. For example, the name becomes "D#A#Opening Trip#- Km #-
                        // SDG".
                        Name += (LangID == 1 ? "Opening Trip" : "رحلة مفتوحة") + "#" + "- Km " + "#" + "- SDG";

                    }

                    // Convert.ToInt32 throws on a non-numeric OrderID, and that exception lands in
                    // the catch below.
                    RouteCoordinates Page = new RouteCoordinates(customPosition, Name, Convert.ToInt32(Order.OrderID), "", list);
                    // The route page replaces whatever page was showing, inside a new
                    // NavigationPage.
                    Current.MainPage = new NavigationPage(Page);




                }
                
            }
            catch (Exception ex)
            {
            }
            #endregion
        }
    }
}
