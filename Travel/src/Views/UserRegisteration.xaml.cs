/*
 * Registration page that runs one of two flows: with the AutoLogin preference set to "1" it hides
 * the form and signs in silently with stored credentials, otherwise it registers a phone number.
 * Auto-login checks the local database first and only asks the server when no cached user matches,
 * caching a successful server reply before setting App's user fields and switching to the main
 * page. Registration posts the phone to the server, stores the number and time in Preferences and
 * opens LoginPage. Failures in either flow are shown on the page or in an alert, and the retry
 * button re-runs auto-login.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using System;
using Travel.ModelView;
using Travel.RestClient;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Travel.Config;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;

namespace Travel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserRegisteration : ContentPage
    {
        /// <summary>
        /// Set back to true wherever GetautoLogin discards the login data.
        /// </summary>
        bool firstTime = true;
        public UserRegisteration()
        {
            InitializeComponent();

            // GetautoLogin is async void, so the constructor starts it and returns at once; it
            // later swaps in the main page or shows the error area.
            if (Preferences.Get("AutoLogin","0")== "1")
            {
                backGround.Source = ImageSource.FromResource("Travel.Images.reg_background.png");
                LoginStack.IsVisible = false;
                OnSecondTimeLogin.IsVisible = true;
                GetautoLogin(Preferences.Get("UserName", ""), Settings.Password);
            }
            else
            {
                backGround.Source = ImageSource.FromResource("Travel.Images.reg_background.png");
            }

            Phone.HorizontalTextAlignment = TextAlignment.Start;
            Register.Text = new Language(App.LangID).Register;
            // The row is split into twelfths: the country code gets three and the phone six. For a
            // 360-unit screen a twelfth is 30, so the widths are 90 and 180.
            var btnWidth = App.ScreenWidth / 12.0;
            CountryCode.WidthRequest = btnWidth * 3;
            Phone.WidthRequest = btnWidth * 6;
            Phone.Placeholder = new Language(App.LangID).Phone;

        }
        /// <summary>
        /// Opens LoginPage only if a code was sent and Settings.RegisterDate is under five minutes
        /// old. Registered 3 minutes ago gives 3 &lt; 5 and opens it; 7 minutes ago leaves the page
        /// as it is.
        /// </summary>
        private void GetNewPage()
        {
            if (Settings.Sent == true)
            {
                TimeSpan time = DateTime.Now - Settings.RegisterDate;
                if (time.TotalMinutes < 5)
                {
                    App.PhoneNoFromReg = Settings.UserName;
                    LoginPage page = new LoginPage();
                    App.Current.MainPage = page;
                }
            }
        }


        private void TryAgin_Clicked(object sender, EventArgs e)
        {
            // Retry runs only while the preference still asks for auto-login; otherwise the click
            // does nothing.
            if (Preferences.Get("AutoLogin", "0") == "1")
            {
                GetautoLogin(Preferences.Get("UserName", ""), Settings.Password);
            }
        }

        /// <summary>
        /// Checks the phone field, then registers it with the server behind a loading popup.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            PopupLoadingPage popup = new PopupLoadingPage();
            try
            {
                string message = "";
                bool returData = true;

                // An empty field returns right after its alert, before the popup is pushed.
                if (string.IsNullOrEmpty(Phone.Text))
                {
                    returData = false;
                    await DisplayAlert("Note ", "Plese Fill All Faled", "OK");
                    return;
                }
                else
                {
                    // A wrong length only records the message; it is shown in the else branch
                    // below, so no request is sent.
                    if (Phone.Text.Length != 9)
                    {
                        if (App.LangID == 1)
                            message = "Phone Must Be 9 Digit";
                        else
                            message = "يجب الرقم يكون 9 خانات";
                        Phone.Focus();
                        returData = false;
                    }
                }

                if (returData == true)
                {
                    await Navigation.PushPopupAsync(popup);

                    RestClient_API restClient = new RestClient_API();
                    Travel.Model.UserRegisteration user = new Travel.Model.UserRegisteration();
                    user.userRegisteration = new Travel.Model.UserRegisterationData();
                    user.userRegisteration.UserPicture = "";
                    user.userRegisteration.UserName = "";
                    user.userRegisteration.Password = "";
                    // Only the phone and user type "1" are filled in; every other field is sent
                    // empty.
                    user.userRegisteration.UserType = "1";
                    user.userRegisteration.User_Email = "";
                    // The field holds the local digits and "249" is put in front, so "912345678"
                    // is sent as "249912345678".
                    user.userRegisteration.User_phone = "249" + Phone.Text;
                    user.userRegisteration.Latitude = "";
                    user.userRegisteration.Longitude = "";

                    Travel.Model.stringValue responce = await restClient.UserRegisteration(user);

                    // The reply is a comma-separated string: element 0 is the status, "0" meaning
                    // success. On failure element 1 holds the English message and element 2 the
                    // other-language one, so "1,Already registered,…" shows "Already registered"
                    // when LangID is 1.
                    string[] ResponceArray = responce.d.Split(new char[] { ',' });

                    if (ResponceArray[0].Equals("0"))
                    {
                        App.PhoneNoFromReg = "249" + Phone.Text;
                        // The stored number, time and flag let a later start of the app tell that
                        // a code was sent and when.
                        Preferences.Set("UserName", "249" + Phone.Text);
                        Preferences.Set("RegisterDate", DateTime.Now);
                        Preferences.Set("Sent", true);

                        await Navigation.RemovePopupPageAsync(popup);
                        LoginPage page = new LoginPage();
                        Application.Current.MainPage = page;
                    }
                    else
                    {
                        await Navigation.RemovePopupPageAsync(popup);
                        if (App.LangID == 1)
                        {
                            await DisplayAlert("Confirm !", ResponceArray[1], new Language(App.LangID).OK);
                        }
                        else
                        {
                            await DisplayAlert("تاكيد !", ResponceArray[2], new Language(App.LangID).OK);
                        }
                    }
                }
                else
                    await DisplayAlert(new Language(App.LangID).Confirmation, message, new Language(App.LangID).OK);
            }
            catch (Exception ex)
            {
                // The loading popup is removed before the alert, so it does not stay over the
                // page.
                await Navigation.RemovePopupPageAsync(popup);
                await DisplayAlert(new Language(App.LangID).Confirmation, new Language(App.LangID).TryAgain, new Language(App.LangID).OK);
            }
        }

        /// <summary>
        /// Tries the local user record first and asks the server only when none matches the
        /// credentials.
        /// </summary>
        private async void GetautoLogin(string username, string password)
        {
            try
            {
                RestClient_API restClient = new RestClient_API();

                // With no connection nothing is looked up; the page shows the offline message and
                // the retry button.
                if (restClient.isOnline() == true)
                {
                    ErrorStack.IsVisible = false;

                    bool RetunData = true;

                    Looding2.IsVisible = true;
                    Looding2.IsRunning = true;
                    if (RetunData == true)
                    {
                        Travel.Model.UserInfo user = new Travel.Model.UserInfo();

                        user.userInfo = new Travel.Model.UserInfoData();

                        user.userInfo.UserEmailorPhone = username;
                        user.userInfo.Password = password;
                        user.userInfo.UserType = "1";

                        // A cached match skips the network call; only the online list is refreshed
                        // from the database.
                        var RealTimeCheck = await App._DBmanger.GetUserInfoAsync(username, password);
                        Travel.Model.UserLoginInfoData data;
                        if (RealTimeCheck != null)
                        {
                            App.OnlineCars = await App._DBmanger.getOnlineMotorListAsync();
                            data = RealTimeCheck;
                        }

                        else
                        {
                            Travel.Model.UserLoginInfo responce = await restClient.GetUserLoginAsync(user);
                            data = responce.d;

                            if (data != null)
                            {
                                // Status "00" means success; the record is completed with the
                                // password and default values and saved so the next start finds it
                                // locally.
                                if (data.Status == "00")
                                {
                                    data.userPassword = password;
                                    data.SearchScope = "0";
                                    data.UserEmail = "null";
                                    data.UserImage = "null";
                                    data.IsLogin = true;


                                    if (await App._DBmanger.AddUserAsync(data))
                                    {
                                        App.OnlineCars = await App._DBmanger.getOnlineMotorListAsync();
                                    }

                                    else
                                    {
                                        // A failed save discards the server reply, so the user
                                        // sees the generic error instead of reaching the main
                                        // page.
                                        firstTime = true;
                                        data = null;
                                    }
                                }
                                else
                                {
                                    // Any other server status is discarded here too, so only a
                                    // record from the local database can reach the "-2" and
                                    // message branches below.
                                    firstTime = true;
                                    data = null;
                                }
                            }
                        }

                        Looding2.IsRunning = false;
                        Looding2.IsVisible = false;
                        if (data != null)
                        {
                            // The status is checked again because a cached record does not go
                            // through the server branch.
                            if (data.Status.Equals("00"))
                            {
                                /*  After @ Successful Login  */
                                App.UserId = data.UserID;
                                App.UserName = data.UserName;
                                App.UserType = data.UserType;
                                App.User_phone = data.Phone;
                                App.UserEmail = data.UserEmail;
                                App.CarType = data.CarType;
                                // The user's data is copied into App's static fields before the
                                // main page is created.
                                App.AppConstraint = new Functions().GetAppConstraint(data.AppConstraint);
                                App.Call(20);

                                Services.MainPageCS p = new Services.MainPageCS();
                                Application.Current.MainPage = p;
                            }
                            else
                            {
                                // Turns auto-login off and replaces the main page with a new
                                // registration page in a NavigationPage with its bar hidden.
                                if (data.Status.Equals("-2"))            //InActive
                                {
                                    Settings.AutoLogin = "0";
                                    UserRegisteration sc = new UserRegisteration();
                                    NavigationPage.SetHasNavigationBar(sc, false);
                                    Application.Current.MainPage = new NavigationPage(sc);
                                }
                                else
                                {
                                    // The server message is shown with the retry button; the
                                    // Enable button is hidden.
                                    ErrorStack.IsVisible = true;
                                    Errormsg.Text = data.Message;
                                    TryAgin.IsVisible = true;
                                    Enable.IsVisible = false;

                                }
                            }
                        }
                        else
                        {
                            // A null result, from a failed save or a status other than "00", gets
                            // a fixed message in the other language whatever LangID is.
                            ErrorStack.IsVisible = true;
                            Errormsg.Text = "حدث خطأ ما حاول مرة اخري";
                            TryAgin.IsVisible = true;
                            Enable.IsVisible = false;

                        }

                    }
                }
                else
                {
                    ErrorStack.IsVisible = true;
                    Errormsg.Text = App.LangID == 1 ? "check Your Internet Connection" : " تحقق من اتصال الإنترنت الخاص بك";
                    TryAgin.IsVisible = true;
                    Enable.IsVisible = false;


                }
            }
            catch (Exception e1)
            {
                // The exception text is shown and the spinner stopped, since an exception skips
                // the lines that stop it.
                ErrorStack.IsVisible = true;
                Errormsg.Text = e1.Message;
                TryAgin.IsVisible = true;
                Enable.IsVisible = false;
                Looding2.IsRunning = false;
                Looding2.IsVisible = false;

            }
        }

        private void Enable_Clicked(object sender, EventArgs e)
        {

            // The platform implementation of IGPS is looked up through DependencyService and does
            // the enabling.
            DependencyService.Get<IGPS>().EnableGPS();
        }
    }
}
