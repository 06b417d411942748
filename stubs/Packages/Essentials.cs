// Stand-in for the parts of Xamarin.Essentials the app calls: the served package's netstandard
// build throws NotImplementedInReferenceAssembly for them. Preferences persist to a file in the
// device folder (Travel.Stubs.DeviceState.Folder).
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
        static string FilePath => Path.Combine(DeviceState.Folder, "preferences.json");

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        static string Read(string key)
        {
            lock (gate)
                return Load().TryGetValue(key, out var value) ? value : null;
        }

        static void Write(string key, string value)
        {
            lock (gate)
            {
                var all = Load();
                all[key] = value;
                Directory.CreateDirectory(DeviceState.Folder);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(all));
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
