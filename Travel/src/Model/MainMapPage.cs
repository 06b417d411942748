/*
 * Shows a full-screen map of online cars with the user's own pin. Over the map sit two tap-to-pick
 * bars, one for the start place and one for the destination, and a button to order a ride. The
 * constructor builds the layout and starts CreateMap, which reads the device position, adds the
 * toolbar items, draws pins from the cars already cached in App.OnlineCars and starts the
 * repeating refresh. Each refresh tick copies the stored start place into its bar and calls
 * GetAllCars, which fetches the online cars again and redraws every pin. The start and destination
 * text live in shared App fields, and OnAppearing fills the start place from the device position
 * when nothing is stored.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using System.Linq;
using Travel.Helpers;
using Travel.ModelView;
using Travel.RestClient;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Travel.Model
{
    public class MainMapPage : ContentPage
    {
        /// <summary>
        /// 1 means the street map is shown and 2 the hybrid map; MapType_Clicked flips between the
        /// two.
        /// </summary>
        private int MapTypeID = 1;
        private CustomMap customMap;
        private ToolbarItem MapTypes;
        /// <summary>
        /// Destination bar; it is disabled, so it takes no typing, and taps on its wrapping layout
        /// open the place picker instead.
        /// </summary>
        private SearchBar entry;
        /// <summary>
        /// Start-place bar, built and disabled the same way as the destination bar.
        /// </summary>
        private SearchBar FromPlace;

        /// <summary>
        /// Fills the start place. It uses App.FromPlace when its coordinates are set. When no start
        /// place and no coordinates are stored, it uses the device position and a reverse geocode
        /// of it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // A stored start place is shown only when its coordinates are set (not both zero).
            if (!string.IsNullOrEmpty(App.FromPlace) && (App.fromLongitude != 0 || App.fromLatitude != 0))
            {
                FromPlace.Text = App.FromPlace;
            }

            // Runs only when nothing at all is stored. A stored name with zero coordinates, or
            // coordinates with no name, skips both branches.
            if (string.IsNullOrEmpty(App.FromPlace) && App.fromLongitude == 0 && App.fromLatitude == 0)
            {
                CustomPosition customPosition = await new Functions().getCurrentLocation();
                // A reading is saved as the start coordinates only when both of its strings are
                // present.
                if (!string.IsNullOrEmpty(customPosition.Latitude) && !string.IsNullOrEmpty(customPosition.Longitude))
                {
                    App.fromLongitude = double.Parse(customPosition.Longitude);
                    App.fromLatitude = double.Parse(customPosition.Latitude);
                }

                var userLocation = await MyGeocoder.GetGeoapifyAddressesForPositionAsync(Convert.ToDouble(customPosition.Latitude), Convert.ToDouble(customPosition.Longitude), App.geoapify_APIKey);
                // The first address is used, and only if no start place was set while the awaits
                // above were running.
                if (userLocation.Count() > 0 && string.IsNullOrEmpty(App.FromPlace))
                {
                    FromPlace.Text = userLocation.First();
                    App.FromPlace = userLocation.First();
                }
            }
        }

        /// <summary>The refresh timer: it stops once the page is left and starts again when it is shown.</summary>
        readonly PageTimer refresh;
        /// <summary>
        /// Set at the start of GetAllCars and cleared after its try block, including after a
        /// failure that was swallowed.
        /// </summary>
        bool loading;

        /// <summary>
        /// Builds a one-cell grid with the map filling it and a white panel laid over its bottom.
        /// The panel holds the start bar, the destination bar and the order button. CreateMap is
        /// then started without being awaited.
        /// </summary>
        public MainMapPage()
        {
            // The timer is created before anything else, because CreateMap, including its catch
            // block, calls CallUpDateMap, which uses it.
            refresh = new PageTimer(this);
            // Raised by the place picker after a choice. The destination text is always copied,
            // but the start text is copied only under the same set-coordinates rule used in
            // OnAppearing.
            MessagingCenter.Subscribe<App>(this, "WhereYougoing", (sender) =>
            {
                entry.Text = App.ToPlace;
                if (!string.IsNullOrEmpty(App.FromPlace) && (App.fromLongitude != 0 || App.fromLatitude != 0))
                {
                    FromPlace.Text = App.FromPlace;
                }
            });

            customMap = new CustomMap
            {
                MapType = MapType.Street,
                IsShowingUser = true,
                HeightRequest = App.ScreenHeight
            };
            // Starts with a 15 km view around the last known App.customPosition; CreateMap later
            // zooms to 0.5 km once it has a fresh reading.
            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(App.customPosition.Latitude), Convert.ToDouble(App.customPosition.Longitude)), Distance.FromKilometers(15)));
            Grid grid = new Grid();
            grid.Padding = 0;
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            customMap.VerticalOptions = LayoutOptions.FillAndExpand;
            // The map and the panel both go in cell 0,0, so the panel, set to EndAndExpand, floats
            // over the bottom of the map.
            grid.Children.Add(customMap, 0, 0);
            StackLayout stackLayout = new StackLayout();
            StackLayout stackEntry = new StackLayout();
            StackLayout FromstackEntry = new StackLayout();
            entry = new SearchBar
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 0, 5, 20),
                IsEnabled=false,
                FontSize=15,
                Placeholder= App.LangID == 2 ? "اختر وجهتك لحساب الأجرة ؟ " : "choose your destination to calculate the fare?"
            };
            FromPlace = new SearchBar
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Margin = new Thickness(5, 0, 5, 20),
                IsEnabled = false,
                FontSize = 15,
                Placeholder = App.LangID == 2? "اختر مكان البداية" : "choose your pickup place"
            };
            if (!string.IsNullOrEmpty(App.FromPlace) && (App.fromLongitude != 0 || App.fromLatitude != 0))
            {
                FromPlace.Text = App.FromPlace;
            }

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {
                // The picker page gets 1 from the destination bar and 2 from the start bar.
                Navigation.PushAsync(new Views.DetermineView.DetermainPlaceWithSearch(1));
            };
            stackEntry.Children.Add(entry);
            // The recognizer is attached to the wrapping layout rather than to the disabled bar
            // itself.
            stackEntry.GestureRecognizers.Add(tapGestureRecognizer);

            var FromtapGestureRecognizer = new TapGestureRecognizer();
            FromtapGestureRecognizer.Tapped += (s, e) => {
                Navigation.PushAsync(new Views.DetermineView.DetermainPlaceWithSearch(2));
            };
            FromstackEntry.Children.Add(FromPlace);
            FromstackEntry.GestureRecognizers.Add(FromtapGestureRecognizer);

            // The start bar is placed above the destination bar, and the order button is added
            // last.
            stackLayout.Children.Add(FromstackEntry);
            stackLayout.Children.Add(stackEntry);
            Button button = new Button();
            button.Text = new Language(App.LangID).OrderNow;
            button.Style = (Style)Xamarin.Forms.Application.Current.Resources["BookingbuttonStyle"];
            button.Clicked += this.Booking_Clicked;
            stackLayout.Margin = new Thickness(50, 0, 50, 10);
            stackLayout.Padding = 0;
            // Negative spacing pulls the three children 6 units closer together.
            stackLayout.Spacing = -6;
            button.VerticalOptions = LayoutOptions.FillAndExpand;
            stackLayout.BackgroundColor = Color.White;
            stackLayout.Children.Add(button);
            stackLayout.VerticalOptions = LayoutOptions.EndAndExpand;

            grid.Children.Add(stackLayout, 0, 0);

            Content = grid;
            // Not awaited, so the constructor returns before the location and pins are ready.
            CreateMap();
        }

        /// <summary>
        /// Reads the device position, adds the Rent and map-type toolbar items, and draws the
        /// cached cars plus the user's pin. It then zooms to 0.5 km around the user and starts the
        /// refresh.
        /// </summary>
        private async void CreateMap()
        {
            try
            {
                // The device position is read first, so the "My Current Location" pin starts there.
                CustomPosition customPosition = App.customPosition = await new Functions().getCurrentLocation();

                ToolbarItem tb4 = new ToolbarItem
                {
                    Text = new Language(App.LangID).Rent,
                    Order = ToolbarItemOrder.Primary,
                    AutomationId = "ListID",
                };
                tb4.Clicked += this.Tb4_Clicked;
                this.ToolbarItems.Add(tb4);

                MapTypes = new ToolbarItem
                {
                    IconImageSource = "Stallite.png",
                    Order = ToolbarItemOrder.Primary,
                    AutomationId = "ListID",
                };
                MapTypes.Clicked += this.MapType_Clicked;
                this.ToolbarItems.Add(MapTypes);

                List<CustomPin> Customlist = new List<CustomPin>();                               
                List<OrderOutput> orderOutputs = new List<OrderOutput>();

                // Uses the last list that GetAllCars stored. Until a fetch has filled it, only the
                // user's pin is drawn.
                List<CarsData> listOfCars = App.OnlineCars;
                if (listOfCars.Count > 0)
                {
                    foreach (var item in listOfCars)
                    {
                        // These cached pins show only the car name; the full details come with the
                        // refreshed pins.
                        var pin = new CustomPin
                        {
                            Type = PinType.Place,
                            Position = new Position(Convert.ToDouble(item.Latitude), Convert.ToDouble(item.Longitude)),
                            Label = item.CarName,
                            Address = item.CarName,
                            Id = "Xamarin",
                            Url = "http://xamarin.com/about/"
                        };
                        Customlist.Add(pin);
                    }
                }


                var pin2 = new CustomPin
                {
                    Type = PinType.Place,
                    Position = new Position(Convert.ToDouble(customPosition.Latitude), Convert.ToDouble(customPosition.Longitude)),
                    Label = App.UserName,
                    Address = "My Current Location",
                    Id = "Xamarin",
                    Url = "http://xamarin.com/about/",
                };
                Customlist.Add(pin2);

                // Both lists get the same pins, and GetAllCars later clears and replaces both of
                // them.
                customMap.CustomPins = Customlist;
                foreach (CustomPin pin in Customlist)
                {
                    customMap.Pins.Add(pin);
                }

                // The device position is read once more when the first reading gave none.
                if (customPosition.Latitude == null || customPosition.Longitude == null)
                {
                    customPosition = await new Functions().getCurrentLocation();
                    App.customPosition = customPosition;
                }

                customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(App.customPosition.Latitude), Convert.ToDouble(App.customPosition.Longitude)), Distance.FromKilometers(0.5)));
                // Started once per page instance. It stops once the page is left, and starts again
                // when the page is shown.
                CallUpDateMap(10);
            }
            catch (Exception ex)
            {
                // The refresh still starts, so the pins and the start place come with it.
                CallUpDateMap(10);
            }
        }

        /// <summary>
        /// Toggles between the street and hybrid maps. The icon always shows the type that the next
        /// tap will switch to.
        /// </summary>
        private void MapType_Clicked(object sender, EventArgs e)
        {
            if (MapTypeID == 1)
            {
                customMap.MapType = MapType.Hybrid;
                MapTypeID = 2;
                MapTypes.Icon = "Map.png";
            }
            else
            {
                customMap.MapType = MapType.Street;
                MapTypeID = 1;
                MapTypes.Icon = "Stallite.png";
            }
        }

        /// <summary>
        /// Opens the motor selection page only when both places have text. Otherwise a long toast
        /// asks for the missing one, checking the destination first, so it is asked for when both
        /// are empty.
        /// </summary>
        private async void Booking_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(entry.Text) && !string.IsNullOrEmpty(FromPlace.Text))
                {
                    await Navigation.PushModalAsync(new Views.Services.SelectMotorPage());
                }
                else if (string.IsNullOrEmpty(entry.Text))
                {
                    Device.BeginInvokeOnMainThread(() => {
                        // LangID 2 picks the Arabic text; any other value picks the English text.
                        Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert(App.LangID == 2? "من فضلك حدد الوجهة" : "Please choose your destination");
                    });
                    
                }
                else if (string.IsNullOrEmpty(FromPlace.Text))
                {
                    Device.BeginInvokeOnMainThread(() => {
                        Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert(App.LangID == 2? "من فضلك حدد مكانك" : "Please choose your pickup place");
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception shows one fixed message, written in Arabic only.
                Xamarin.Forms.DependencyService.Get<IMessage>().LongAlert("حصل خطأ في النظام الرجاء تواصل مع الدعم الفني");
            }
        }
        /// <summary>
        /// The Rent toolbar item opens the rent page; the push is not awaited.
        /// </summary>
        private void Tb4_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views.Services.RentPage());
        }

        /// <summary>
        /// Hands the timer the action to run on each tick; ExpectedTicks is passed on unchanged.
        /// </summary>
        public void CallUpDateMap(int ExpectedTicks)
        {
            refresh.Start(ExpectedTicks, () => {
                // Each tick re-applies the stored start place, using the same set-coordinates
                // rule.
                if (!string.IsNullOrEmpty(App.FromPlace) && (App.fromLongitude != 0 || App.fromLatitude != 0))
                {
                    FromPlace.Text = App.FromPlace;
                }
                // This is not awaited; a tick while the last request still runs is skipped, so
                // replies can't land out of order.
                if (!loading)
                    GetAllCars();
            });
        }

        /// <summary>
        /// Fetches the online cars from App._DBmanger and caches them in App.OnlineCars. It builds
        /// one pin per car listing plate, driver, seats and distance to the user, adds the user's
        /// pin and replaces every pin on the map. Errors are swallowed, which leaves the old pins
        /// in place, and the result is always true.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> GetAllCars()
        {
            loading = true;
            try
            {
                CustomPosition customPosition = App.customPosition;
                List<CarsData> onlineMotorList= await App._DBmanger.getOnlineMotorListAsync();

                List<CustomPin> Customlist = new List<CustomPin>();
                // Cached here so that CreateMap on a newly built page can draw these cars straight
                // away.
                App.OnlineCars = onlineMotorList;
                foreach (var item in onlineMotorList)
                {
                    // The 'K' argument matches the " KM" suffix added below. The distance is
                    // rounded to two places, so 1.23456 shows as 1.23.
                    double distance = new Functions().distance(Convert.ToDouble(item.Latitude), Convert.ToDouble(item.Longitude), Convert.ToDouble(customPosition.Latitude), Convert.ToDouble(customPosition.Longitude), 'K');

                    var pin = new CustomPin
                    {
                        Type = PinType.Place,
                        Position = new Position(Convert.ToDouble(item.Latitude), Convert.ToDouble(item.Longitude)),
                        Label = item.CarName,
                        Address = item.CarName + "\n"
                        + new Language(App.LangID).carLicense + item.CarNo + "\n"
                        + new Language(App.LangID).NameDriver + item.UserName + "\n"
                        + new Language(App.LangID).Numberseats + item.CarSeat + "\n"
                        + new Language(App.LangID).Distanceyou + Math.Round(distance, 2) + " KM",
                        Id = "Xamarin",
                        Url = "http://xamarin.com/about/"
                    };
                    Customlist.Add(pin);
                }
                // Re-read after the loop, so the user's pin uses the newest App.customPosition.
                customPosition = App.customPosition;
                var pin2 = new CustomPin
                {
                    Type = PinType.Place,
                    Position = new Position(Convert.ToDouble(customPosition.Latitude), Convert.ToDouble(customPosition.Longitude)),
                    Label = App.UserName,
                    Address = "My Current Location",
                    Id = "Xamarin",
                    Url = "http://xamarin.com/about/",
                };
                Customlist.Add(pin2);

                // Both lists are cleared first, because Pins.Add only appends and the old car pins
                // would otherwise stay next to the new ones.
                customMap.CustomPins.Clear();
                customMap.Pins.Clear();
                customMap.CustomPins = Customlist;
                foreach (CustomPin pin in Customlist)
                {
                    customMap.Pins.Add(pin);
                }
            }
            catch (Exception ex)
            { }
            // Reached after success and after a swallowed error alike, so later ticks can load
            // again.
            loading = false;
            return true;
        }
    }
}
