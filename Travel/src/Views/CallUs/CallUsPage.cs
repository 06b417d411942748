/*
 * Shows a page with an embedded background image and a button handler that opens the phone dialer
 * for a fixed number.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Travel.Views.CallUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CallUsPage : ContentPage
    {
        public CallUsPage()
        {
            InitializeComponent();
        	// Must follow InitializeComponent, which creates backGround from the XAML.
        	backGround.Source = ImageSource.FromResource("Travel.Images.reg_background.png");

        }

        void CallUS_Clicked(object sender, EventArgs e)
        {
            try { 
                var phoneDialer = Plugin.Messaging.CrossMessaging.Current.PhoneDialer;
                // The call is placed only when the device reports it can dial; otherwise the tap
                // does nothing.
                if (phoneDialer.CanMakePhoneCall)
                {
                    phoneDialer.MakePhoneCall("5555");
                }
         }
            catch (Exception ex) { }
        }
    }
}
