/*
 * Shows a web page from the given address in a Xamarin.Forms page with a back button and a loading
 * label. The constructor checks connectivity first; when offline it shows an alert and never sets
 * the web view source. The two navigation handlers show the label when a load starts and hide it
 * when the load ends. LangID 1 selects English label text, and any other value selects Arabic.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Travel.RestClient;
using Travel.ModelView;
namespace Travel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPage : ContentPage
    {
        public TermsAndConditionsPage(string Url)
        {
            InitializeComponent();
            bottomMenu.BackgroundColor = Color.FromHex("#572fac");
            backLabel.TextColor = Color.White;

            // Setting the source starts the first navigation, which triggers webOnNavigating.
            if (new RestClient_API().isOnline())
            {
                if(App.LangID==1)
                {
                    LoadingLabel.Text = "Loading...";
                }
                else
                {
                    LoadingLabel.Text = "جاري التحميل ...";
                }
                   
                       webView.Source = Url;
            }
            else
            {
                DisplayAlert("Error ", "No Internet Connection!", new Language(App.LangID).OK);
            }
        }
        private void Back_Clicked(object sender, EventArgs e)
        {
            
            Navigation.PopAsync();

        }

        void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Runs for every navigation, including links followed inside the page.
            LoadingLabel.IsVisible = true;
            if(App.LangID==1)
            {
                LoadingLabel.Text = "Loading...";
            }
            else
            {
                LoadingLabel.Text = "جاري التحميل ...";
            }
            
        }

        void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            // Hides the label whatever the navigation result, since this event reports failures
            // and cancellations as well as successes.
            LoadingLabel.IsVisible = false;
          
        }
    }
}
