/*
 * Builds a tappable tile per vehicle type returned by Functions().GetCarTypeList for App.CarType,
 * then opens the booking search page for whichever tile is tapped. The label, image1, stack and
 * key arrays are filled in list order, so index i in each refers to ParameterValues[i]. The tap
 * handler depends on that shared indexing to find the chosen item, so GetCarTypeList must run
 * before any tap.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Travel.Model;
using Travel.ModelView;
using FFImageLoading.Forms;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectMotorPage : ContentPage
    {
        //request objects
        string TotalMonay = "0";
        string value;
        /// <summary>
        /// Per-kilometre price of the tapped type, parsed in the tap handler.
        /// </summary>
        double kmprice;
        /// <summary>
        /// Starting price text of the tapped type, passed on unchanged to the booking page.
        /// </summary>
        string startFrom;
        double distance;
        /// <summary>
        /// Set once in GetCarTypeList and read by index in the tap handler.
        /// </summary>
        List<paramterValue> ParameterValues;

        Label[] label = new Label[100];
        CachedImage[] image1 = new CachedImage[50];
        StackLayout[] stack = new StackLayout[50];

        string[] key = new string[50];

        public SelectMotorPage()
        {
            InitializeComponent();
            
            backGround.Source = ImageSource.FromResource("Travel.Images.booking_background.png");
            // Runs after InitializeComponent because it adds to CarTypeStack, which that call
            // creates.
            GetCarTypeList();
            
        }

        void GetCarTypeList()
        {
            // Only 30 recognizers fit, so the list may hold at most 30 items before indexing past
            // this array throws.
            TapGestureRecognizer[] tapGestureRecognizer = new TapGestureRecognizer[30];
            ParameterValues = new Functions().GetCarTypeList(App.CarType);
            Grid gr = new Grid { RowSpacing = 2 , ColumnSpacing = 3};
            gr.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            gr.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            gr.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            // row is never advanced, so each tile goes into row 0 at the column equal to its
            // position, e.g. the third item at column 2.
            int row = 0;
            int column = 0;
            foreach (paramterValue item in ParameterValues)
            {
                    label[column] = new Label();
                // LangID 1 shows the English label; any other value shows the Arabic one.
                if (App.LangID == 1)
                {
                    label[column].Text =item.EnglishLabel;
                }
                else
                {
                    label[column].Text = item.ArabicLabel;
                }
               
                label[column].FontSize = 14;
               label[column].HorizontalTextAlignment = TextAlignment.Center;
               
               // The same gif stands in while loading and on failure; the real image is an
               // embedded resource named by prefixing item.Url with the images namespace.
               image1[column] = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = App.ScreenHeight / 10,
                    WidthRequest = App.ScreenWidth / 3,
                    DownsampleToViewSize = true,
                    TransformPlaceholders = false,
                    LoadingPlaceholder = "Loading.gif",
                    ErrorPlaceholder = "Loading.gif",
                    LoadingDelay = 50,
                    Source = ImageSource.FromResource("Travel.Images." + item.Url),
                };

                key[column] = item.value;
                tapGestureRecognizer[column] = new TapGestureRecognizer();
                 // Every tile shares one handler, which tells tiles apart by comparing the sender
                 // with the stack array.
                 tapGestureRecognizer[column].Tapped += TapGestureRecognizer_Tapped;
                stack[column] = new StackLayout();
                stack[column].GestureRecognizers.Add(tapGestureRecognizer[column]);
                stack[column].Padding = new Thickness(0, 5, 0, 10);
                stack[column].Children.Add(image1[column]);

                stack[column].Children.Add(label[column]);
                // This price prefix is fixed and does not follow LangID.
                Label l1 = new Label
                {
                    Text = "من " + item.FromPrice+" SDG",
                    HorizontalTextAlignment = TextAlignment.Center
                };
                stack[column].Children.Add(l1);
                Frame frame = new Frame
                {
                    Content = stack[column],
                    Padding = 0,
                    CornerRadius = 7,
                    BorderColor = Color.Gray,
                    BackgroundColor = Color.White,
                    HasShadow = true

                };

                gr.Children.Add(frame, column, row);
                gr.Margin = new Thickness(0,30,0,0);
                column++;
            }
            // The grid is attached once, after all tiles are built.
            CarTypeStack.Children.Add(gr);
        }

        

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                for (int i = 0; i < ParameterValues.Count; i++)
                {
                    // The recognizer is attached to the StackLayout, so sender is that stack and
                    // reference equality picks the index.
                    if (sender == stack[i])
                    {
                        
                        paramterValue p1 = ParameterValues[i];
                        // The chosen item is stored app-wide before navigating.
                        App.SelectedService = p1;
                        // The stored price is read with the invariant culture, whatever the
                        // device's decimal separator.
                        kmprice = Double.Parse(p1.KMprice, System.Globalization.CultureInfo.InvariantCulture);
                        startFrom = p1.FromPrice;
                        // The loop resumes after the modal push, so stacks after the match still
                        // get their background reset.
                        await Navigation.PushModalAsync(new AutoSearchBookingPage(kmprice, startFrom, p1.value));

                    }
                    else
                    {
                        stack[i].BackgroundColor = Color.Default;
                    }
                }
            }
                   
            catch (Exception)
            {
                // Any failure in the loop, such as a KMprice that does not parse, ends here with
                // the localized retry message.
                await DisplayAlert("Note !", new Language(App.LangID).TryAgain, "OK");
            }

        }
    }
}
