// Part of the stand-ins for the device's outside plug-ins: the state of the phone they read and
// change (its folder, GPS, network, dialer, gallery). The device stand-in sets it and shows its events.
using System;

namespace Travel.Stubs
{
    public static class DeviceState
    {
        /// <summary>The app's private folder on the device (Preferences live there).</summary>
        public static string Folder { get; set; } = ".device";
        public static double Latitude { get; set; } = 15.5007;
        public static double Longitude { get; set; } = 32.5599;
        public static bool GpsEnabled { get; set; } = true;
        public static bool IsConnected { get; set; } = true;
        /// <summary>The picture the gallery and the camera hand back; null means the user cancelled.</summary>
        public static string PhotoPath { get; set; }

        /// <summary>Things the phone itself does (a call, a toast), for the screen to show.</summary>
        public static event Action<string> Event;

        public static void Raise(string text)
        {
            Event?.Invoke(text);
        }
    }
}
