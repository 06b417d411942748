/*
 * Lets the user pick one place on a map and store it in shared App fields. The field v chooses the
 * slot: 1 means the App "To" fields, any other value means the "from" fields. The saved place
 * comes from the last map tap that fell inside the allowed box, or from a search result that the
 * search page leaves in the App.Search fields, which OnAppearing picks up. Pressing OK copies
 * Address, lat and longt into the chosen slot and closes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Travel.ModelView;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Travel.Views.DetermineView
{
    public class DetermainPlaceCS : ContentPage
    {
        /// <summary>
        /// Address, lat and longt hold the current choice, and OKSelected_Clicked copies them out.
        /// A tap outside the box or a failed lookup leaves them unchanged.
        /// </summary>
        string Address;
        double lat;
        double longt;
        CustomMapForClickEvent customMap = new CustomMapForClickEvent();
        Position P;
        /// <summary>
        /// With the parameterless constructor, v stays 0. Neither start-up branch in CreateMap
        /// runs, and OK writes to the "from" fields.
        /// </summary>
        int v;
        /// <summary>
        /// Stays false while a tap is being geocoded, so taps made in that time are dropped, not
        /// queued.
        /// </summary>
        bool Clicked=true;
        ActivityIndicator load = new ActivityIndicator();
        Label lbl = new Label();
        public DetermainPlaceCS()
        {
            CreateMap();
        }
        public DetermainPlaceCS(int v)
        {
            this.v = v;
            CreateMap();
        }
        /// <summary>
        /// The try block contains no await, so the whole page is built before the constructor
        /// returns. Only the error alert in the catch runs asynchronously.
        /// </summary>
        async void CreateMap()
        {
            try
            {
                ToolbarItem tb = new ToolbarItem();
                tb.Text = "Search";
                tb.Order = ToolbarItemOrder.Primary;
                tb.Clicked += SearchBar_Clicked;
                tb.IconImageSource = "search.png";
                tb.AutomationId = "SearchID";
                ToolbarItems.Add(tb);

                ToolbarItem Tb3 = new ToolbarItem();
                Tb3.Text = "OK";
                Tb3.Order = ToolbarItemOrder.Primary;
                Tb3.IconImageSource = "ok.png";
                Tb3.Clicked += OKSelected_Clicked;
                Tb3.AutomationId = "ListID";
                ToolbarItems.Add(Tb3);

               


                 customMap = new CustomMapForClickEvent
                {
                    WidthRequest = App.ScreenWidth,
                    HeightRequest = App.ScreenHeight,
                    IsShowingUser = true,
                    MapType = MapType.Street,


                };
                // A stored place is shown only when both coordinates are above zero and the name
                // is non-empty. A zero coordinate counts as "not set".
                if (v == 1)
                {
                    if(App.ToLat>0 && App.ToLong > 0 && !string.IsNullOrEmpty(App.ToPlace))
                    {
                        Pin pin1 = new Pin()
                        {
                            Position = new Position(App.ToLat, App.ToLong),
                            Label = App.ToPlace,
                        };
                        customMap.Pins.Add(pin1);
                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.ToLat, App.ToLong), Distance.FromMiles(1)));
                    }
                    else
                    {
                        // For slot 1 with nothing stored, the map centres on App.customPosition
                        // with a one-mile radius and adds no pin.
                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                    new Position(Convert.ToDouble(App.customPosition.Latitude),
                    Convert.ToDouble(App.customPosition.Longitude)), Distance.FromMiles(1)));
                    }
                }
                else if (v == 2)
                {
                    if (App.fromLatitude > 0 && App.fromLongitude > 0 && !string.IsNullOrEmpty(App.FromPlace))
                    {
                        Pin pin1 = new Pin()
                        {
                            Position = new Position(App.fromLatitude, App.fromLongitude),
                            Label = App.FromPlace,
                        };
                        customMap.Pins.Add(pin1);
                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.fromLatitude, App.fromLongitude), Distance.FromMiles(1)));
                    }
                }
                customMap.Tap += CustomMap_Tap;



                StackLayout KmapHorizontal = new StackLayout();
                KmapHorizontal.Children.Add(customMap);
                KmapHorizontal.Orientation = StackOrientation.Horizontal;
                var mapKigo = new Grid();
                mapKigo.Padding = 0;
                // Row 0 takes all remaining height for the map. Row 1 is a fixed 40-unit strip
                // holding the busy indicator and the address label.
                mapKigo.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                mapKigo.RowDefinitions.Add(new RowDefinition { Height = (40) });
                mapKigo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                customMap.VerticalOptions = LayoutOptions.FillAndExpand;
                mapKigo.Children.Add(customMap, 0, 0);
                StackLayout KmapHorizontal1 = new StackLayout();
                KmapHorizontal1.Orientation = StackOrientation.Horizontal;
                KmapHorizontal1.VerticalOptions = LayoutOptions.EndAndExpand;
                KmapHorizontal1.Children.Add(load);
                KmapHorizontal1.Children.Add(lbl);
                mapKigo.Children.Add(KmapHorizontal1, 0, 1);
                Content = mapKigo;



            }
            catch (Exception ex)
            {
                await DisplayAlert("Error tt t!", ex.ToString(), "ok");
            }
        }

        private void SearchBar_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AutoComplatePlacePage());
        }

        /// <summary>
        /// This also runs when the user comes back from the search page. That page's result is
        /// accepted only if the name is set and both coordinates are above zero.
        /// </summary>
        protected override void OnAppearing()
        {
            if (!string.IsNullOrEmpty(App.SearchName) && App.SearchLatitude > 0 && App.SearchLongitude > 0)
            {
                Pin pin1 = new Pin()
                {
                    Position = new Position(App.SearchLatitude, App.SearchLongitude),
                    Label = App.SearchName,
                };
                customMap.Pins.Clear();
                customMap.Pins.Add(pin1);
                customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(App.SearchLatitude, App.SearchLongitude), Distance.FromMiles(1)));
                lat = App.SearchLatitude;
                longt = App.SearchLongitude;
                lbl.Text = App.SearchName;
                Address = App.SearchName;
                // Resetting the App.Search fields stops the same result from being applied again
                // on a later appearance.
                App.SearchLatitude = 0; App.SearchLongitude = 0; App.SearchName = null;
            }
        }
        /// <summary>
        /// Each branch writes the current values. If the user never chose a place, that means the
        /// previous values or the defaults (null and 0), which overwrite what the slot held.
        /// </summary>
        private void OKSelected_Clicked(object sender, EventArgs e)
        {
            try
            {
                if(v==1)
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
                Navigation.PopAsync();
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Clears the pins and empties only the "To" fields, whatever v holds.
        /// </summary>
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
        /// Joins all geocoder lines with no separator. For example, lines "A" and "B" give "AB",
        /// and no lines give "".
        /// </summary>
        public async Task<string> getAddessfromPoint(double lag, double log)
        {
            var position = new Position(lag, log);

            Geocoder geoCoder = new Geocoder();
            IEnumerable<string> approximateLines = await geoCoder.GetAddressesForPositionAsync(position);

            string am = "";
            foreach (var line in approximateLines)
            {
                am += line;

            }
            return am;
        }

        async void CustomMap_Tap(object sender, TapEventArgs e)
        {
            try
            {
                // Taps that arrive while Clicked is false pass straight through with nothing done.
                if (Clicked)
                {
                    load.IsRunning = true;
                    Clicked = false;
                    P = e.Position;
                    double lat1 = e.Position.Latitude;
                    double long2 = e.Position.Longitude;
                    // Taps are accepted only inside this latitude and longitude box. Latitude must
                    // be strictly between 10 and 21.9, while longitude may equal either end of
                    // 22.3 to 36.9. Any tap outside the box gets the note below and no pin, and
                    // the stored coordinates stay as before.
                    if(lat1>10 && lat1<21.9 && long2>=22.3 && long2<=36.9)
                    {
                        lat = lat1;
                        longt = long2;
                        // This Geocoder instance is not used. The lookup goes through MyGeocoder
                        // with the App.geoapify_APIKey value.
                        var geoCoder = new Geocoder();
                        var possibleAddresses = await MyGeocoder.GetGeoapifyAddressesForPositionAsync(e.Position.Latitude, e.Position.Longitude, App.geoapify_APIKey);

                        // Only the first returned address is kept. With no results, Address keeps
                        // its earlier value, which becomes both the pin label and the label text.
                        if (possibleAddresses.Count() > 0)
                        {
                            Address = possibleAddresses.First();
                        }
                        Pin pin1 = new Pin()
                        {
                            Position = e.Position,
                            Label = Address,
                        };
                        // Clearing first keeps at most one pin on the map. The view zooms to a
                        // half-mile radius, tighter than the one-mile radius used elsewhere.
                        customMap.Pins.Clear();
                        customMap.Pins.Add(pin1);
                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(e.Position.Latitude, e.Position.Longitude), Distance.FromMiles(0.5)));

                        lbl.Text = Address;
                    }
                    else
                    {
                        await DisplayAlert("Note !", "Now We  Support Sudan Just", "Ok");
                    }
                  
                    // The flag and the indicator are reset on both the accepted and the rejected
                    // path, so the next tap is processed.
                    Clicked = true;
                    load.IsRunning = false;
                }
            }
            catch(Exception ex)
            {
                // Without this reset, an exception would leave Clicked false and every later tap
                // would be ignored.
                Clicked = true;

                // A failed lookup clears the busy flag and tells the user, who may tap again.
                load.IsRunning = false;
                await DisplayAlert("Note !", new Language(App.LangID).TryAgain, "Ok");
            }
        }
    }
}
