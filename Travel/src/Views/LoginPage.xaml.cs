/*
 * Runs the login screen. The constructor sizes the layout from the screen dimensions and fills
 * every label and placeholder from a new Language(App.LangID). Button_Clicked sends
 * App.PhoneNoFromReg and the typed password through RestClient_API, and saves the returned user
 * through App._DBmanger. It then copies that user into Settings, Preferences and App's static
 * fields, and swaps the main page for InsertUserNamePage. The firstTime field is shared between
 * the success, failure and exception paths, so only one login request runs at a time. The other
 * handlers open registration (checking GPS first on Android), switch language, toggle two checkbox
 * images and open the terms page.
 */
using Newtonsoft.Json;
using Plugin.Media;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Travel.Config;
using Travel.Model;
using Travel.ModelView;
using Travel.RestClient;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Holds 1 for unchecked and 2 for checked. Remember_Clicked flips it along with
        /// RememberImage, and autoLogin works the same way with AutoLoginImage.
        /// </summary>
        int Remember=1;
        int autoLogin = 1;
        public LoginPage()
        {
            InitializeComponent();
            // Splits the screen width into twelfths. On a 360-wide, 640-high screen, width is 30,
            // so the side padding is 30 and the top padding is about 106.7. CountryCode then gets
            // 90 and UserName gets 210, so together they fill the 300 left between the margins.
            double width = App.ScreenWidth / 12;
            LoginStatck.Padding = new Thickness(width, App.ScreenHeight / 6, width, 0);
            OnSecondTimeLogin.Padding = new Thickness(width, App.ScreenHeight / 6, width, 0);

            CountryCode.WidthRequest = width * 3;

            // Each label is read from a new Language(App.LangID). Button_Clicked_2 sets the same
            // texts again, so both lists must stay in step.
            Condations.Text = new Language(App.LangID).Condations;

            UserName.WidthRequest = width * 7;

            UserName.Placeholder = new Language(App.LangID).PhoneOrEmail;

            Password.Placeholder = new Language(App.LangID).Password;
            Login.Text = new Language(App.LangID).Loginbtn;

            SingUp.Text = new Language(App.LangID).RegisterBtn;

             AutoLoginImage.Source = "unchech.png";
            AutoLoginLable.Text = new Language(App.LangID).AutoLogin;

            RememberImage.Source = "unchech.png";
            RememberLable.Text = new Language(App.LangID).Remember;

            background.Source = ImageSource.FromResource("Travel.Images.reg_background.png");

            AutoLoginLable.FontSize = 13;
            RememberLable.FontSize = 13;
        }
        /// <summary>
        /// Stays false while a login request is in flight, so repeated taps are ignored. Every
        /// failure path sets it back to true. After a successful login it stays false, because the
        /// page is replaced.
        /// </summary>
        bool firstTime = true;
        protected override void OnAppearing()
        {
            // Puts the phone number saved by registration into the user name field each time the
            // page is shown. An empty or null value leaves the field as it is.
            if (!string.IsNullOrEmpty(App.PhoneNoFromReg))
            {
                UserName.Text = App.PhoneNoFromReg;
            }
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            PopupLoadingPage loadingPage = new PopupLoadingPage();

            try
            {
                // The identifier sent to the server is always App.PhoneNoFromReg, and the field is
                // reset to show that value.
                UserName.Text = App.PhoneNoFromReg;
                RestClient_API client = new RestClient_API();
                UserInfo user = new UserInfo();
                user.userInfo = new UserInfoData();


                bool NoError = true;
                CustomPosition currentPosition = new CustomPosition();
                // An empty or null password shows an alert and sets NoError to false, so no
                // request is made.
                if (string.IsNullOrEmpty(Password.Text))
                {
                    NoError = false;
                    await DisplayAlert("Error ", new Language(App.LangID).EmptyEmailOrPassword, new Language(App.LangID).OK);


                }
                if (NoError && firstTime)
                    {
                    await Navigation.PushPopupAsync(loadingPage);
                    firstTime = false;
                        user.userInfo.UserEmailorPhone = App.PhoneNoFromReg;
                        user.userInfo.Password = Password.Text;
                        user.userInfo.UserType = "1";
                        user.userInfo.Longitude = "";
                        user.userInfo.Latitude = "";
                        // Only the d part of the response is used. A null d falls through to the
                        // generic error alert further down.
                        UserLoginInfoData d = (await client.GetUserLoginAsync(user)).d;

                        if (d != null)
                        {
                            // Only status "00" is treated as success. The password and some fixed
                            // local values are added to d before it is stored.
                            if (d.Status.Equals("00"))
                            {
                                d.userPassword = Password.Text;
                                d.SearchScope = "0";
                                d.UserEmail = "null";
                                d.UserImage = "null";
                                d.IsLogin = true;
                            // If the local save fails, d is set to null, so the user sees the same
                            // generic error as for a missing response and firstTime is reset for a
                            // retry.
                            if (await App._DBmanger.AddUserAsync(d))
                            {
                                App.OnlineCars = await App._DBmanger.getOnlineMotorListAsync();
                            }
                            else
                            {
                                firstTime = true;
                                d = null;
                            }

                            }
                            else
                            {
                                firstTime = true;
                                d = null;
                            }
                        }
                        // The popup is removed before the result is examined, so no alert appears
                        // on top of it.
                        await Navigation.RemovePopupPageAsync(loadingPage);
                        if (d != null)
                        {
                            // A successful login stores the user name, the password and AutoLogin
                            // "1" in Settings. In Preferences it stores the user name and
                            // AutoLogin but removes any Password entry.
                            if (d.Status.Equals("00"))
                            {
                                Settings.UserName = App.PhoneNoFromReg;
                                Settings.Password = Password.Text;
                                Settings.AutoLogin = "1";
                                Preferences.Set("UserName", App.PhoneNoFromReg);
                                Preferences.Remove("Password");
                                Preferences.Set("AutoLogin", "1");

                                App.UserId = d.UserID;
                                App.UserName = d.UserName;
                                App.UserType = d.UserType;
                                // The user's car is parsed only when UserType is "2".
                                if (d.UserType.Equals("2"))
                                {
                                    App.UserCarObj = new Functions().GetUserCar(d.UserCar);
                                }
                                App.User_phone = d.Phone;
                                App.UserImage = d.UserImage;
                                App.UserEmail = d.UserEmail;
                                App.AppConstraint = new Functions().GetAppConstraint(d.AppConstraint);
                                App.CarType = d.CarType;
                                App.Call(20);
                                InsertUserNamePage page = new InsertUserNamePage();
                                // Replacing MainPage, instead of pushing a page, leaves the login
                                // page out of the navigation stack.
                                Application.Current.MainPage = page;
                            }
                            else if(d.Status.Equals("-1"))
                            {
                                firstTime = true;
                                NoError = true;
                            }
                            else if (d.Status.Equals("-1"))
                            {
                                if(Settings.AutoLogin=="1")
                                {
                                    Settings.AutoLogin = "0";
                                }
                                firstTime = true;
                                string[] x = d.Message.Split(',');
                                if (App.LangID == 1)
                                {
                                    //en mgs

                                    await DisplayAlert("an error occurred", x[0], new Language(App.LangID).OK);
                                }

                                else
                                {
                                    //ar mgs
                                    await DisplayAlert("حدث خطأ", x[1], new Language(App.LangID).OK);
                                }
                            }
                        }
                        else
                        {
                            // Language ID 1 gets the English message, and any other value gets the
                            // Arabic one.
                            if (App.LangID == 1)
                            {
                            //en mgs

                            await DisplayAlert("an error occurred", "Something went wrong", new Language(App.LangID).OK);
                            }

                            else
                            {
                            //ar mgs
                            await DisplayAlert("حدث خطأ", "حدث خطأ ما ", new Language(App.LangID).OK);
                            }
                    }

                    }

            }
            catch (Exception)
            {
                // An exception can happen before the popup is pushed or after it is removed, so
                // the stack is checked before removal.
                firstTime = true;
                if (PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                    await Navigation.RemovePopupPageAsync(loadingPage);
                await DisplayAlert(App.LangID == 1 ? "an error occurred" : "حدث خطأ", App.LangID == 1 ? "Something went wrong" : "حدث خطأ ما ", new Language(App.LangID).OK);
            }




        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                CustomPosition currentPosition = new CustomPosition();
                // On Android, registration opens only when the IGPS service reports GPS as on.
                // Other platforms open it directly.
                if (Device.OS == TargetPlatform.Android)
                {
                    if (DependencyService.Get<IGPS>().CheckGPS())
                    {
                        UserRegisteration Registeration = new UserRegisteration();
                        // The registration page is shown modally without a navigation bar. The
                        // same three steps appear in each branch.
                        NavigationPage.SetHasNavigationBar(Registeration, false);
                        await Navigation.PushModalAsync(Registeration);
                    }
                    else
                    {
                        // DisplayAlert returns true when the Enable button is chosen. Choosing No
                        // leaves the user on the login page.
                        if (await DisplayAlert("Note !", new Language(App.LangID).EnabelGPS, new Language(App.LangID).Enabel, new Language(App.LangID).No))
                        {
                            DependencyService.Get<IGPS>().EnableGPS();
                            // GPS is checked again after the enable request. If it is still off,
                            // nothing more happens and the user has to tap again.
                            if (DependencyService.Get<IGPS>().CheckGPS())
                            {
                                UserRegisteration Registeration = new UserRegisteration();
                                NavigationPage.SetHasNavigationBar(Registeration, false);
                                await Navigation.PushModalAsync(Registeration);
                            }

                        }
                    }
                }
                else
                {
                    UserRegisteration Registeration = new UserRegisteration();
                    NavigationPage.SetHasNavigationBar(Registeration, false);
                    await Navigation.PushModalAsync(Registeration);
                }
            }
            catch (Exception) { }


        }

        private void Button_Clicked_2(object sender, EventArgs e)
        {
            // Switches between language IDs 1 and 2. Any value other than 2 becomes 2.
            if (App.LangID == 2)
            {
                App.LangID = 1;
            }
            else
            {
                App.LangID = 2;

            }
            // Sets the same texts as the constructor again in the new language.
            UserName.Placeholder = new Language(App.LangID).PhoneOrEmail;
            Password.Placeholder = new Language(App.LangID).Password;
            Login.Text = new Language(App.LangID).Loginbtn;
            SingUp.Text = new Language(App.LangID).RegisterBtn;
            AutoLoginLable.Text = new Language(App.LangID).AutoLogin;
            RememberLable.Text = new Language(App.LangID).Remember;
            Condations.Text = new Language(App.LangID).Condations;
        }

        private void AutoLogin_Clicked(object sender, EventArgs e)
        {

            // Each tap swaps between the checked and unchecked images and flips autoLogin between
            // 1 and 2.
            if (autoLogin == 1)
            {
                AutoLoginImage.Source = "cheched.png";
                autoLogin = 2;
            }
            else
            {
                 AutoLoginImage.Source = "unchech.png";
                autoLogin = 1;

            }

        }

        private  void Conditon_Clicked(object sender, EventArgs e)
        {
            RestClient_API client = new RestClient_API();
            // The terms page address is built by adding the page name to the REST client's base
            // url.
            Navigation.PushAsync(new TermsAndConditionsPage(client.url+"TermsAndConditionsPage.aspx"));
            
        

        }

        private void Enable_Clicked(object sender, EventArgs e)
        {
            // Asks the platform IGPS service to turn GPS on, without checking the result.
            DependencyService.Get<IGPS>().EnableGPS();
        }

        private void Remember_Clicked(object sender, EventArgs e)
        {
            // Same two-state toggle as AutoLogin_Clicked, using RememberImage and Remember.
            if (Remember == 1)
            {
                RememberImage.Source = "cheched.png"; Remember = 2;
            }
            else { RememberImage.Source = "unchech.png"; Remember = 1; }
        }

    }
}
