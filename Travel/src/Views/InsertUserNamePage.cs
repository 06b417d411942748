/*
 * Saves the user name entered on the page. A blank entry shows a prompt and stops. Otherwise a
 * loading popup covers the page while the name goes to the server profile update and then to the
 * local database, and a result of 1 opens the main menu.
 */
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System.Linq;

namespace Travel.Views
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class InsertUserNamePage : global::Xamarin.Forms.ContentPage
    {
        public InsertUserNamePage()
        {
            InitializeComponent();
            // The image comes from an embedded resource, so this name must match the assembly's
            // resource path.
            background.Source = ImageSource.FromResource("Travel.Images.reg_background.png");
        }
        async void btnNext_Clicked(object sender, EventArgs e)
        {
            var loadingPage = new PopupLoadingPage();
            try
            {

                // A name of only spaces counts as empty.
                if (string.IsNullOrWhiteSpace(EntryUserName.Text))
                {
                    lblMsg.Text = "ادخل اسم المستخدم";
                    EntryUserName.Focus();
                    return;
                }
                // The popup appears only after validation, so the early return needs no cleanup.
                await Navigation.PushPopupAsync(loadingPage);


                var client_ = new RestClient.RestClient_API();

                var p = new Model.ProfileClass();
                p.profile = new Model.ProfileClassData();
                p.profile.ProcessID = "1";
                p.profile.UserId = App.UserId;
                p.profile.NewItem1 = EntryUserName.Text;
                // App.UserName changes before the server call, so it keeps the new name even if
                // the update throws or returns another value.
                App.UserName = EntryUserName.Text;
                var result = await client_.UpdateProfile(p);
                // The local record is updated whatever value the server returned.
                await App._DBmanger.updateUsername(App.UserId, EntryUserName.Text);
                await Navigation.RemovePopupPageAsync(loadingPage);
                // Any other result leaves the user here, with the overlay closed and no message.
                if (result == 1)
                {
                    var fun = new ModelView.Functions();
                    fun.GoToMainMenu();
                }
            }
            catch (Exception)
            {
                // Any failure closes the overlay, if it is still up, and says so in lblMsg.
                if (PopupNavigation.Instance.PopupStack.Contains(loadingPage))
                    await Navigation.RemovePopupPageAsync(loadingPage);
                lblMsg.Text = new ModelView.Language(App.LangID).TryAgain;
            }
        }
    }
}
