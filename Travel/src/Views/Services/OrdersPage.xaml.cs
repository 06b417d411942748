/*
 * Loads the current user's orders from the data manager and shows them in a list built in code,
 * one row per order, using a cell type chosen by language. Each order's fields are packed into
 * '#'-separated strings (trip data, position, driver name and phone). The selection handler later
 * splits these strings by index, so the packing order here and the indexes there must stay in
 * step. Selecting a row copies the order into static App state and, unless its status is -1, 5 or
 * 6, opens a route page for it. A failure in either step ends in a retry alert.
 */
using System;
using System.Collections.Generic;
using Travel.Model;
using Travel.ModelView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrdersPage : ContentPage
	{
        /// <summary>
        /// Assigned only inside GetOrders once loading gets that far; the selection handler uses
        /// it, and it can only fire after the list exists.
        /// </summary>
        ListView listView;
		public OrdersPage ()
		{
			InitializeComponent ();
            // GetOrders is async void, so the constructor returns before the orders arrive and the
            // list is added to the page later; its exceptions are caught inside it.
            GetOrders();
            
        }

        /// <summary>
        /// Builds one list entry per order. Any failure leaves the page empty and tells the user.
        /// </summary>
        private async void GetOrders()
        {

            try
            {

                // If the call returns null, reading Count throws and the catch shows the retry
                // alert.
                List<GetOrderOUTData> OutData = await App._DBmanger.DriverRequestAsync(App.UserId);
                List<OrderOutput> ordersoutput = new List<OrderOutput>();
                // With no orders the empty-state label is shown, and an empty list is still added
                // below it.
                if (OutData.Count > 0)
                {
                    foreach (var d in OutData)
                    {
                        var trips = new List<TripDetails>();

                        trips.Add(new TripDetails { TextResponse = new Language(App.LangID).TripDate + " : " + d.Date });

                        string data;
                        string information = "";

                        // The trip data string always ends up with five fields. For example,
                        // driver "A", from "X", to "Y", distance "3.456" and price "10.5" give
                        // "A#X#Y#3.46#10.5"; an open trip gives "A#X#Opening Trip#- Km #- SDG".
                        data = d.DriverName + "#" + d.determinPlace_nameFrom + "#";
                        information = new Language(App.LangID).NameDriver + " : " + d.DriverName + "\n" + new Language(App.LangID).TripDate +" : " + d.Date + "\n"
                            + new Language(App.LangID).status + " : " + new Functions().getStatusString (int.Parse(d.Status));
                        trips.Add(new TripDetails { TextResponse = new Language(App.LangID).NameDriver + " : " + d.DriverName });
                        trips.Add(new TripDetails { TextResponse = new Language(App.LangID).PhoneNumberDriver + " : " + d.DriverPhone });
                        trips.Add(new TripDetails { TextResponse = new Language(App.LangID).status + " : " + new Functions().getStatusString(int.Parse(d.Status)) });
                        information += "\n" + new Language(App.LangID).From + d.determinPlace_nameFrom + "\n";
                        trips.Add(new TripDetails { TextResponse = new Language(App.LangID).From + d.determinPlace_nameFrom});
                        // Only "1" counts as a fixed destination. An empty distance is treated as
                        // 0, but TotalMony must parse as a number, or the whole load fails.
                        if (d.isdeterminPlace.Equals("1")) {
                            information += new Language(App.LangID).To + d.determinPlace_name
                        + "\n" + new Language(App.LangID).Price + Math.Round(Convert.ToDouble(d.TotalMony), 2) + "SDG";
                            double Distance = string.IsNullOrEmpty(d.distance) ? 0 : double.Parse(d.distance);
                            trips.Add(new TripDetails() { TextResponse = new Language(App.LangID).TotalDistance + Math.Round(Distance, 2) });
                            // This row shows the price text exactly as received, while information
                            // and data show it rounded to two decimals.
                            trips.Add(new TripDetails { TextResponse = new Language(App.LangID).Price + d.TotalMony + "SDG" });
                            trips.Add(new TripDetails { TextResponse = new Language(App.LangID).To + d.determinPlace_name });
                            data += d.determinPlace_name + "#" + Math.Round(Distance, 2) + "#" + Math.Round(double.Parse(d.TotalMony), 2);
                        }
                        else
                        {
                            data += (App.LangID == 1 ? "Opening Trip" : "رحلة مفتوحة") + "#- Km #- SDG" ;
                        }

                        ordersoutput.Add(new OrderOutput()
                        {
                            TextResponse = information,
                            TripData = data,
                            ImageCar = "CustomerImage.png",
                            Potition = d.determinPlace_latFrom + "#" + d.determinPlace_longFrom + "#" + d.Status + "#" + d.Latitude + "#" + d.Longitude,
                            ID = d.OrderID,
                            isdeteminePlace = d.isdeterminPlace,
                            PlaceName = d.determinPlace_name,
                            lat = d.determinPlace_lat,
                            longg = d.determinPlace_long,
                            UserImage = d.UserImage,
                            tripDetails = trips,
                            DriverName = d.DriverName + "#" + d.DriverPhone,
                            ObjectID = d.ObjectID
                        });
                    }



                }
                else
                {
                    NoData.IsVisible = true;
                    NoData.Text = new Language(App.LangID).noDataInBooknig;
                }


                ScrollView scrollview = new ScrollView();
                scrollview.VerticalOptions = LayoutOptions.FillAndExpand;
                listView = new ListView();
                scrollview.Content = listView;


                if (App.LangID == 1)
                {
                    // Language ID 1 uses one cell type and every other ID uses the other, matching
                    // the mirrored layout used in the menu.
                    listView.ItemTemplate = new DataTemplate(typeof(OrderOutputCustomCell));
                }
                else
                {
                    listView.ItemTemplate = new DataTemplate(typeof(OrderOutputCustomCellAr));
                }
                listView.ItemsSource = ordersoutput;
                listView.HasUnevenRows = true;
                listView.ItemSelected += OnItemSelected;
                stacklayout.Children.Add(scrollview);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Note !", new Language(App.LangID).TryAgain, "OK");
            }
           
        }




        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var order = e.SelectedItem as OrderOutput;
                // Cleared at once, so the same order can be tapped again.
                if (order != null)
                    listView.SelectedItem = null;

                if (order != null)
                {
                    CustomPosition customposition = new CustomPosition();
                    // Indexes 0 and 1 are the pickup point, 2 the status, and 3 and 4 the driver's
                    // first position, as packed in GetOrders.
                    string[] splitting = order.Potition.Split('#');
                    customposition.Latitude = splitting[0];//Pickup lat 
                    customposition.Longitude = splitting[1];//Pickup Long
                    // The route page and later pages get the order through these static App
                    // fields; they are set even when the status below refuses to open the order.
                    App.DerterminePlaceName = order.PlaceName;
                    App.ToPlaceDeterimne.Latitude = order.lat;
                    App.ToPlaceDeterimne.Longitude = order.longg;
                    App.OrderUserImage = order.UserImage;
                    App.isDerterminePlace = order.isdeteminePlace;
                    App.DriverName = order.DriverName;
                    App.RequestObjectID = order.ObjectID;
                    App.PhoneNo = order.DriverName.Split('#')[1];
                    App.DriverFristPostion.Latitude = splitting[3];////Driver Postion lat
                    App.DriverFristPostion.Longitude = splitting[4];//Driver Postion Long
                    // A status that does not parse throws, and the tap only shows the error.
                    App.OrderStatus = int.Parse(splitting[2]);

                
                    // Statuses -1, 5 and 6 block opening; the alert text calls them cancelled or
                    // ended.
                    if (App.OrderStatus == -1 || App.OrderStatus == 5 || App.OrderStatus == 6)
                    {
                        await DisplayAlert("Note !", "Not Open Becouse Canceled Or Ended", "OK");
                    }
                    else
                    {
                        // The order ID must be numeric for Convert.ToInt32; otherwise the
                        // error is shown and no page opens.
                        RouteCoordinates rote = new RouteCoordinates(customposition, order.TripData, Convert.ToInt32(order.ID), "", order.tripDetails);
                        // PushAsync needs this page to be hosted in a navigation page.
                        await Navigation.PushAsync(rote);
                    }



                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Note !", new Language(App.LangID).TryAgain, "OK");
            }

        }

    }



}
