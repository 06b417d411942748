/*
 * Collects a feedback type and text, posts them as a complaint for the current App.UserId through
 * the REST client, and on a result of 1 confirms the send and returns to the main menu.
 */
using System;
using Travel.ModelView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : ContentPage
    {
        public FeedbackPage()
        {
            InitializeComponent();
            // These two strings are the only choices, and the chosen one is sent verbatim as the
            // complaint Type.
            TypeComplaints.Items.Add(
                 "Complaints");
            TypeComplaints.Items.Add(
                 "suggestion");
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Nothing is sent until a type is chosen; a LangID of 1 picks English text, any other
            // value Arabic.
            if (TypeComplaints.SelectedItem == null)
            {
                await DisplayAlert(App.LangID == 1 ? "Note" : "تاكيد ", App.LangID == 1 ? "Select Type of Feedback" : "اختار نوع الملاحظة", new Language(App.LangID).OK);
                return;
            }

            var client = new RestClient.RestClient_API();
            var serviceIn = new Model.complaintIn();
            serviceIn.complaintObj = new Model.complaintInData();
            serviceIn.complaintObj.userid = App.UserId;
            serviceIn.complaintObj.Type = TypeComplaints.SelectedItem.ToString();
            // Body.Text is sent as entered, with no check for empty text.
            serviceIn.complaintObj.complaintBody = Body.Text;

            Loading.IsRunning = true;
            var result = await client.insertNewComplaint(serviceIn);
            Loading.IsRunning = false;
            // Only a result of 1 counts as sent; any other value stops the spinner and leaves the
            // page with no message.
            if (result == 1)
            {
                if (App.LangID == 1)
                {
                    await DisplayAlert("Note", "Your Feedback has been Send ", "OK");
                }
                else
                {
                    await DisplayAlert("تاكيد ", "تم الارسال", "تم");


                }

                Device.BeginInvokeOnMainThread(() => {
                    new Functions().GoToMainMenu();
                });


            }


        }
    }
}
