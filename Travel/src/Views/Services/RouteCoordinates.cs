/*
 * A map page for one order that lets the current user follow the route, see the trip details and
 * move the order through its statuses. The constructor builds the whole layout through
 * CreateRouteCoordinate, starts GetRoute to draw the road polyline, and starts two repeating jobs:
 * an order-status poll every 5 seconds and a pin redraw every 20 seconds. Most state is shared
 * through static App members (OrderStatus, customPosition, ToPlaceDeterimne, GeoPositionList, the
 * Secand/Munite/Hour counters), so this page reads and writes values other pages also use. When
 * UserType is "2" the page shows Accept and Reject buttons and an elapsed-time clock in the
 * toolbar; other users get only the Reject button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using Plugin.Messaging;
using Travel.Config;
using Travel.Model;
using Travel.ModelView;
using Travel.RestClient;
using Travel.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Travel.Views.Services
{
    /// <summary>
    /// One page instance serves one order; orderId and the '#'-joined trip text passed to the
    /// constructor are fixed for its lifetime, while the order status lives in App.OrderStatus and
    /// changes as the buttons are used or the poll reports a new value.
    /// </summary>
    public class RouteCoordinates : ContentPage
    {
        /// <summary>
        /// The map shown inside MapSt. GetOrderStatus and BtnA_Clicked replace it with a new
        /// instance at trip start, so any code holding the old reference stops affecting what is on
        /// screen.
        /// </summary>
        CustomMapLine customMap;

        RestClient_API client = new RestClient_API();
        /// <summary>
        /// btnA advances the order one status; btnR rejects or cancels it. Both are created in
        /// CreateRouteCoordinate, so they are null until that method has run.
        /// </summary>
        Button btnA, btnR;
        int orderId;
        /// <summary>
        /// The call toolbar button also serves as the trip clock: TimerStart writes the elapsed
        /// "HH:MM:SS" text into its Text on every tick.
        /// </summary>
        ToolbarItem tb4;
        /// <summary>
        /// Polling flag for CallOrderStatusLocation; once false, the poll timer stops at its next
        /// tick.
        /// </summary>
        private bool GetOrderStatusID = true;
        /// <summary>
        /// Shared return value of every timer started by TimerStart; setting it to false stops all
        /// of them at their next tick, and setting it to true keeps them repeating.
        /// </summary>
        private bool TimerReturn = false;
        /// <summary>
        /// Keeps GetOrderStatus from running its start-of-trip block more than once; it starts true
        /// when the page opens on an order that is already at status 4.
        /// </summary>
        private bool tripStarted = false;
        Label LoadingLabel;
        WebView _webView;
        Label label;
        List<TripDetails> _tripDetails;
        /// <summary>
        /// Fields of the trip text split on '#': driver name, from place, to place, distance and
        /// price, in that order. TripInfoDetails reads indexes 0 to 4, so the text needs at least
        /// five fields.
        /// </summary>
        string[] ArrayData;
        /// <summary>
        /// Position of the other end of the trip. Before the trip (status below 4) it is pinned as
        /// "Customer " or "Driver "; from status 4 on it is pinned as the trip start point.
        /// </summary>
        CustomPosition To = new CustomPosition();
        Label lblTo;
        Label ToPlaceName;
        Label lblDistance;
        Label TripDistance;
        Label lblAmount;
        Label Amount;
        /// <summary>
        /// Holder for the map inside the page layout; code that swaps the map clears this stack and
        /// adds the new map to it.
        /// </summary>
        StackLayout MapSt = new StackLayout();
        /// <summary>
        /// Whole unsplit trip text, used as the first part of the status label.
        /// </summary>
        string Name = "";
        string urlToPlace = "";
        /// <summary>
        /// Txt must be '#'-separated, for example "name#from#to#12 km#30" gives ArrayData of five
        /// entries shown in the five detail rows.
        /// </summary>
        public RouteCoordinates(CustomPosition P, string Txt,int orderId,string url, List<TripDetails> _trip)
        {
            // A user of type "2" is marked not active while an order page is open; BtnA_Clicked at
            // status 5 and BtnR_Clicked set App.Active back to true.
            if (App.UserType.Equals("2"))
            {
                App.Active = false;
            }
            ArrayData = Txt.Split(new char[] { '#' });
            To = P;
            Name = Txt;
            if (App.LangID == 2)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            _tripDetails = _trip;
            urlToPlace = url;
            this.orderId = orderId;



            MapSt.VerticalOptions = LayoutOptions.FillAndExpand;
            // Opening the page on a trip already in progress marks it started, so the first poll
            // does not rebuild the map or hide the price again.
            tripStarted = App.OrderStatus == 4;
          
            customMap = new CustomMapLine
            {

                MapType = MapType.Street,
                IsShowingUser = true,
                HeightRequest = 100,
                WidthRequest = 960,

                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The map must be in MapSt before CreateRouteCoordinate, which adds pins to customMap
            // and puts MapSt into the page content.
            MapSt.Children.Add(customMap);

            // Builds the pins and the full page content; it also starts the request clock for type
            // "2" users with a new request. Its first tick comes one second later, after tb4 below
            // exists.
            CreateRouteCoordinate();
            // Runs asynchronously; the route line and its pins are added after the polyline
            // request finishes, while the constructor goes on.
            GetRoute();
            // Starts polling the order every 5 seconds; the first poll runs 5 seconds after the
            // page is built.
            CallOrderStatusLocation(5);


            // Calls App.PhoneNo when tapped; TimerStart also uses its text as the elapsed-time
            // display.
            tb4 = new ToolbarItem();
            tb4.Text = "";
            tb4.Order = ToolbarItemOrder.Primary;
            tb4.IconImageSource = "btncallus.png";

            tb4.Clicked += Tb4_Clicked;
            tb4.AutomationId = "Call";
            ToolbarItems.Add(tb4);


            ToolbarItem tb5 = new ToolbarItem();
            tb5.Text = "";
            tb5.Order = ToolbarItemOrder.Primary;
            tb5.AutomationId = "ListID2";
            tb5.Text = "Trip details";
            tb5.Clicked += Tb5_Clicked; ;

            ToolbarItems.Add(tb5);

         

         // Redraws the pins every 20 seconds while the page is shown; it stops once the page is
         // left and starts again when the page is shown.
         redraw = new PageTimer(this);
         // redraw must be assigned before this call, because CallUpdateLocation starts it right
         // away.
         CallUpdateLocation(20);

        }

        /// <summary>
        /// Timer that drives UpdateLocation; assigned once in the constructor.
        /// </summary>
        readonly PageTimer redraw;

        /// <summary>
        /// Opens the phone dialer for App.PhoneNo when the device can place calls; any exception
        /// from the messaging plugin is ignored, so the tap then does nothing.
        /// </summary>
        private void Tb4_Clicked(object sender, EventArgs e)
        {
            try
            {
                var phoneDialer = CrossMessaging.Current.PhoneDialer;
                if (phoneDialer.CanMakePhoneCall)
                {
                    phoneDialer.MakePhoneCall(App.PhoneNo, null);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Builds a 5-row, 2-column table of trip details: a fixed 100-unit title column and a
        /// value column that takes the remaining width. Values come from ArrayData[0] to
        /// ArrayData[4], so a trip text with fewer than five '#' fields throws here.
        /// </summary>
        Grid TripInfoDetails()
        {
            var grid = new Grid
            {

                RowSpacing = 2.0,
                ColumnSpacing = 20
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });


            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });



            //row 0
            var lblDriver = new Label { Style = (Style)Application.Current.Resources["TitleLabelStyle"], Text = new Language(App.LangID).NameDriver };
            // Row values are taken by position, so changing the order of fields in the trip text
            // changes which row shows what.
            var DriverName = new Label { Style = (Style)Application.Current.Resources["SubTitleLabelStyle"], Text = ArrayData[0] };
            grid.Children.Add(lblDriver, 0, 0);
            grid.Children.Add(DriverName, 1, 0);

            //row 1
            var lblFrom = new Label { Style = (Style)Application.Current.Resources["TitleLabelStyle"], Text = new Language(App.LangID).From };
            var FromPlaceName = new Label { Style = (Style)Application.Current.Resources["SubTitleLabelStyle"], Text = ArrayData[1] };

            grid.Children.Add(lblFrom, 0, 1);
            grid.Children.Add(FromPlaceName, 1, 1);

            //row 2
            lblTo = new Label { Style = (Style)Application.Current.Resources["TitleLabelStyle"], Text = new Language(App.LangID).To };
            ToPlaceName = new Label { Style = (Style)Application.Current.Resources["SubTitleLabelStyle"], Text = ArrayData[2] };

            grid.Children.Add(lblTo, 0, 2);
            grid.Children.Add(ToPlaceName, 1, 2);

            //row 3
            lblDistance = new Label { Style = (Style)Application.Current.Resources["TitleLabelStyle"], Text = new Language(App.LangID).TotalDistance };
             TripDistance = new Label { Style = (Style)Application.Current.Resources["SubTitleLabelStyle"], Text = ArrayData[3] };

            grid.Children.Add(lblDistance, 0, 3);
            grid.Children.Add(TripDistance, 1, 3);

            //row 4
            lblAmount = new Label { Style = (Style)Application.Current.Resources["TitleLabelStyle"], Text = new Language(App.LangID).Price };
            // The price title and value are kept in fields because GetOrderStatus hides both once
            // the trip starts.
            Amount = new Label { Style = (Style)Application.Current.Resources["SubTitleLabelStyle"], Text = ArrayData[4] };

            grid.Children.Add(lblAmount, 0, 4);
            grid.Children.Add(Amount, 1, 4);



            return grid;
        }

        /// <summary>
        /// Opens the trip details list passed to the constructor on top of this page; the call is
        /// not awaited.
        /// </summary>
        private void Tb5_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new TripDetailsPage(_tripDetails));

        }


        /// <summary>
        /// Hides the loading text once the web view finishes a navigation.
        /// </summary>
        private void _webView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            LoadingLabel.IsVisible = false;

        }

        /// <summary>
        /// Shows a loading text while the web view navigates, in English when LangID is 1 and in
        /// Arabic otherwise.
        /// </summary>
        private void _webView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            LoadingLabel.IsVisible = true;
            if (App.LangID == 1)
            {
                LoadingLabel.Text = "Loading...";

            }
            else
            {
                LoadingLabel.Text = "جاري التحميل ...";

            }

        }









        /// <summary>
        /// Starts a repeating timer that fires every ExpectedTicks seconds and counts one App
        /// second per tick, so the clock only matches real time when ExpectedTicks is 1, which is
        /// the value every caller sets first. Each call starts another timer; all of them share
        /// TimerReturn and the App counters, so two running timers would advance the clock twice
        /// per second.
        /// </summary>
        public void TimerStart(int ExpectedTicks)
        {


            Device.StartTimer(TimeSpan.FromSeconds(ExpectedTicks), () => {

                // Counters are static App members, so the elapsed time survives leaving this page
                // and any other page can reset it.
                App.Secand++;
                // For a new, unanswered request the clock doubles as a one-minute limit. Starting
                // from zero, tick 60 rolls Secand to 0 and Munite to 1 below, and tick 61 meets
                // this check, resets everything, stops the timer and replaces the app's main page.
                if (App.NewRegust)
                {
                    // After the reset the rest of this tick still runs on the zeroed counters
                    // before TimerReturn, now false, stops the timer.
                    if (App.Munite == 1)
                    {
                        App.NewRegust = false;
                        TimerReturn = false;

                        App.TimerCondiction = 100;
                        App.Secand = 0;
                        App.Munite = 0;
                        App.Hour = 0;
                        tb4.Text = "";

                        var paymentSummaryPage = new MainPageCS();
                        Application.Current.MainPage = paymentSummaryPage;
                    }

                }
                // Roll-over order matters: seconds are checked after the increment, so Secand
                // shows 0 to 59 and never 60.
                if (App.Secand == 60)
                {
                    App.Secand = 0;

                    App.Munite++;
                }
                if (App.Munite == 60)
                {
                    App.Munite = 0;
                    App.Hour++;

                }
                // Each part is zero-padded to two digits. Example: Hour 1, Munite 5, Secand 9
                // gives "01:05:09". Hours are not wrapped, so 100 hours or more shows three
                // digits.
                string HOUR = "";
                if (App.Hour < 10)
                {
                    HOUR = "0" + App.Hour;

                }
                else
                {
                    HOUR = "" + App.Hour;

                }
                string MINT = "";
                if (App.Munite < 10)
                {
                    MINT = "0" + App.Munite;

                }
                else
                {
                    MINT = "" + App.Munite;

                }
                string Sec = "";
                if (App.Secand < 10)
                {
                    Sec = "0" + App.Secand;

                }
                else
                {
                    Sec = "" + App.Secand;

                }
                // The same text goes to the toolbar and to App.TimeTrip, so other pages can read
                // the last shown time.
                string TimeTxt = (HOUR + ":" + MINT + ":" + Sec);
                tb4.Text = TimeTxt;
                App.TimeTrip = TimeTxt;



                // Device.StartTimer repeats the callback while it returns true.
                return TimerReturn; // True = Repeat again, False = Stop the timer

            });
        }


        /// <summary>
        /// Starts a one-second timer whose callback only returns true, so it repeats for the life
        /// of the app without doing anything; the method returns true, or false if starting the
        /// timer throws.
        /// </summary>
        bool TimerBody()
        {
            try
            {
                Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                {

                    return true;

                });
                return true;
            }
            catch (Exception)
            {
                return false;

            }


        }
        /// <summary>
        /// Returning true tells Xamarin.Forms the back press is handled, so the page is never
        /// popped by the back button. When App.FromRequst is set, the main page is replaced
        /// instead; otherwise the press has no effect.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (App.FromRequst)
                    Device.BeginInvokeOnMainThread(() => {

                        var paymentSummaryPage = new MainPageCS();
                        Application.Current.MainPage = paymentSummaryPage;
                    });

                // Reached on both branches, so back navigation is consumed even when
                // App.FromRequst is false.
                return true;
            }
            catch (Exception)
            {
                // An exception falls back to the default back behaviour.
                return false;
            }
        }

        /// <summary>
        /// Draws the road line and its pins once, when the page opens. The line is read from
        /// App.GeoPositionList after GeneratePolylineCoordinates completes, so it depends on that
        /// call filling the shared list. These pins are added on top of the ones
        /// CreateRouteCoordinate placed, until the first UpdateLocation clears and redraws them.
        /// </summary>
        private async void GetRoute()
        {
            CustomPosition positio = null;
            // Status below 4 means the trip has not started: the line runs between the current
            // position and To.
            if (App.OrderStatus < 4)
            {


                positio = App.customPosition;
                // Coordinates are sent as "latitude,longitude" strings built from the position
                // fields.
                var RespPath = await new Functions().GeneratePolylineCoordinates(To.Latitude + "," + To.Longitude, positio.Latitude + "," + positio.Longitude);
                customMap.RouteCoordinates = App.GeoPositionList;
                // Type "2" users see the other end labelled as the customer; other users see it
                // labelled as the driver.
                if (App.UserType.Equals("2"))
                {
                    customMap.Pins.Add(new Pin
                    {
                        Label = App.UserName,
                        Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                    });

                    customMap.Pins.Add(new Pin
                    {
                        Label = "Customer ",
                        Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                    });


                    // Centers a 1-mile radius on the current position rather than on the route.
                    customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                            new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                }
                else
                {

                    customMap.Pins.Add(new Pin
                    {
                        Label = App.UserName,
                        Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                    });

                    customMap.Pins.Add(new Pin
                    {
                        Label = "Driver ",
                        Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                    });


                    customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                            new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                }
                // MapSt is cleared and the same map is added back, so MapSt holds only customMap
                // afterwards.
                MapSt.Children.Clear();
                MapSt.Children.Add(customMap);


            }
            else
            {
                // From status 4 on, a route is drawn only when a destination was chosen
                // (App.isDerterminePlace is "1"); otherwise the map keeps no route and no new
                // pins.
                if (App.isDerterminePlace.Equals("1"))
                {

                    positio = App.customPosition;
                    // During the trip the line runs from the chosen destination to To, the trip
                    // start point, not from the current position.
                    var RespPath = await new Functions().GeneratePolylineCoordinates(App.ToPlaceDeterimne.Latitude + "," + App.ToPlaceDeterimne.Longitude, To.Latitude + "," + To.Longitude);

                    List<Position> ListPosition = App.GeoPositionList;
                    customMap.RouteCoordinates = ListPosition;
                    if (App.UserType.Equals("2"))
                    {
                        string Path = "Start Point";
                        if (App.LangID == 2)
                        {
                            Path = "نقطة البداية";
                        }

                        customMap.Pins.Add(new Pin
                        {
                            Label = App.UserName,
                            Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                        });

                        customMap.Pins.Add(new Pin
                        {
                            Label = Path,
                            Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                        });

                        customMap.Pins.Add(new Pin
                        {
                            Label = App.DerterminePlaceName,
                            Position = new Position(Convert.ToDouble(App.ToPlaceDeterimne.Latitude), Convert.ToDouble(App.ToPlaceDeterimne.Longitude))
                        });

                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                    }
                    else
                    {

                        customMap.Pins.Add(new Pin
                        {
                            Label = App.UserName,
                            Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                        });

                        customMap.Pins.Add(new Pin
                        {
                            Label = App.DerterminePlaceName,
                            Position = new Position(Convert.ToDouble(App.ToPlaceDeterimne.Latitude), Convert.ToDouble(App.ToPlaceDeterimne.Longitude))
                        });


                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                    }
                }


                MapSt.Children.Clear();
                MapSt.Children.Add(customMap);


            }




        }

        /// <summary>
        /// Builds the whole page content: starts the request clock if needed, places the first
        /// pins, centers the map and lays out the map, detail table and buttons. Any exception,
        /// such as a trip text with fewer than five fields, is swallowed, and the page then keeps
        /// no content because Content is assigned only at the end.
        /// </summary>
        private void CreateRouteCoordinate()
        {
            try
            {



                // A new request seen by a type "2" user starts the one-second clock, which also
                // enforces the one-minute limit in TimerStart.
                if (App.NewRegust)
                {
                    if (App.UserType.Equals("2"))
                    {
                        App.TimerCondiction = 1;

                        TimerReturn = true;

                        TimerStart(App.TimerCondiction);
                    }


                }

                // The pin choices below are the same as in GetRoute but without the route line, so
                // the map shows positions at once while the route is still loading.
                if (App.OrderStatus < 4)
                {


                    //my location

                    CustomPosition positio = App.customPosition;

                    if (App.UserType.Equals("2"))
                    {
                        customMap.Pins.Add(new Pin
                        {
                            Label = App.UserName,
                            Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                        });

                        customMap.Pins.Add(new Pin
                        {
                            Label = "Customer ",
                            Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                        });


                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                    }
                    else
                    {

                        customMap.Pins.Add(new Pin
                        {
                            Label = App.UserName,
                            Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                        });

                        customMap.Pins.Add(new Pin
                        {
                            Label = "Driver ",
                            Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                        });


                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                    }


                }
                else
                {

                    // When no destination was chosen after the trip started, only the map position
                    // is set and no pins are placed.
                    if (App.isDerterminePlace.Equals("1"))
                    {
                        //my location

                        CustomPosition positio = App.customPosition;
                        if (App.UserType.Equals("2"))
                        {
                            string Path = "Start Point";
                            if (App.LangID == 2)
                            {
                                Path = "نقطة البداية";
                            }
                            customMap.Pins.Add(new Pin
                            {
                                Label = App.UserName,
                                Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                            });

                            customMap.Pins.Add(new Pin
                            {
                                Label = Path,
                                Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                            });

                            customMap.Pins.Add(new Pin
                            {
                                Label = App.DerterminePlaceName,
                                Position = new Position(Convert.ToDouble(App.ToPlaceDeterimne.Latitude), Convert.ToDouble(App.ToPlaceDeterimne.Longitude))
                            });

                            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                    new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                        }
                        else
                        {

                            customMap.Pins.Add(new Pin
                            {
                                Label = App.UserName,
                                Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                            });

                            customMap.Pins.Add(new Pin
                            {
                                Label = App.DerterminePlaceName,
                                Position = new Position(Convert.ToDouble(App.ToPlaceDeterimne.Latitude), Convert.ToDouble(App.ToPlaceDeterimne.Longitude))
                            });


                            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                    new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                        }

                    }
                    else
                    {
                        // Centers on the current position with a 1-mile radius.
                        CustomPosition positio = App.customPosition;

                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(1)));
                    }

                }

                var mainView = new StackLayout
                {
                    Spacing = 0,





                };
                var ViewSt = new StackLayout
                {
                    Spacing = 0,





                };
                var HorzLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };
                label = new Label();
                var btnAccept = "Accept request";
                var btnConcel = "Reject Request";
                if (App.LangID == 2)
                {
                    btnAccept = "قبول الطلب";

                    btnConcel = "رفض الطلب";
                }



                // Each button takes half the screen width so the two fit side by side in one row.
                btnA = new Button
                {
                    Text = btnAccept,
                    BackgroundColor = Color.Green,
                    WidthRequest = App.ScreenWidth / 2
                };
                btnR = new Button
                {
                    Text = btnConcel,
                    BackgroundColor = Color.Red,
                    WidthRequest = App.ScreenWidth / 2
                };

                btnA.Clicked += this.BtnA_Clicked;
                btnR.Clicked += this.BtnR_Clicked;
           



                // Status line shows the full trip text, then the localized word for status and the
                // status name from getStatusString.
                label.Text = Name + "\n" + new Language(App.LangID).status + " : " + new Functions().getStatusString(App.OrderStatus);

                label.Margin = new Thickness(20.0, 0.0, 20.0, 0.0);

                if (App.LangID == 1)
                {
                    label.HorizontalTextAlignment = TextAlignment.Start;
                }
                else
                {
                    label.HorizontalTextAlignment = TextAlignment.End;
                }
                mainView.Children.Add(MapSt);
                ViewSt.Children.Add(TripInfoDetails());
              



                // Only type "2" users get the accept button, and ChangeStatus sets both button
                // texts for the current status; other users get the reject button alone.
                if (App.UserType.Equals("2"))
                {
                    HorzLayout.Children.Add(btnA);
                    HorzLayout.Children.Add(btnR);
                    ViewSt.Children.Add(HorzLayout);
                    ChangeStatus(App.OrderStatus);
                }
                else
                {
                    HorzLayout.Children.Add(btnR);
                    ViewSt.Children.Add(HorzLayout);
                }





                // Reject stays hidden once the trip has started (status 4); every other status
                // shows it.
                btnR.IsVisible = App.OrderStatus != 4;


                ViewSt.Margin = new Thickness(5.0, 0.0, 5.0, 10.0);
                mainView.Children.Add(ViewSt);
                // Content is assigned last, so a failure in any earlier step leaves the page
                // empty.
                this.Content = mainView;
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// Each tick of the page timer redraws all pins through UpdateLocation, every ExpectedTicks
        /// seconds.
        /// </summary>
        public void CallUpdateLocation(int ExpectedTicks)
        {
            redraw.Start(ExpectedTicks, () => {
                UpdateLocation();
            });


        }
        /// <summary>
        /// The timer stops itself by returning GetOrderStatusID. That flag is cleared on status 5
        /// and on status 6.
        /// </summary>
        public void CallOrderStatusLocation(int ExpectedTicks)
        {
            // GetOrderStatus is async void, so each tick starts it and returns at once without
            // waiting; a slow request can still be running when the next tick fires.
            Device.StartTimer(TimeSpan.FromSeconds(ExpectedTicks), () => {


                // When a running GetOrderStatus clears the flag, the tick that started it has
                // already returned true, so the next tick skips the poll and returns false, ending
                // the timer.
                if (GetOrderStatusID)
                {
                    GetOrderStatus();
                }
              
                return GetOrderStatusID; // True = Repeat again, False = Stop the timer
            });


        }


        /// <summary>
        /// Fetches the requests for App.UserId and acts on the one whose ObjectID matches
        /// App.RequestObjectID. Status 4 starts the trip view once, 5 opens the customer bill, 6
        /// reports a cancellation and leaves the page; other statuses and a missing record change
        /// nothing. All exceptions, including a status that is not a number, are ignored until the
        /// next poll.
        /// </summary>
        private async void GetOrderStatus()
        {
            try
            {
var result = await App._DBmanger.DriverRequestAsync(App.UserId);

var orderData = result.FirstOrDefault(s => s.ObjectID == App.RequestObjectID);
                if (orderData != null)
                {
                    // int.Parse throws on a non-numeric status; the catch below ignores it.
                    int Status = int.Parse(orderData.Status);
                    // tripStarted limits this block to the first poll that sees status 4; later
                    // polls at status 4 fall through and do nothing.
                    if (Status == 4 && !tripStarted)
                    {
                        tripStarted = true;
                        btnR.IsVisible = false;
                        // The clock flags are set but no timer is started here; they keep a timer
                        // already started by TimerStart running.
                        App.TimerCondiction = 1;
                        lblAmount.IsVisible = false;
                        Amount.IsVisible = false;
                       TimerReturn = true;
                        if (App.isDerterminePlace.Equals("1"))
                        {
                            MapSt.Children.Clear();

                            CustomPosition positio = App.customPosition;
                            var RespPath = await new Functions().GeneratePolylineCoordinates(App.ToPlaceDeterimne.Latitude + "," + App.ToPlaceDeterimne.Longitude, To.Latitude + "," + To.Longitude);

                            // A new map is created rather than reusing customMap, and the field is
                            // reassigned so later UpdateLocation calls draw on the map now on
                            // screen.
                            customMap = new CustomMapLine
                            {

                                MapType = MapType.Street,
                                IsShowingUser = true,
                                HeightRequest = 100,
                                WidthRequest = 960,

                                VerticalOptions = LayoutOptions.FillAndExpand
                            };

                            List<Position> ListPosition = App.GeoPositionList;
                          customMap.RouteCoordinates = ListPosition;
                            string Path = "Start Point";
                            if (App.LangID == 2)
                            {
                                Path = "نقطة البداية";
                            }
                           customMap.Pins.Add(new Pin
                            {
                                Label = App.UserName,
                                Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                            });

                            customMap.Pins.Add(new Pin
                            {
                                Label = Path,
                                Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                            });

                            customMap.Pins.Add(new Pin
                            {
                                Label = App.DerterminePlaceName,
                                Position = new Position(Convert.ToDouble(App.ToPlaceDeterimne.Latitude), Convert.ToDouble(App.ToPlaceDeterimne.Longitude))
                            });
                            

                            // The trip view uses a 2-mile radius, wider than the 1 mile used
                            // before the trip.
                            customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                    new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(2)));
                            MapSt.Children.Add(customMap);
                        }

                    }
                    else if (Status == 5)
                    {
                        // Stops polling before leaving the page, so no later poll acts on the
                        // finished order.
                        GetOrderStatusID = false;
                        var responceStatus = orderData;

                        App.FromRequst = true;
                        App.HasBooking = false;
                        // Bill data is passed as one '#'-joined string: driver name, user image,
                        // customer car, driver id, distance and total, in that order.
                        string driverdata = responceStatus.DriverName + "#" + responceStatus.UserImage + "#" + responceStatus.CustomerCar + "#" + responceStatus.DriverID + "#" + responceStatus.distance + "#" + responceStatus.TotalMony;

                        Settings.HasBooking = "0";
                        CustomerBillerPage cusPage = new CustomerBillerPage(driverdata);
                        var paymentSummaryPage = new NavigationPage(cusPage);
                        Application.Current.MainPage = paymentSummaryPage;
                    }
                    else if (Status == 6)
                    {
                        // The flag is cleared only after the alert is dismissed, so polls that run
                        // while it is open can reach this branch again.
                        await Application.Current.MainPage.DisplayAlert(new Language(App.LangID).Confirmation,
                            new Language(App.LangID).yourRqgustCancelFromDriver,
                            new Language(App.LangID).OK);
                        if (App.FromRequst)
                        {
                            GetOrderStatusID = false;
                            Device.BeginInvokeOnMainThread(() => {

                                var paymentSummaryPage = new MainPageCS();
                                Application.Current.MainPage = paymentSummaryPage;
                            });
                        }
                        else
                        {
                            GetOrderStatusID = false;
                            await Navigation.PopAsync();
                        }
                    }
                }
            }
            catch (Exception)
            {

              
            }
        }


        /// <summary>
        /// Clears every pin and places them again from current App values; it does not redraw the
        /// route line. At status 4 it shows the user, the start point and the chosen destination;
        /// at any other status it shows the driver, the car and the driver's first position.
        /// </summary>
        private void UpdateLocation()
        {
            try
            {


                CustomPosition positio = App.customPosition;



                // Pins are cleared first, so an exception further down leaves the map with only
                // the pins added before it.
                customMap.Pins.Clear();

                string Path = "Start Point";
                if (App.LangID == 2)
                {
                    Path = "نقطة البداية";
                }
                // Reads App.OrderStatus, not the status last seen by GetOrderStatus.
                if (App.OrderStatus == 4)
                {
                    customMap.Pins.Add(new Pin
                    {
                        Label = App.UserName,
                        Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                    });

                    customMap.Pins.Add(new Pin
                    {
                        Label = Path,
                        Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                    });

                    customMap.Pins.Add(new Pin
                    {
                        Label = App.DerterminePlaceName,
                        Position = new Position(Convert.ToDouble(App.ToPlaceDeterimne.Latitude), Convert.ToDouble(App.ToPlaceDeterimne.Longitude))
                    });
                }
                else
                {
                    //driver data 
                    var driverdata = App.DriverName.Split(new char[] { '#' });
                    // The second '#' field of App.DriverName is taken as the car's phone number.
                    // With fewer than two fields this throws before any pin is added, leaving the
                    // map with no pins until the next tick.
                    var currentCar = App.OnlineCars.Find(x => x.Phone.Equals(driverdata[1]));
                    customMap.Pins.Add(new Pin
                    {
                        Label = App.DriverName,
                        Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                    });


                    // If no online car has that phone, currentCar is null and this line throws
                    // after the driver pin was added, so the map shows that single pin.
                    customMap.Pins.Add(new Pin
                    {
                        Label = "Car",
                        Position = new Position(Convert.ToDouble(currentCar.Latitude), Convert.ToDouble(currentCar.Longitude))
                    });

                    customMap.Pins.Add(new Pin
                    {
                        Label = "Driver Postion",
                        Position = new Position(Convert.ToDouble(App.DriverFristPostion.Latitude), Convert.ToDouble(App.DriverFristPostion.Longitude))
                    });
                }


            }
            catch (Exception)
            {
               
            }


        }
        /// <summary>
        /// Sends the next status for the order to the server and updates the page from the reply.
        /// Status steps are 1 to 2, 2 to 3, 3 to 4 and 4 to 5; steps 3 and 4 also send the current
        /// location as the trip start or end point. Any exception, including a failed location
        /// lookup or request, shows a try-again alert.
        /// </summary>
        private async void BtnA_Clicked(object sender, EventArgs e)
        {
            try
            {
                OrderProces obj = new OrderProces();

                obj.OrderProcess = new OrderProcessIn();
                obj.OrderProcess.OrderID = orderId;
                obj.OrderProcess.UserId = Convert.ToInt32(App.UserId);
                // Only statuses 1 to 4 set a new status; any other value sends empty coordinates
                // and leaves Status at its default.
                if (App.OrderStatus == 1)
                {
                    obj.OrderProcess.Status = 2;
                }
                else if (App.OrderStatus == 2)
                {
                    obj.OrderProcess.Status = 3;
                }
                else if (App.OrderStatus == 3)
                {

                    //get trip start point
                    CustomPosition customPosition = await new Functions().getCurrentLocation();
                    // Reject is hidden as soon as the start is requested, before the server
                    // replies.
                    obj.OrderProcess.Status = 4;
                    btnR.IsVisible = false;
                    obj.OrderProcess.Latitude = customPosition.Latitude;
                    obj.OrderProcess.Longitude = customPosition.Longitude;
                }
                else if (App.OrderStatus == 4)
                {
                    CustomPosition customPosition = await new Functions().getCurrentLocation();
                    obj.OrderProcess.Status = 5;
                    obj.OrderProcess.Latitude = customPosition.Latitude;
                    obj.OrderProcess.Longitude = customPosition.Longitude;
                }
                else
                {
                    // Status 6 never reaches the request below, so this branch only matters for
                    // other values outside 1 to 4.
                    obj.OrderProcess.Latitude = "";
                    obj.OrderProcess.Longitude = "";
                }
                if (App.OrderStatus != 6)
                {
                    // App.OrderStatus is taken from the reply only when status is 1, so a failed
                    // reply leaves the page unchanged.
                    OrderProcessClass Response = await client.OrderProcessOptmized(obj);

                    if (Response.status == 1)
                    {
                        App.OrderStatus = Response.d.Status;
                        if (Response.d.OrderExist == 1)
                        {
                            label.Text = "" + Name + "\n" + new Language(App.LangID).status + " : " + new Functions().getStatusString(App.OrderStatus);
                            ChangeStatus(Response.d.Status);
                            // Accepting (status 2) ends the new-request state and stops the
                            // one-minute clock, resetting the counters and clearing the toolbar
                            // text.
                            if (App.OrderStatus == 2)
                            {
                                if (App.UserType.Equals("2"))
                                {
                                    App.NewRegust = false;
                                }
                            }
                            if (App.OrderStatus == 2)
                            {
                                if (App.UserType.Equals("2"))
                                {
                                    TimerReturn = false;
                                    App.Secand = 0;
                                    App.Munite = 0;
                                    App.Hour = 0;
                                    App.TimerCondiction = 1000;
                                    tb4.Text = "";
                                }
                            }
                            // At trip start the clock is restarted from the counters reset at
                            // status 2. tripStarted is not set here, so the next poll that reads
                            // status 4 also runs its own start-of-trip block.
                            if (App.OrderStatus == 4)
                            {

                                if (App.UserType.Equals("2"))
                                {
                                    App.TimerCondiction = 1;
                                    TimerReturn = true;

                                    if (App.isDerterminePlace.Equals("1"))
                                    {
                                        MapSt.Children.Clear();

                                        CustomPosition positio = App.customPosition;
                                        var RespPath = await new Functions().GeneratePolylineCoordinates(App.ToPlaceDeterimne.Latitude + "," + App.ToPlaceDeterimne.Longitude, To.Latitude + "," + To.Longitude);
                                        customMap = new CustomMapLine
                                        {

                                            MapType = MapType.Street,
                                            IsShowingUser = true,
                                            HeightRequest = 100,
                                            WidthRequest = 960,

                                            VerticalOptions = LayoutOptions.FillAndExpand
                                        };
                                        List<Position> ListPosition = App.GeoPositionList;
                                        customMap.RouteCoordinates = ListPosition;

                                        string Path = "Start Point";
                                        if (App.LangID == 2)
                                        {
                                            Path = "نقطة البداية";
                                        }
                                    customMap.Pins.Add(new Pin
                                    {
                                        Label = App.UserName,
                                        Position = new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude))
                                    });

                                    customMap.Pins.Add(new Pin
                                    {
                                        Label = Path,
                                        Position = new Position(Convert.ToDouble(To.Latitude), Convert.ToDouble(To.Longitude))
                                    });

                                    customMap.Pins.Add(new Pin
                                    {
                                        Label = App.DerterminePlaceName,
                                        Position = new Position(Convert.ToDouble(App.ToPlaceDeterimne.Latitude), Convert.ToDouble(App.ToPlaceDeterimne.Longitude))
                                    });

                                        customMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                                new Position(Convert.ToDouble(positio.Latitude), Convert.ToDouble(positio.Longitude)), Distance.FromMiles(2)));
                                        MapSt.Children.Add(customMap);
                                    }
                                    // Starts the trip clock after the map is rebuilt, with a
                                    // one-second interval set just above.
                                    TimerStart(App.TimerCondiction);
                                }
                            }
                            // Trip end resets and stops the clock, makes a type "2" user active
                            // again, and pushes the bill page for this order.
                            if (App.OrderStatus == 5)
                            {
                                App.Secand = 0;
                                App.Munite = 0;
                                App.Hour = 0;
                                App.NewRegust = false;
                                TimerReturn = false;
                                App.TimerCondiction = 1000;

                                if (App.UserType.Equals("2"))
                                {
                                    App.Active = true;

                                }

                                await Navigation.PushAsync(new BillPage(orderId));
                            }
                        }
                        else if (Response.d.OrderExist == -2)
                        {
                            // OrderExist -2 means the server refused because the trip has already
                            // started.
                            await this.DisplayAlert((App.LangID == 1 ? "Note !" : "تنبه1"), (App.LangID == 1 ? "The trip cannot be canceled after the start" : "لا يمكن الغاء الرحلة بعد البدء "), "Ok");

                        }
                    }
                }
                else
                {
                    await this.DisplayAlert("Note !", "You are Reject This Order ", "Ok");
                }
            }
            catch (Exception)
            {
                // The alert text is localized; the title and button are always English.
                await DisplayAlert("Note !", new Language(App.LangID).TryAgain, "Ok");
            }

        }

        /// <summary>
        /// Status 0 maps to -1, and statuses 1 to 5 map to 6. The user must confirm and then pick a
        /// reason; dismissing the sheet returns null and sends nothing.
        /// </summary>
        private async void BtnR_Clicked(object sender, EventArgs e)
        {
            try
            {
                OrderProces obj = new OrderProces();

                obj.OrderProcess = new OrderProcessIn();
                obj.OrderProcess.OrderID = orderId;
                obj.OrderProcess.UserId = Convert.ToInt32(App.UserId);
                if (App.OrderStatus == 0)
                {
                    obj.OrderProcess.Status = -1;
                }
                else if (App.OrderStatus >= 1 && App.OrderStatus < 6)
                {
                    obj.OrderProcess.Status = 6;
                }

                bool answer = await this.DisplayAlert("Confirm", "Are You sure want Reject Or Cancel ?", "Yes", "No");
                if (answer)
                {
                    // The action sheet text is fixed Arabic regardless of LangID; the chosen
                    // option string becomes the reason.
                    string Action = await DisplayActionSheet("سبب إلغاء الرحلة", "", "", "بجرب التطبيق", "السائغ تاخر", "ملاحظات اخري");
                    if (Action != null)
                    {
                        obj.OrderProcess.Latitude = "";
                        obj.OrderProcess.Longitude = "";
                        obj.OrderProcess.Reason = Action;
                        // The status change is written through App._DBmanger rather than the REST
                        // client, using App.RequestObjectID as the key; the call's result becomes
                        // the new App.OrderStatus.
                        var Resp = await App._DBmanger.UpdateRequestStatusAsync(App.RequestObjectID, obj.OrderProcess.Status.ToString(), true,"");
                        OrderProcess Response = new OrderProcess();
                        Response.Status = Resp;
                        App.OrderStatus = Resp;
                        App.Active = true;
                        // Requests opened from the request flow return to a new main page;
                        // otherwise this page is popped.
                        if (App.FromRequst)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {

                                var paymentSummaryPage = new MainPageCS();
                                Application.Current.MainPage = paymentSummaryPage;
                            });
                           
                        }
                        else
                        {
                            await Navigation.PopAsync();
                        }
                    }
                }
            }
            catch (Exception)
            {
            
            }


        }


        /// <summary>
        /// Sets the button texts for statuses 2, 3 and 4, in English and then replaced with Arabic
        /// when LangID is 2. Any other status leaves both texts as they were, so status 1 keeps the
        /// accept and reject labels.
        /// </summary>
        private void ChangeStatus(int i)
        {
            if (i == 2)
            {
                btnA.Text = "Going To Customer";
                btnR.Text = "Concel Regust";
                if (App.LangID == 2)
                {
                    btnA.Text = "متحرك الي الزبون";

                    btnR.Text = "إلغاء الرحلة";
                }
            }
            if (i == 3)
            {
                btnA.Text = "Start Trip";
                btnR.Text = "Concel Regust";
                if (App.LangID == 2)
                {
                    btnA.Text = "بدء الرحلة";

                    btnR.Text = "إلغاء الرحلة";
                }
            }
            if (i == 4)
            {
                btnA.Text = "End Trip";
                btnR.Text = "Concel Regust";
                if (App.LangID == 2)
                {
                    btnA.Text = "إنهاء الرحلة";

                    btnR.Text = "إلغاء الرحلة";
                }
            }

        }
    }
}
