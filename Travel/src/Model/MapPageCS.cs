/*
 * Shows a map of cars with the user's pin and an order button in a 40-unit bottom row. The
 * constructor lays out the page and starts CreateMap. CreateMap reads the device position, adds
 * the toolbar items, loads all cars through RestClient_API, draws one pin per car plus the user's
 * pin, zooms in and starts the repeating refresh. Each tick runs GetAllCars, which reloads the
 * cars, replaces every pin and re-centres the map on the user. Each reply that is loaded is also
 * stored in App.cars.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Travel.Helpers;
using Travel.RestClient;
using Travel.ModelView;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Travel.Model
{
    public class MapPageCS : ContentPage
    {

        /// <summary>
        /// 1 means the street map is shown and 2 the hybrid map; MapType_Clicked flips between the
        /// two.
        /// </summary>
        private int MapTypeID = 1;
        private CustomMap customMap;
        private ToolbarItem MapTypes;

        /// <summary>
        /// Builds a two-row grid with the map in the star row and the button panel in the fixed row
        /// below it, then starts CreateMap without awaiting it.
        /// </summary>
        public MapPageCS()
        {
            // Created first, because CreateMap, including its catch block, calls CallUpDateMap,
            // which uses it.
            refresh = new PageTimer(this);

            customMap = new CustomMap
            {
                MapType = MapType.Street,
                IsShowingUser = true,
                HeightRequest = App.ScreenHeight
            };
            // Starts with a 15 km view around the last known App.customPosition, before the fresh
            // reading arrives.
            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(App.customPosition.Latitude), Convert.ToDouble(App.customPosition.Longitude)), Distance.FromKilometers(15)));
            Grid grid = new Grid();
            grid.Padding = 0;
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            // This second row keeps the button at a height of 40 below the map rather than laid
            // over it.
            grid.RowDefinitions.Add(new RowDefinition { Height = 40 });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            customMap.VerticalOptions = LayoutOptions.FillAndExpand;
            grid.Children.Add(customMap, 0, 0);
            StackLayout stackLayout = new StackLayout();
            Button button = new Button();
            button.Text = new Language(App.LangID).OrderNow;
            button.Style = (Style)Xamarin.Forms.Application.Current.Resources["BookingbuttonStyle"];
            button.Clicked += this.Booking_Clicked;
            // The negative margin lets the button reach 6 units past its panel on every side.
            button.Margin = new Thickness(-6);
            stackLayout.Padding = 0;
            stackLayout.Spacing = -6;
            button.VerticalOptions = LayoutOptions.FillAndExpand;
            stackLayout.BackgroundColor = Color.Red;
            stackLayout.Children.Add(button);

            grid.Children.Add(stackLayout, 0, 1);

            Content = grid;
            // Not awaited, so the page is shown before the cars load.
            CreateMap();
        }

        /// <summary>
        /// Reads the device position, adds the Rent and map-type toolbar items, and loads and draws
        /// the cars with their distance to the user. It then zooms to 0.5 km and starts the
        /// refresh.
        /// </summary>
        private async void CreateMap()
        {
            try
            {
                // The device position is read first, so the distances below are measured from it.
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

                RestClient_API restClient_API = new RestClient_API();
                // -1 is passed on as it stands. Only a reply whose d.status is "00" produces car
                // pins.
                Car cars = await restClient_API.GetAllCarsAsync(-1);

                App.cars = cars;

                List<CustomPin> Customlist = new List<CustomPin>();
                // Any other status leaves only the user's pin on the map.
                if (cars.d.status == "00")
                {
                    foreach (var item in cars.d.CarsList)
                    {
                        // The 'K' argument matches the " KM" suffix. The distance is rounded to
                        // two places, so 0.4567 shows as 0.46.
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
                }


                var pin2 = new CustomPin
                {
                    Type = PinType.Place,
                    Position = new Position(Convert.ToDouble(customPosition.Latitude), Convert.ToDouble(customPosition.Longitude)),
                    Label = App.UserName,
                    Address = "My Current Location",
                    Id = "Xamarin",
                    Url = "http://xamarin.com/about/"
                };
                Customlist.Add(pin2);

                customMap.CustomPins = Customlist;
                // Both lists get the same pins, and GetAllCars later clears and replaces both of
                // them.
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
                CallUpDateMap(10);
            }
            catch (Exception ex)
            {
                // The refresh still starts, so the pins come with its first tick.
                CallUpDateMap(10);
            }
        }

        /// <summary>
        /// Toggles between the street and hybrid maps. The icon shows the type that the next tap
        /// will switch to.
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
        /// Opens motor selection straight away; this page has no place fields to check.
        /// </summary>
        private async void Booking_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new Views.Services.SelectMotorPage());
        }
        /// <summary>
        /// The Rent toolbar item opens the rent page; the push is not awaited.
        /// </summary>
        private void Tb4_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Views.Services.RentPage());
        }

        /// <summary>The refresh timer: it stops once the page is left and starts again when it is shown.</summary>
        readonly PageTimer refresh;
        bool loading;

        /// <summary>
        /// Hands the timer the action to run on each tick; ExpectedTicks is passed on unchanged.
        /// </summary>
        public void CallUpDateMap(int ExpectedTicks)
        {
            refresh.Start(ExpectedTicks, () => {
                // This is not awaited; a tick while the last request still runs is skipped, so
                // replies can't land out of order.
                if (!loading)
                    GetAllCars();
            });
        }

        /// <summary>
        /// Repeats CreateMap's car loading on every tick: it fetches the cars, stores them in
        /// App.cars, rebuilds and replaces all pins, and re-centres the map. Errors are swallowed,
        /// and the result is always true.
        /// </summary>
        private async Task<bool> GetAllCars()
        {
            loading = true;
            try
            {
                CustomPosition customPosition = App.customPosition;
                RestClient_API restClient_API = new RestClient_API();
                Car cars = await restClient_API.GetAllCarsAsync(-1);

                App.cars = cars;

                List<CustomPin> Customlist = new List<CustomPin>();
                if (cars.d.status == "00")
                {
                    foreach (var item in cars.d.CarsList)
                    {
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
                }
                // Re-read after the fetch, so the user's pin uses the newest App.customPosition.
                customPosition = App.customPosition;
                var pin2 = new CustomPin
                {
                    Type = PinType.Place,
                    Position = new Position(Convert.ToDouble(customPosition.Latitude), Convert.ToDouble(customPosition.Longitude)),
                    Label = App.UserName,
                    Address = "My Current Location",
                    Id = "Xamarin",
                    Url = "http://xamarin.com/about/"
                };
                Customlist.Add(pin2);

                // Both lists are cleared first, because Pins.Add only appends and the old pins
                // would otherwise stay.
                customMap.CustomPins.Clear();
                customMap.Pins.Clear();
                customMap.CustomPins = Customlist;
                foreach (CustomPin pin in Customlist)
                {
                    customMap.Pins.Add(pin);
                }
                // Runs on every successful tick, so the view returns to a 0.5 km span around the
                // user each time.
                customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(App.customPosition.Latitude), Convert.ToDouble(App.customPosition.Longitude)), Distance.FromKilometers(0.5)));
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
