/*
 * Lists the cars of the chosen car type, nearest first, and opens a booking page for a tapped car.
 * Picking a type uses the picker index to look up its entry in ParameterValues, fetches that
 * type's cars through getList, and then either binds them to a ListView built in code or shows a
 * no-cars message. Each pick also rewrites shared App state: getList stores the raw response in
 * App.cars, and a non-empty result stores the type's price in App.FromPrice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenneRen.Model;
using Travel.Model;
using Travel.RestClient;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListCarsPage : ContentPage
    {
        private ListView listView;
        private List<paramterValue> ParameterValues;
        public ListCarsPage()
        {
            InitializeComponent();
            CartType.SelectedIndexChanged +=CartType_SelectedIndexChanged;
            SelectService.Text = new Travel.ModelView.Language(App.LangID).SelectService;
            ScrollView scrollView = new ScrollView();
            scrollView.VerticalOptions = LayoutOptions.FillAndExpand;
            listView = new ListView();
            scrollView.Content = listView;
            if (App.LangID == 1)
            {
                // The cell template follows LangID: 1 uses CustomCell, and any other value uses
                // CustomCellAR.
                listView.ItemTemplate = new DataTemplate(typeof(CustomCell));

            }
            else
            {
                listView.ItemTemplate = new DataTemplate(typeof(CustomCellAR));

            }
            listView.HasUnevenRows = true;
            listView.ItemSelected += OnItemSelected;

            stacklayout.Children.Add(scrollView);


        }

        private async void CartType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // ParameterValues must hold its entries in picker order with at least SelectedIndex+1
            // items, since the index is used directly; a SelectedIndex of -1 fails here.
            var index = ParameterValues[CartType.SelectedIndex];
            var values = await getList(Convert.ToInt32(index.value), index.KMprice);

            if (values.Count > 0)
            {
                App.FromPrice = index.FromPrice;
                Lable.IsVisible = false;
                listView.ItemsSource = values;

            }
            else {
                Load.IsVisible = true;
                Lable.IsVisible = true;
                Lable.Text = new Travel.ModelView.Language(App.LangID).NoCarBody;
                Lable.HorizontalTextAlignment = TextAlignment.Center;
                Lable.TextColor = Color.Red;
                Lable.FontSize = 18;
                // The empty list is still bound so that cars from an earlier type stop showing.
                listView.ItemsSource = values;

            
            }
        
        }

        /// <summary>
        /// Fetches the cars for type id and computes each car's distance from App.customPosition.
        /// It builds each car's display text, keeps only cars whose IsPassy is "0" and sorts them
        /// by ascending Distance. KMPrice is parsed for each car and later passed to the booking
        /// page.
        /// </summary>
        async Task <List<ListCar>> getList(int id,string KMPrice)
        {
            var client = new RestClient_API();
            Load.IsVisible = true;
            Loading.IsRunning = true;
            var data = await client.GetAllCarsAsync(id);
            Loading.IsRunning = false;
            Load.IsVisible = false;
            App.cars = data;
            var listdata = new List<ListCar>();
            var currentPosition = App.customPosition;
            App.pins.Clear();
            foreach (var result in data.d.CarsList)
            {
                // 'K' is passed as the unit selector; the text below labels the value KM, rounded
                // to two places, so 3.14159 shows as 3.14.
                var distance = new Travel.ModelView.Functions().distance(Convert.ToDouble(result.Latitude), Convert.ToDouble(result.Longitude), Convert.ToDouble(currentPosition.Latitude), Convert.ToDouble(currentPosition.Longitude), 'K');
                var model = new Model.ListCar {
                    
                    Distance = distance,
                    Address = result.CarName +"\n"+ new Travel.ModelView.Language(App.LangID).carLicense+ result.CarNo+ "\n" + new Travel.ModelView.Language(App.LangID).NameDriver+result.UserName+ "\n" + new Travel.ModelView.Language(App.LangID).Numberseats + result.CarSeat + "\n" + new Travel.ModelView.Language(App.LangID).Distanceyou + Math.Round(distance, 2)+" KM",
                    Id = result.UserID,
                    KMPrice = Convert.ToDouble(KMPrice),
                    IsPassy = result.isPassy
                };

               


                listdata.Add(model);



            }
            listdata = listdata.FindAll(x => x.IsPassy.Equals("0"));
            // Example: distances 5.2, 1.8 and 3.0 come out as 1.8, 3.0, 5.2.
            listdata = listdata.OrderBy(x => x.Distance).ToList();
       
            return listdata;
        }
        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {

                var orderdetails = e.SelectedItem as ListCar;
                if (orderdetails != null)
                {
                    // The car's UserID, its unrounded distance and the type's KM price go to the
                    // booking page.
                    var bookingpage = new Services.BookingPage(App.UserId,orderdetails.Id,orderdetails.Distance,orderdetails.KMPrice);
                    await Navigation.PushAsync(bookingpage);
                }
            }
            catch (Exception e1)
            { }
        }

    }
}
