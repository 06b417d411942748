using System;
using Xamarin.Essentials;

namespace Travel.Config
{
    /// <summary>
    /// The app's stored settings. Each one is the Preferences key of the same name, so code that
    /// reads Preferences directly sees the same value; the password alone is kept in SecureStorage.
    /// </summary>
    public static class Settings
    {
        public static string LangID
        {
            get => Preferences.Get("LangID", "");
            set => Preferences.Set("LangID", value);
        }

        public static string UserName
        {
            get => Preferences.Get("UserName", "");
            set => Preferences.Set("UserName", value);
        }

        public static string Password
        {
            get => SecureStorage.GetAsync("Password").Result ?? "";
            set => SecureStorage.SetAsync("Password", value).Wait();
        }

        public static string AutoLogin
        {
            get => Preferences.Get("AutoLogin", "0");
            set => Preferences.Set("AutoLogin", value);
        }

        public static string HasBooking
        {
            get => Preferences.Get("HasBooking", "0");
            set => Preferences.Set("HasBooking", value);
        }

        public static bool Sent
        {
            get => Preferences.Get("Sent", false);
            set => Preferences.Set("Sent", value);
        }

        public static DateTime RegisterDate
        {
            get => Preferences.Get("RegisterDate", DateTime.MinValue);
            set => Preferences.Set("RegisterDate", value);
        }
    }
}
