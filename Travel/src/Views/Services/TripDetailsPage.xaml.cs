/*
 * Shows a list of trip details under the ordering user's picture, with a Back toolbar item that
 * pops the page. The constructor picks the image, builds a ListView inside a ScrollView, chooses
 * the cell template by language and appends the scroll view to the XAML stacklayout.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Travel.Model;
using Plugin.Connectivity;
using Travel.RestClient;
using FFImageLoading.Transformations;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetailsPage : ContentPage
    {
        ListView listView;
        public TripDetailsPage(List<TripDetails> _TripDetails)
        {
            InitializeComponent();
            if (!string.IsNullOrEmpty(App.OrderUserImage))
            {
               
                // The stored image path is appended to the REST client's base url; with no path, a
                // bundled icon is used.
                UserImage.Source = ImageSource.FromUri(new Uri(new RestClient_API().url + App.OrderUserImage));
            }
            else
            {
                UserImage.Source = "userIcon.png";
            }
            ScrollView _MainScrollView = new ScrollView { VerticalOptions = LayoutOptions.FillAndExpand };

            listView = new ListView();
            _MainScrollView.Content = listView;

            // LangID 1 uses TripCustomCell; any other value uses TripCustomCellAr.
            if(App.LangID ==1)
            {
                listView.ItemTemplate = new DataTemplate(typeof(TripCustomCell));
            }
            else
            {
                listView.ItemTemplate = new DataTemplate(typeof(TripCustomCellAr));
            }

            ToolbarItem tb5 = new ToolbarItem();
            tb5.Text = "";
            tb5.Order = ToolbarItemOrder.Primary;
            tb5.AutomationId = "ListID2";
            // This overrides the earlier assignment, so the item shows Back.
            tb5.Text = "Back";
            tb5.Clicked += Tb5_Clicked;

            this.ToolbarItems.Add(tb5);



            // Lets each cell size its own height instead of using a fixed row height.
            listView.HasUnevenRows = true;
            listView.ItemsSource = _TripDetails;

            stacklayout.Children.Add(_MainScrollView);
        }





        private void Tb5_Clicked(object sender, EventArgs e)
        {
         
            Navigation.PopAsync();
        }
    }
}
