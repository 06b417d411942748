/*
 * Shows a full-screen map on which the user picks a destination or pickup point, either by tapping
 * the map or through a search page, and saves it to App's To or From fields. The constructor
 * argument v chooses the target: 1 writes the To fields, and OK writes any other value into the
 * From fields, while the initial view is set only for 1 and 2. The chosen point lives in the lat,
 * longt and Address fields, which map taps, OnAppearing and the changeLoaction message overwrite
 * and OK copies into App before sending WhereYougoing and closing. Search results arrive through
 * App.SearchName, SearchLatitude and SearchLongitude, and this page marks them consumed by zeroing
 * the coordinates.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;
using System;
using Rg.Plugins.Popup.Extensions;
using Travel.ModelView;
using System.Linq;
using Rg.Plugins.Popup.Services;

namespace Travel.Views.DetermineView
{
    public class DetermainPlaceWithSearch : ContentPage
    {
      
        /// <summary>
        /// Holds the address that OK saves; until a tap or search result sets it, OK stores null
        /// here and 0, 0 for the coordinates.
        /// </summary>
        private string Address;
        private double lat, longt;
        Position P;
       
        CustomMapForClickEvent customMap = new CustomMapForClickEvent();
        /// <summary>
        /// False while a map tap is being geocoded, so further taps during that time are ignored
        /// apart from showing and removing the loading popup.
        /// </summary>
        private bool Clicked = true;
        SearchBar entry ;
      
        ActivityIndicator load = new ActivityIndicator();
        Label lbl = new Label();
        /// <summary>
        /// Stays 0 with the parameterless constructor, which leaves the map without an initial
        /// region and makes OK write the From fields.
        /// </summary>
        int v = 0;

        public DetermainPlaceWithSearch()
        {
        
            CreateMap();
        }
        public DetermainPlaceWithSearch(int v)
        {
            this.v = v;
           
            CreateMap();
        }

        /// <summary>
        /// Being async void, any exception while building the layout goes to the catch below and is
        /// shown in an alert rather than reaching the caller.
        /// </summary>
        private async void CreateMap()
        {
            try
            {
      
                var SearchBar = new ToolbarItem
                {
                    Text = "Search",

                    Order = ToolbarItemOrder.Primary
                };
                SearchBar.Clicked += SearchBar_Clicked;
                SearchBar.IconImageSource = "search.png";
                SearchBar.AutomationId = "SearchID";

                // Applies a search result the same way OnAppearing does, but also shows the name
                // in the search bar and never writes the To fields; whichever of the two runs
                // first zeroes the coordinates, so the other skips the same result.
                MessagingCenter.Subscribe<App>(this, "changeLoaction", (sender) => {

                    // A result is applied only when latitude and longitude are both above 0; a
                    // point at or below 0 on either axis is ignored.
                    if (!string.IsNullOrEmpty(App.SearchName) && App.SearchLatitude > 0 && App.SearchLongitude > 0)
                    {
                        Pin pin = new Pin
                        {
                            Position = new Position(App.SearchLatitude, App.SearchLongitude),
                            Label = App.SearchName
                        };
                        customMap.Pins.Clear();
                     
                        customMap.Pins.Add(pin);

                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.SearchLatitude, App.SearchLongitude), Distance.FromMiles(1)));

                        entry.Text = App.SearchName;
                        lat = App.SearchLatitude;
                        longt = App.SearchLongitude;
                        lbl.Text = App.SearchName;
                        Address = App.SearchName;

                        App.SearchLatitude = 0;
                        App.SearchLongitude = 0;
                      

                    }
                });

                var tb3 = new ToolbarItem
                {
                    Text = "OK",
                  
                    Order = ToolbarItemOrder.Primary,
                    IconImageSource = "ok.png"
                };
                tb3.Clicked += OKSelected_Clicked;

                
                tb3.AutomationId = "ListID";
                this.ToolbarItems.Add(tb3);


                // The field now points at this new map; the message handler above reads the field
                // when it runs, so it acts on this instance.
                customMap = new CustomMapForClickEvent
                {
                    WidthRequest = App.ScreenWidth,
                    HeightRequest = App.ScreenHeight,
                    IsShowingUser = true,
                    MapType = MapType.Street,
                
                };
                // For the destination, an earlier choice with positive coordinates and a name is
                // pinned and centred within 1 mile; otherwise the map centres on
                // App.customPosition.
                if (v == 1)
                {
                    if(App.ToLat > 0 && App.ToLong >0 && !string.IsNullOrEmpty(App.ToPlace) )
                    {
                        Pin pin = new Pin
                        {
                            Position = new Position(App.ToLat, App.ToLong),
                            Label = App.ToPlace
                        };
                        customMap.Pins.Add(pin);
                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.ToLat, App.ToLong), Distance.FromMiles(1)));

                    }
                    else { 
                    customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(App.customPosition.Latitude), Convert.ToDouble(App.customPosition.Longitude)), Distance.FromMiles(1)));
                    }
                }
                else if(v== 2)
                {
                    // The pickup case follows the same rule using the From fields.
                    if (App.fromLatitude > 0 && App.fromLongitude > 0 && !string.IsNullOrEmpty(App.FromPlace))
                    {
                        Pin pin = new Pin
                        {
                            Position = new Position(App.fromLatitude, App.fromLongitude),
                            Label = App.FromPlace
                        };
                        customMap.Pins.Add(pin);
                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.fromLatitude, App.fromLongitude), Distance.FromMiles(1)));

                    }
                    else
                    {
                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Convert.ToDouble(App.customPosition.Latitude), Convert.ToDouble(App.customPosition.Longitude)), Distance.FromMiles(1)));
                    }
                }

                customMap.Tap += CustomMap_Tap;
                StackLayout cm = new StackLayout()
                {
                    Children = { customMap },
                    Orientation = StackOrientation.Horizontal
                };
                Grid grid = new Grid
                {
                   
                    Padding = 0
                };

                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star),
                });

                customMap.VerticalOptions = LayoutOptions.FillAndExpand;
                // The map, the search bar stack and the button stack are all added to cell 0,0, so
                // the later two are drawn over the map.
                grid.Children.Add(customMap, 0, 0);
                
                // The bar is disabled and only shows the chosen address; the tap recognizer on its
                // containing stack opens AutoComplatePlacePopupPage.
                entry = new SearchBar
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    IsEnabled = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                   
                    BackgroundColor = Color.White,
                  
                    Margin = new Thickness(50, 20, 50, 0),
                };
                var Search = new TapGestureRecognizer();
                Search.Tapped += (s, e) => {
                    Navigation.PushPopupAsync(new AutoComplatePlacePopupPage());
      
                };
                StackLayout stentry = new StackLayout { 
                      
                    GestureRecognizers = {Search},
                    Children = {entry},
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.Transparent,
                    
                };
                grid.Children.Add(stentry, 0, 0);

                // LangID 2 selects the alternative label text; any other value uses the English
                // one.
                var confirmButton = new Button
                {
                    Text = App.LangID == 2 ? "تاكيد الموقع " : "Confrim",
                    Style = (Style)Application.Current.Resources["BookingbuttonStyle"],
                };
                // The button and the OK toolbar item share one handler, so both save and close in
                // the same way.
                confirmButton.Clicked += OKSelected_Clicked;

                StackLayout st = new StackLayout
                {
                    VerticalOptions = LayoutOptions.EndAndExpand,
                  
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(50, 0, 50, 10),
                   
                  
                    Children =
                    {
                        load,
                        confirmButton
                    }

                };

                grid.Children.Add(st, 0, 0);
                StackLayout sl = new StackLayout
                {
                    Padding = new Thickness(10,20,10,30),
                    BackgroundColor = Color.FromHex("#80FFFFFF"),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Children =
                    {
                        load,
                        lbl
                    }
                };
                Frame frame = new Frame
                {
                    CornerRadius = 5,
                    BackgroundColor = Color.FromHex("#80FFFFFF"),
                    Content = sl
                };

                this.Content = grid;

            }
            catch (Exception ex)
            {
                // Shows the full exception text, stack trace included.
                await DisplayAlert("Error tt t!", ex.ToString(), "ok");
            }

        }

        private void SearchBar_Clicked(object sender, System.EventArgs e)
        {
            // Pushes the search page; on return, OnAppearing picks up the result it left in App.
            Navigation.PushAsync(new AutoComplatePlacePage());
        }
        protected override void OnAppearing()
        {
            // Takes a result left by AutoComplatePlacePage; the To fields are written only when
            // the page was opened for the destination (v == 1).
            if (!string.IsNullOrEmpty(App.SearchName) && App.SearchLatitude > 0 && App.SearchLongitude > 0)
            {
                Pin pin = new Pin
                {
                    Position = new Position(App.SearchLatitude, App.SearchLongitude),
                    Label = App.SearchName
                };
                customMap.Pins.Clear();
                customMap.Pins.Add(pin);
                customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.SearchLatitude, App.SearchLongitude), Distance.FromMiles(1)));
                if (v == 1)
                {
                    App.ToPlace = App.SearchName;
                    App.ToLat = App.SearchLatitude;
                    App.ToLong = App.SearchLongitude;
                }
                lat = App.SearchLatitude;
                longt = App.SearchLongitude;
                lbl.Text = App.SearchName;
                Address = App.SearchName;

                // Zeroing marks the result consumed so a later appearance does not pin it again;
                // the name itself stays set.
                App.SearchLatitude = 0;
                App.SearchLongitude = 0;
            }
        }
        private void OKSelected_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                // v of 1 saves to the destination fields; every other value, including 0 and 2,
                // saves to the pickup fields.
                if (v == 1)
                {
                    App.ToPlace = Address;
                    App.ToLat = lat;
                    App.ToLong = longt;

                }
                else
                {
                    App.FromPlace = Address;
                    App.fromLatitude = lat;
                    App.fromLongitude = longt;

                }
                // Listeners of WhereYougoing see the updated To or From fields, since they are
                // written just before.
                MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "WhereYougoing");
              

                // Closes the page the way it was shown: modally if it sits on the modal stack,
                // otherwise from the navigation stack.
                if (Navigation.ModalStack.Contains(this))
                    Navigation.PopModalAsync();
                else
                    Navigation.PopAsync();
            }
            catch (System.Exception)
            {
            }

        }
       
        /// <summary>
        /// Runs on every disappearance, including when the search page is pushed over this one and
        /// after OK, which has already sent the same message once.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "WhereYougoing");

        }



       

        private void Tb4_Clicked(object sender, EventArgs e)
        {
            try
            {
                customMap.Pins.Clear();
                App.ToPlace = "";
                App.ToLat = 0;
                App.ToLong = 0;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Concatenates every address the geocoder returns with no separator; the result is empty
        /// when nothing is found.
        /// </summary>
        public async System.Threading.Tasks.Task<string> getAddessfromPoint(double lag, double log)
        {
          
            var geocoder = new Geocoder();

            var position = new Position(lag, log);

            var addresses = await geocoder.GetAddressesForPositionAsync(position);

            string address = "";

            foreach (var item in addresses)
            {
                address += item;
            }

            return address;
        }
      

        /// <summary>
        /// Each tap shows the loading popup first; while an earlier tap is still running, Clicked
        /// is false and the popup is removed again straight away.
        /// </summary>
        private async void CustomMap_Tap(object sender, TapEventArgs e)
        {
         
            var loadingPage = new PopupLoadingPage();
            try
            {

                await Navigation.PushPopupAsync(loadingPage);
                if (Clicked)
                {
                    load.IsRunning = true;
                    Clicked = false;

                    // The tapped point's raw coordinates feed the region check and, when it
                    // passes, become the saved selection.
                    P = e.Position;

                    double lag = e.Position.Latitude;
                    double log = e.Position.Longitude;



                    // This rough bounding box stands for Sudan: latitude strictly between 10 and
                    // 21.9, longitude 22.3 to 36.9 inclusive; for example 15.5, 32.5 passes and
                    // 9.9, 30 is rejected. A rejected tap leaves the point OK will save as it was.
                    if (lag > 10 && lag < 21.9 && log >= 22.3 && log <= 36.9)
                    {
                        lat = lag;
                        longt = log;
                        var geocoder = new Geocoder();

                        // Only the first returned address is used; if none comes back, Address
                        // keeps its previous value, which then labels the new pin and fills the
                        // search bar.
                        var addresses = await MyGeocoder.GetGeoapifyAddressesForPositionAsync(e.Position.Latitude, e.Position.Longitude, App.geoapify_APIKey);
                        if (addresses.Count() > 0)
                        {
                            Address = addresses.First();
                        }

                        Pin pin = new Pin
                        {
                            Position = e.Position,
                            Label = Address
                        };
                        customMap.Pins.Clear();
                        customMap.Pins.Add(pin);
                        // Zooms to a 0.5 mile radius, closer than the 1 mile used for search
                        // results and the initial view.
                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(e.Position.Latitude, e.Position.Longitude), Distance.FromMiles(0.5)));
                        entry.Text = Address;
                      
                    }
                    else
                    {

                        await DisplayAlert("Note !", "Now We  Support Sudan Just", "Ok");
                    }
                    // Re-enables tapping and stops the indicator after both the accepted and the
                    // rejected case.
                    Clicked = true;
                    load.IsRunning = false;
                }
                await Navigation.RemovePopupPageAsync(loadingPage);

            }
            catch (Exception)
            {
                // Resetting the flag here keeps later taps from being ignored after a failed
                // lookup.
                Clicked = true;
                
                await Navigation.RemovePopupPageAsync(loadingPage);
           
                // After any failure the busy indicator stops and the user is told, and may tap again.
                load.IsRunning = false;
                await DisplayAlert("Note !", new Language(App.LangID).TryAgain, "Ok");
            }

           
        }
    }
}
