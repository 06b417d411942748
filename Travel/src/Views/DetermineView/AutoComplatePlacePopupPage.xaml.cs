/*
 * Lets the user search addresses with the ObleVan places search bar and pick one from a list
 * inside an Rg popup. The constructor wires the search bar and list events. Typing shows a spinner
 * until results arrive. Selecting a result writes its name and coordinates into static App fields,
 * closes every popup and broadcasts the change through MessagingCenter.
 */
using ObleVan.PlacesSearchBar;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views.DetermineView
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoComplatePlacePopupPage : PopupPage
    {
     
          string GooglePlacesApiKey = "";
        public AutoComplatePlacePopupPage()
        {
            InitializeComponent();


            if (Device.OS == TargetPlatform.iOS)
            {

                GooglePlacesApiKey = App.geoapify_APIKey;
            }


            if (Device.OS == TargetPlatform.Android)
            {

                GooglePlacesApiKey = App.geoapify_APIKey;
            }




            // The key comes from App.geoapify_APIKey on iOS and Android; on any other platform the
            // field keeps its initializer.
            search_bar.ApiKey = GooglePlacesApiKey;
            search_bar.Type = PlaceType.Address;
            search_bar.Components = new Components("countrycode:sd");
            search_bar.PlacesRetrieved += Search_Bar_PlacesRetrieved;
            search_bar.TextChanged += Search_Bar_TextChanged;
            // Search text shorter than three characters is not sent as a query.
            search_bar.MinimumSearchText = 3;
            results_list.ItemSelected += Results_List_ItemSelected;
        }


        private async void CloseAllPopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);

        }



        /// <summary>
        /// CloseAllPopup already pops every popup, so returning false keeps the base class from
        /// closing this page a second time.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();

            return false;
        }


        /// <summary>
        /// Returning true marks the back press as handled after all popups are popped, so the page
        /// underneath is not navigated back as well.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                CloseAllPopup();

                return true;
            }
            catch (Exception)
            {
                return false;

            }
        }



        private void Search_Bar_PlacesRetrieved(object sender, AutoCompleteResult result)
        {
            results_list.ItemsSource = result.AutoCompletePlaces;
            spinner.IsRunning = false;
            spinner.IsVisible = false;

            // A null or empty result leaves the list hidden, as Search_Bar_TextChanged left it.
            if (result.AutoCompletePlaces != null && result.AutoCompletePlaces.Count > 0)
            {
                results_list.IsVisible = true;
            }
        }

        private void Search_Bar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Non-empty text means a query may be pending, so the list hides behind the spinner
            // until Search_Bar_PlacesRetrieved stops it.
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                results_list.IsVisible = false;
                spinner.IsVisible = true;
                spinner.IsRunning = true;
            }
            else
            {
                results_list.IsVisible = true;
                spinner.IsRunning = false;
                spinner.IsVisible = false;
            }
        }

        private async void Results_List_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                if (e.SelectedItem != null)
                {
                    var _Data = (AutoCompletePrediction)e.SelectedItem;
                    // Clearing the selection lets the same row be picked again. This raises
                    // ItemSelected once more with null, which the check above ignores.
                    results_list.SelectedItem = null;
                    if (_Data != null)
                    {


                        App.SearchName = _Data.Name;
                        App.SearchLatitude = _Data.Latitude;
                        App.SearchLongitude = _Data.Longitude;
                        // CloseAllPopup is not awaited, so the message goes out while the popups
                        // are still closing. Subscribers read the App fields set above.
                        CloseAllPopup();
                        MessagingCenter.Send<App>((App)Xamarin.Forms.Application.Current, "changeLoaction");

                    }
                }
            }
            catch (Exception)
            {

            }
        }




    }
}
