using System;
using Travel.Helpers;
using Travel.Stubs;
using Travel.Stubs.Device;
using Xamarin.Forms;

namespace Travel.Droid
{
    /// <summary>The Android start: sets the platform up, registers the head's services, then loads the app.</summary>
    public class MainActivity
    {
        /// <summary>Starts the app on a phone whose private folder is the given one.</summary>
        public static Phone Start(string folder)
        {
            var phone = new Phone(folder);
            phone.Run(() =>
            {
                DependencyService.Register<IMessage, MessageAndroid>();
                DependencyService.Register<IGPS, GPSAndroid>();
                App.ScreenWidth = Phone.ScreenWidth;
                App.ScreenHeight = Phone.ScreenHeight;
                App.SetTodoItemManager(new DBManager(ParseHelper.Default));
                phone.Load(new App());
            });
            return phone;
        }

        public static void Main(string[] args)
        {
            var phone = Start(Environment.GetEnvironmentVariable("TRAVEL_DEVICE_DIR") ?? ".device");
            phone.RunConsole(Console.In, Console.Out);
        }
    }

    /// <summary>A long toast.</summary>
    public class MessageAndroid : IMessage
    {
        public void LongAlert(string message)
        {
            DeviceState.Raise("toast " + message);
        }
    }

    /// <summary>The location switch; enabling it takes the user to the location settings, where they turn it on.</summary>
    public class GPSAndroid : IGPS
    {
        public bool CheckGPS()
        {
            return DeviceState.GpsEnabled;
        }

        public void EnableGPS()
        {
            DeviceState.Raise("location settings opened");
            DeviceState.GpsEnabled = true;
        }
    }
}
