/*
 * Lets the signed-in user view and edit the profile values kept in App statics (name, phone, email
 * and password) and replace the profile photo. Each edit handler hides a read-only label, shows
 * the matching entry fields and the save button, and stores a code in TypeOfClicked.
 * SaveUpdate_Clicked reads that code to pick which entry to validate, then sends one update
 * through RestClient_API.UpdateProfile. The photo works differently: Add_Phote_Clicked puts the
 * picked photo in _mediaFile and sets code 5, and saving hands off to UploadImage, which posts the
 * file and then sends the returned path as the update. App values change only after the service
 * reports success.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Travel.Model;
using Travel.ModelView;
using Travel.RestClient;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfile : ContentPage
    {
        /// <summary>
        /// Holds the field being edited: 1 name, 2 phone, 3 email, 4 password, 5 photo. The edit
        /// handlers set it, and saving sends it as the ProcessID. It stays at the last value until
        /// another edit handler runs.
        /// </summary>
        int TypeOfClicked;
        /// <summary>
        /// Add_Phote_Clicked fills _mediaFile and UploadImage reads it. ImagePath keeps the server
        /// path returned by the last successful upload.
        /// </summary>
        MediaFile _mediaFile; string base64 = ""; string ImagePath = "";
        public MyProfile()
        {
            InitializeComponent();
           // Each label is three quarters of the screen width. For example, a width of 400 gives
           // ss = 200 and loan = 200 + 100 = 300.
           var ss = App.ScreenWidth / 2;
           var loan = ss + ss / 2;
            UserName.Text = App.UserName;
            EntryUserName.Text = App.UserName;
            UserName.WidthRequest = loan;
            UserPhone.Text = App.User_phone;
            EntryUserPhone.Text = App.User_phone;
            UserPhone.WidthRequest = loan;
            UserPassword.WidthRequest = loan;
            UserEmail.Text = App.UserEmail;
            EntryUserEmail.Text = App.UserEmail;
            UserEmail.WidthRequest = loan;
            // The stored image value is a path relative to the service base url, so the picture is
            // only loaded when a path is present.
            if (string.IsNullOrEmpty(App.UserImage) == false)
            {
                UserImage.Source = ImageSource.FromUri(new Uri(new RestClient.RestClient_API().url + App.UserImage));
            }
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
        }

        private void UserPassword_Clicked(object sender, EventArgs e)
        {
            // Password editing shows three entries (current, new and confirm), and all three are
            // checked together when saving.
            UserPassword.IsVisible = false;
            EntryUserPassword.IsVisible = true;
            EntryUserPasswordnew.IsVisible = true;
            EntryUserPasswordFonfirm.IsVisible = true;
            EditUserPassword.IsVisible = false;
            SaveUpdate.IsVisible = true;
            TypeOfClicked = 4;
        }

        private void UserEmail_Clicked(object sender, EventArgs e)
        {
            UserEmail.IsVisible = false;
            EntryUserEmail.IsVisible = true;
            EditUserEmail.IsVisible = false;
            SaveUpdate.IsVisible = true;
            TypeOfClicked = 3;
        }

        private void UserPhone_Clicked(object sender, EventArgs e)
        {
            UserPhone.IsVisible = false;
            EntryUserPhone.IsVisible = true;
            EditUserPhone.IsVisible = false;
            SaveUpdate.IsVisible = true;
            TypeOfClicked = 2;
        }

        private void UserName_Clicked(object sender, EventArgs e)
        {
            EntryUserName.IsVisible = true;
            UserName.IsVisible = false;
            SaveUpdate.IsVisible = true;
            EditUserName.IsVisible = false;
            TypeOfClicked = 1;
        }
        /// <summary>
        /// Builds one update for the field chosen by TypeOfClicked, validates it, sends it, and on
        /// success returns that field to its read-only view. Any exception stops the spinner and
        /// shows the "not complete" alert.
        /// </summary>
        private async void SaveUpdate_Clicked(object sender, EventArgs e)
        {
            try
            {
                string Error = "";
                bool isOk = true;
                RestClient.RestClient_API restC = new RestClient.RestClient_API();
                ProfileClass profileClass = new ProfileClass();
                profileClass.profile = new ProfileClassData();
                // The code becomes text for the request, so for example editing the email sends
                // ProcessID "3".
                profileClass.profile.ProcessID = TypeOfClicked.ToString();
                profileClass.profile.UserId = App.UserId;
                if (TypeOfClicked == 1)
                {
                    profileClass.profile.NewItem1 = EntryUserName.Text;
                }
                else if (TypeOfClicked == 2)
                {
                    // Only the length is checked, not whether the characters are digits. A null
                    // Text throws here, and the catch block shows the "not complete" alert.
                    if (EntryUserPhone.Text.Length != 10)
                    {
                        EntryUserPhone.Focus(); if (App.LangID == 1) { Error = "Phone Must Be 10 Digit"; } else { Error = "يجب الرقم يكون 10 خانات"; } isOk = false;
                    }
                    else
                    {
                        profileClass.profile.NewItem1 = EntryUserPhone.Text;
                    }
                }
                else if (TypeOfClicked == 3)
                {
                    // The email must match the pattern without regard to case, within 250 ms. If
                    // the match times out, the exception goes to the catch block and shows the
                    // "not complete" alert instead of the format error.
                    if (string.IsNullOrEmpty(EntryUserEmail.Text) || !Regex.IsMatch(EntryUserEmail.Text, @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
                    {
                        EntryUserEmail.Focus();
                        isOk = false;
                        if (App.LangID == 1) { Error = "Email Is incorrect"; } else { Error = "البريد الالكتروني غير صحيح"; }
                    }
                    else{ profileClass.profile.NewItem1 = EntryUserEmail.Text; }
                }
                else if (TypeOfClicked == 4)
                {
                    // Rejected when the new and confirm entries differ or when the current or new
                    // entry is empty. An empty confirm entry only passes if the new entry is also
                    // empty, and the empty-new check catches that case.
                    if (string.Equals(EntryUserPasswordnew.Text, EntryUserPasswordFonfirm.Text) == false || string.IsNullOrEmpty(EntryUserPassword.Text) || string.IsNullOrEmpty(EntryUserPasswordnew.Text))
                    {
                        EntryUserPasswordnew.Focus();
                        isOk = false;
                        if (App.LangID == 1) { Error = "Password Is incorrect"; } else { Error = "كلمة المرور غير صحيح"; }
                    }
                    else { profileClass.profile.NewItem1 = EntryUserPassword.Text; profileClass.profile.NewItem2 = EntryUserPasswordnew.Text; profileClass.profile.NewItem3 = EntryUserPasswordFonfirm.Text; }
                }
                else if (TypeOfClicked == 5)
                {
                    // The photo has its own upload and alerts, so for code 5 the rest of this
                    // method is skipped.
                    await UploadImage();
                }
                if (TypeOfClicked != 5)
                {
                    if (isOk == true)
                    {
                        // The spinner runs only while the request is in flight. If UpdateProfile
                        // throws, the catch block turns it off.
                        Loading.IsRunning = true;
                        var ss = await restC.UpdateProfile(profileClass);
                        Loading.IsRunning = false;
                        // A result of 1 means the service accepted the change. Any other value
                        // leaves App and the edit fields as they are, so the user can retry.
                        if (ss == 1)
                        {
                            if (App.LangID == 1)
                            {
                                await DisplayAlert("Confirm !", "Your Update Is Done", "OK");
                            }
                            else { await DisplayAlert(new Language(App.LangID).Confirmation, "تم التعديل", new Language(App.LangID).OK); }
                            // The new value reaches App only once the service has taken it; the
                            // labels are then refreshed from these App values.
                            if (TypeOfClicked == 1) App.UserName = EntryUserName.Text;
                            else if (TypeOfClicked == 2) App.User_phone = EntryUserPhone.Text;
                            else if (TypeOfClicked == 3) App.UserEmail = EntryUserEmail.Text;
                            // All three labels are reset from App, so a field that was not saved
                            // still shows its stored value.
                            UserName.Text = App.UserName; UserPhone.Text = App.User_phone; UserEmail.Text = App.UserEmail;
                            if (TypeOfClicked == 1)
                            {
                                EntryUserName.IsVisible = false; UserName.IsVisible = true; SaveUpdate.IsVisible = false; EditUserName.IsVisible = true;
                            }
                            else if (TypeOfClicked == 2)
                            {
                                EntryUserPhone.IsVisible = false; UserPhone.IsVisible = true; EditUserPhone.IsVisible = true; SaveUpdate.IsVisible = false;
                            }
                            else if (TypeOfClicked == 3)
                            {
                                EntryUserEmail.IsVisible = false; UserEmail.IsVisible = true; EditUserEmail.IsVisible = true; SaveUpdate.IsVisible = false;
                            }
                            else if (TypeOfClicked == 4)
                            {
                                EntryUserPassword.IsVisible = false;EntryUserPasswordnew.IsVisible = false;EntryUserPasswordFonfirm.IsVisible = false; UserPassword.IsVisible = true; EditUserPassword.IsVisible = true; SaveUpdate.IsVisible = false;
                            }
                            else if (TypeOfClicked == 5)
                            {
                                SaveUpdate.IsVisible = false;
                            }
                        }
                        else { if (App.LangID == 1) { await DisplayAlert("Confirm !", "your Update Not Complate", "OK"); } else { await DisplayAlert(new Language(App.LangID).Confirmation, " لم يتم التعديل", new Language(App.LangID).OK); } }
                    }
                    else
                    {
                        // Validation errors do not contact the service. The message comes from the
                        // branch above, while the title and button text come from Language.
                        await DisplayAlert(new Language(App.LangID).Confirmation, Error, new Language(App.LangID).OK);
                    }
                }

            }
            catch (Exception ex)
            {
                // Also reached when validation or the request throws, so the spinner never stays
                // on after an error.
                Loading.IsRunning = false;
                await UpdateNotDone();
            }
        }

        /// <summary>
        /// Uses the English text when LangID is 1 and the Language-based text for any other value.
        /// It returns the dialog task so callers can await it.
        /// </summary>
        Task UpdateNotDone()
        {
            return App.LangID == 1 ? DisplayAlert("Confirm !", "your Update Not Complate", "OK") : DisplayAlert(new Language(App.LangID).Confirmation, " لم يتم التعديل", new Language(App.LangID).OK);
        }

        private async void Add_Phote_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The save button and code 5 are set before the user chooses a source. Cancelling
                // therefore still leaves the photo save armed with whatever _mediaFile already
                // holds.
                SaveUpdate.IsVisible = true;
                TypeOfClicked = 5;
                // The returned text is compared against the Camera and Fromstudio labels. Cancel
                // or any other result matches neither branch.
                var action = await DisplayActionSheet(new Language(App.LangID).Choose, new Language(App.LangID).Cancel, "", new Language(App.LangID).Camera, new Language(App.LangID).Fromstudio);
                MediaClass mediaClass = new MediaClass();
                if (action.Equals(new Language(App.LangID).Camera))
                {
                    _mediaFile= await mediaClass.TakePhoto();
                    // The factory calls GetStream each time the image source loads, so the preview
                    // reads the file again instead of sharing the upload stream.
                    UserImage.Source = ImageSource.FromStream(() =>
                    {
                         return _mediaFile.GetStream();
                    });
                }
                else if (action.Equals(new Language(App.LangID).Fromstudio))
                {
                   _mediaFile=await mediaClass.Browse_Photo();
                    UserImage.Source = ImageSource.FromStream(() =>
                    {
                        return _mediaFile.GetStream();
                    });
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Uploads the chosen photo, then records the returned path through the profile update.
        /// App.UserImage changes only after both calls succeed; a failure of either shows the
        /// "not complete" alert. It does nothing when no photo was chosen.
        /// </summary>
        private async Task UploadImage()
        {
            if (_mediaFile != null)
            {
                using MultipartFormDataContent multipartFtomdatacontent = new MultipartFormDataContent();
                // The field name and file name are sent wrapped in literal quote characters.
                multipartFtomdatacontent.Add(new StreamContent(_mediaFile.GetStream()), "\"file\"", "\"" + _mediaFile.Path + "\"");
                using HttpClient client = new HttpClient();
                var request = new RestClient.RestClient_API().url + "api/UploadImage/UploadImage";
                using var response = await client.PostAsync(request, multipartFtomdatacontent);
                string ss = await response.Content.ReadAsStringAsync();
                // The reply is expected to look like "00$images/a.jpg". With the quotes removed,
                // splitting on '$' gives "00" as the status and "images/a.jpg" as the path.
                ss = ss.Replace("\"", "");
                string[] Result = ss.Split('$');
                // Any status other than "00" counts as a failed upload. A "00" reply without '$'
                // makes Result[1] throw, which reaches the caller's catch block.
                if (Result[0].Equals("00"))
                {
                    ImagePath = Result[1];
                    RestClient.RestClient_API restC = new RestClient.RestClient_API();
                    ProfileClass profileClass = new ProfileClass();
                    profileClass.profile = new ProfileClassData();
                    profileClass.profile.ProcessID = TypeOfClicked.ToString();
                    profileClass.profile.UserId = App.UserId;
                    // The upload and the profile change are two separate requests, and the second
                    // one sends the stored path with ProcessID "5".
                    profileClass.profile.NewItem1 = ImagePath;
                    Loading.IsRunning = true;
                    var ss1 = await restC.UpdateProfile(profileClass);
                    Loading.IsRunning = false;
                    if (ss1 == 1)
                    {
                        // The App image path is updated only when both requests have succeeded, so
                        // a failed second step keeps the old picture path.
                        App.UserImage = ImagePath;
                        await DisplayAlert("Confirm !", "Your Update Is Done", "OK"); SaveUpdate.IsVisible = false;
                    }
                    else await UpdateNotDone();
                }
                else await UpdateNotDone();
            }
        }
    }
}
