/*
 * Lets the user type an address, lists matching suggestions, and on a choice fetches that place's
 * details and hands its name and coordinates back through App's Search fields before closing. The
 * constructor wires the search bar's events. TextChanged hides the list and shows the spinner
 * while a lookup is pending. PlacesRetrieved fills the list and stops the spinner. ItemSelected
 * resolves the chosen prediction with the same key the search bar uses. Cancel and the back button
 * pop the page without setting a result.
 */
using System;
using ObleVan.PlacesSearchBar;
using Travel.ModelView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views.DetermineView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoComplatePlacePage : ContentPage
    {
        string GooglePlacesApiKey = "";

    

        public AutoComplatePlacePage()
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

        
            // The key set here is the same one later passed to Places.GetPlace, so suggestions and
            // place details are fetched with one key.
            search_bar.ApiKey = GooglePlacesApiKey;
         
            search_bar.Type = PlaceType.Address;
       
            // Limits suggestions to the given country code.
            search_bar.Components = new Components("countrycode:sd");

            search_bar.PlacesRetrieved += Search_Bar_PlacesRetrieved;
         
            search_bar.TextChanged += Search_Bar_TextChanged;
          
            // Fewer than three typed characters fire no lookup, so TextChanged starts no spinner
            // for them.
            search_bar.MinimumSearchText = 3;
  
            results_list.ItemSelected += Results_List_ItemSelected;

            var tb4 = new ToolbarItem
            {
                Text = "Cancel",

                Order = ToolbarItemOrder.Primary
            };
            tb4.Clicked += Tb4_Clicked;

            tb4.AutomationId = "ListID";
            this.ToolbarItems.Add(tb4);
        }
        private void Tb4_Clicked(object sender, EventArgs e)
        {

            Navigation.PopAsync();
        }

        /// <summary>
        /// Returning true marks the back press as handled; if PopAsync throws synchronously, false
        /// lets the platform's default handling run instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                Navigation.PopAsync();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    

      


        private void Search_Bar_PlacesRetrieved(object sender, AutoCompleteResult result)
        {
            // The source is bound even when it is null or empty, but the list is made visible only
            // when at least one place came back, so an empty result leaves it hidden as
            // TextChanged left it.
            results_list.ItemsSource = result.AutoCompletePlaces;

            spinner.IsRunning = false;

            spinner.IsVisible = false;

            if (result.AutoCompletePlaces != null && result.AutoCompletePlaces.Count > 0)
            {
                results_list.IsVisible = true;
            }
        }

        private void Search_Bar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With the threshold of 3, typing "Kha" hides the list and starts the spinner, while
            // "Kh" or clearing the text shows the list and stops the spinner.
            if (!string.IsNullOrEmpty(e.NewTextValue) && e.NewTextValue.Length >= search_bar.MinimumSearchText)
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
                if (e.SelectedItem == null)
                {
                    return;
                }

                AutoCompletePrediction p = (AutoCompletePrediction)e.SelectedItem;

                // Clearing the selection lets the same row be picked again later; the ItemSelected
                // event this raises carries a null item and returns at the check above.
                results_list.SelectedItem = null;

                Place place = await Places.GetPlace(p.Place_ID, GooglePlacesApiKey);


                // A null place, or any exception, shows the localized try-again alert and keeps
                // the page open so the user can choose again.
                if (place != null)
                {
                    // The Search fields drive the map page's OnAppearing and message handler, and
                    // those zero the coordinates once used; the map page writes them to the field
                    // it was opened for, so a pickup search leaves the destination as it was.
                    App.SearchName = place.Name;
                    App.SearchLatitude = place.Latitude;
                    App.SearchLongitude = place.Longitude;
                    await Navigation.PopAsync();

                }
                else
                    await DisplayAlert("Note !", new Language(App.LangID).TryAgain, "OK");
            }
            catch (Exception)
            {
                await DisplayAlert("Note !", new Language(App.LangID).TryAgain, "OK");
            }
        }
    }
}
