/*
 * Builds the side menu page: a header with the user's picture and name sits above a list of menu
 * entries, and each entry pairs a localized title and icon with the page type it leads to. Both
 * the entries and the row layout come from static App state read once in this constructor:
 * language ID, user type, user image and user name. Changing that state later does not change a
 * menu that is already built. The logout handler replaces the application's main page with a fresh
 * login page.
 */
using System;
using System.Collections.Generic;
using Travel.Model;
using Travel.ModelView;
using Travel.Views.CallUs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views.Services
{
    public class MasterPageCS : ContentPage
    {
       

        ListView listView;

        /// <summary>
        /// Read-only access to the menu list, so another object can react to the chosen entry; this
        /// class attaches no selection handler to it.
        /// </summary>
        public ListView ListView { get { return listView; } }

        public MasterPageCS()
        {

            // The order of the Add calls is the order on screen: home, orders, feedback, profile,
            // call us, settings, logout.
            var masterPageItems = new List<MasterPageItem>();

            masterPageItems.Add(new MasterPageItem
            {
                Title =new Language(App.LangID).Home,
                IconSource = "home.png",
                TargetType = typeof(MainMapPage)
            });

            // App.UserType must be non-null here, or Equals throws. "1" gets the bookings title
            // and icon; any other value gets the order title and a different icon, but both lead
            // to OrdersPage.
            if (App.UserType.Equals("1"))
            {
                masterPageItems.Add(new MasterPageItem
                {
                    Title = new Language(App.LangID).mybookings,
                    IconSource = "booking.png",
                    TargetType = typeof(OrdersPage)
                });
            }
            else {
                masterPageItems.Add(new MasterPageItem
                {
                    Title =new Language(App.LangID).MyOrder,
                    IconSource = "regust.png",
                    TargetType = typeof(OrdersPage)
                });
            }
            masterPageItems.Add(new MasterPageItem
            {
                Title =new Language(App.LangID).Feedback,
                IconSource = "feedback.png",
                TargetType = typeof(FeedbackPage)
            });
            masterPageItems.Add(new MasterPageItem
            {
                Title =new Language(App.LangID).MyProfile,
                IconSource ="user.png"
                ,TargetType=typeof(MyProfile)
            });


            masterPageItems.Add(new MasterPageItem
            {
                Title =new Language(App.LangID).CallUS,
                IconSource = "callus.png",
                TargetType = typeof(Travel.Views.CallUs.CallUsPage)
            });

            masterPageItems.Add(new MasterPageItem
            {
                Title =new Language(App.LangID).Setting,
                IconSource = "settings.png",TargetType=typeof(SettingPage)
            });
            // The logout entry is the only one with no TargetType.
            masterPageItems.Add(new MasterPageItem
            {
                Title =new Language(App.LangID).logout,
                IconSource ="logout.png"
            });
            listView = new ListView
            {
                ItemsSource = masterPageItems,
                ItemTemplate = new DataTemplate(() =>
                {
                    var grid = new Grid { Padding = new Thickness(5, 10) };
                    // Language ID 1 puts the fixed 30-unit icon column first and lets the text
                    // fill the rest; any other ID reverses the columns, mirroring the row.
                    if (App.LangID == 1)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    }
                    else
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                    }
                    var image = new Image();
                    // These bindings name properties as strings, so renaming IconSource or Title
                    // on MasterPageItem leaves rows without an icon or text instead of raising an
                    // error.
                    image.SetBinding(Image.SourceProperty, "IconSource");
                    var label = new Label { VerticalOptions = LayoutOptions.FillAndExpand };
                    label.SetBinding(Label.TextProperty, "Title");
                    label.FontSize = 18;

                    if (App.LangID == 1) {
                        grid.Children.Add(image,0,0);
                        grid.Children.Add(label, 1, 0);
                    }
                    else
                    {
                        label.HorizontalTextAlignment = TextAlignment.Start;
                        // Added without a position, the label goes to column 0, row 0, which in
                        // this branch is the star-sized text column.
                        grid.Children.Add(label);
                        grid.Children.Add(image, 1, 0);
                    }

                    return new ViewCell { View = grid };
                }),
            SeparatorVisibility = SeparatorVisibility.None

            };

            Icon = "hamburger.png";
            Title = "Careem";
            Padding = new Thickness(0, 0, 0, 0);
            var stack = new StackLayout
            {
                Style = (Style)Application.Current.Resources["StackStyle"],VerticalOptions=LayoutOptions.FillAndExpand,HeightRequest=200,
                Padding=new Thickness(0,10,0,10)
            };
            // The header picture is downsampled to its requested size and drawn grayscale inside a
            // circle; the transformations run in list order.
            var image2 = new FFImageLoading.Forms.CachedImage()
            {
                DownsampleToViewSize = true,
                Transformations = new List<FFImageLoading.Work.ITransformation> {
                    new FFImageLoading.Transformations.GrayscaleTransformation(),
                    new FFImageLoading.Transformations.CircleTransformation()
                }
            };
            // A stored image name is appended directly to the REST client's base url, so any
            // separator must already be part of one of them; a null or empty name falls back to
            // the bundled user icon.
            if (!String.IsNullOrEmpty(App.UserImage))
            {
                image2.Source = new RestClient.RestClient_API().url + App.UserImage;
            }
            else
            {
                image2.Source = "userIcon.png";
            }
            image2.WidthRequest = 150;
               image2.HeightRequest = 150;
            image2.VerticalOptions = LayoutOptions.CenterAndExpand;

            var label = new Label { HorizontalTextAlignment = TextAlignment.Center, Text=App.UserName, HorizontalOptions=LayoutOptions.CenterAndExpand};
            stack.Children.Add(image2);
            stack.Children.Add(label);

            var stack2 = new StackLayout();
         
            // The header is added before the list, so it stays above the menu entries.
            stack2.Children.Add(stack);
            stack2.Children.Add(listView);

            Content = stack2;




            var buttomMenue = new StackLayout();

            var logout= new Button
            {
                Style = (Style)Application.Current.Resources["buttonStyle"],
            };
            // Language ID 1 gets English button text; every other ID gets the other-language text.
            if (App.LangID == 1)
            {
                logout.Text = "Logout";
            }
            else
            {
                logout.Text = "تسجيل خروج";
            }
            logout.Clicked += Logout_Clicked;

            buttomMenue.Children.Add(logout);

        }

        /// <summary>
        /// Auto-login is cleared only when it is exactly "1"; any other value is left unchanged.
        /// </summary>
        private void Logout_Clicked(object sender, EventArgs e)
        {
            if (Config.Settings.AutoLogin == "1")
            {
                Config.Settings.AutoLogin = "0";
            }


            var mainPage = new LoginPage();
            NavigationPage.SetHasNavigationBar(mainPage, false);
            // Wrapping the login page in a new navigation page as the main page drops the whole
            // previous navigation stack, so back navigation cannot return to the menu.
            Application.Current.MainPage = new NavigationPage(mainPage);
            Application.Current.MainPage.SetValue(NavigationPage.BarBackgroundColorProperty, Color.FromHex("#572fac"));
        }
    }

}
