// Stand-in for the parts of Xamarin.Essentials the app calls: the served package's netstandard
// build throws NotImplementedInReferenceAssembly for them. Preferences and SecureStorage persist
// to files of their own in the device folder (Travel.Stubs.DeviceState.Folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Travel.Stubs;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object gate = new object();
        const string FileName = "preferences.json";

        static Dictionary<string, string> Load(string path)
        {
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        internal static string Read(string key, string file = FileName)
        {
            lock (gate)
                return Load(Path.Combine(DeviceState.Folder, file)).TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>Stores the value in the file; a null value removes the key.</summary>
        internal static void Write(string key, string value, string file = FileName)
        {
            lock (gate)
            {
                var path = Path.Combine(DeviceState.Folder, file);
                var all = Load(path);
                if (value == null) all.Remove(key); else all[key] = value;
                Directory.CreateDirectory(DeviceState.Folder);
                File.WriteAllText(path, JsonConvert.SerializeObject(all));
            }
        }

        public static string Get(string key, string defaultValue) => Read(key) ?? defaultValue;
        public static bool Get(string key, bool defaultValue) => Read(key) is string v ? bool.Parse(v) : defaultValue;
        public static int Get(string key, int defaultValue) => Read(key) is string v ? int.Parse(v) : defaultValue;
        public static DateTime Get(string key, DateTime defaultValue) => Read(key) is string v ? DateTime.FromBinary(long.Parse(v)) : defaultValue;

        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value.ToString());
        public static void Set(string key, int value) => Write(key, value.ToString());
        public static void Set(string key, DateTime value) => Write(key, value.ToBinary().ToString());
        public static void Remove(string key) => Write(key, null);
    }

    /// <summary>
    /// Stands in for the phone's keystore-backed secure storage: values are kept apart from
    /// Preferences, in a file of their own in the device folder.
    /// </summary>
    public static class SecureStorage
    {
        const string FileName = "securestorage.json";

        public static Task<string> GetAsync(string key) => Task.FromResult(Preferences.Read(key, FileName));

        public static Task SetAsync(string key, string value)
        {
            Preferences.Write(key, value, FileName);
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException { }

    public class Placemark
    {
        public string FeatureName { get; set; }
    }

    /// <summary>This device has no platform geocoder, so the call is not supported.</summary>
    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            throw new FeatureNotSupportedException();
        }
    }
}
