/*
 * Reverse geocoding through three routes: the platform geocoder with fallback text, Google's
 * geocode web service, and Geoapify's reverse endpoint limited to Arabic street results in Sudan.
 * The file also holds plain classes shaped like the Geoapify routing GeoJSON, which Json.NET fills
 * in Functions by matching property names to JSON keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Travel.ModelView
{
    public static class MyGeocoder
    {
        public static async Task<string> GetAddressesForPositionAsync(double lat, double lon)
        {
            try {
                var pos = new Xamarin.Forms.Maps.Position(lat, lon);
                // Keeps the first platform address. No result gives "Unnamed Road , Sudan", and
                // any exception gives "Unnamed Road".
                var addresses = (await new Xamarin.Forms.Maps.Geocoder().GetAddressesForPositionAsync(pos)).ToList();
                string add = "";
                if (addresses.Count > 0)
                {
                    add = addresses[0];
                }
                else
                {
                    add = "Unnamed Road , Sudan";
                }
                return add; 
                
            }
            catch (Exception tt)
            {
                return "Unnamed Road";
            }
        }
        public static async Task<IEnumerable<string>> GetAddressesForPositionAsync(double lat, double lon, string key)
        {
            using var client = new HttpClient();
            // The TRAVEL_GOOGLE_URL environment variable overrides the default host. Nothing is
            // caught here, so HTTP or JSON errors reach the caller.
            var result = string.Format((Environment.GetEnvironmentVariable("TRAVEL_GOOGLE_URL") ?? "https://maps.googleapis.com/") + "maps/api/geocode/json?latlng={0},{1}&key={2}", lat, lon, key);
            var r = JObject.Parse(await client.GetStringAsync(result))["results"];
            var addresses = new List<String>();
            foreach (JToken feature in r)
            {
                // Collects formatted_address from every result, in the order returned.
                addresses.Add((string)feature["formatted_address"]);
            }
            return addresses.AsEnumerable(); ;
        }

        public static async Task<IEnumerable<string>> GetGeoapifyAddressesForPositionAsync(double lat, double lon, string key)
        {

            using var client = new HttpClient();
            // Requests up to 10 Arabic-language results filtered to country code sd. Errors are
            // not caught.
            var result = string.Format((Environment.GetEnvironmentVariable("TRAVEL_GEOAPIFY_URL") ?? "https://api.geoapify.com/") + "v1/geocode/reverse?lat={0}&lon={1}&lang=ar&filter=countrycode:sd&limit=10&apiKey={2}", lat, lon, key);
            var r = JObject.Parse(await client.GetStringAsync(result))["features"];
            var addresses = new List<String>();
            foreach (JToken feature in r)
            {

                // Keeps only results whose result_type is "street", so the list can be empty even
                // when the service returned matches.
                if (((string)feature["properties"]["result_type"]).Equals("street"))
                {
                    addresses.Add((string)feature["properties"]["formatted"]);
                }
            }
            return addresses.AsEnumerable(); ;



        }

      
    }

    /// <summary>
    /// Top level of the routing response. The code in Functions only reads features[0].
    /// </summary>
    public class Rootobject
    {
        public Feature[] features { get; set; }
        public Properties properties { get; set; }
        public string type { get; set; }
    }

    public class Properties
    {
        public string mode { get; set; }
        public Waypoint[] waypoints { get; set; }
    }

    public class Waypoint
    {
        public float lat { get; set; }
        public float lon { get; set; }
    }

    public class Feature
    {
        public string type { get; set; }
        public FeatureProperties properties { get; set; }
        public Geometry geometry { get; set; }
    }

    public class FeatureProperties
    {
        public string mode { get; set; }
        public FeatureWaypoint[] waypoints { get; set; }
        /// <summary>
        /// Route length in metres as a whole number. Getdistance reads the same value through
        /// JObject instead of this property.
        /// </summary>
        public int distance { get; set; }
        public float time { get; set; }
        public Leg[] legs { get; set; }
    }

    public class FeatureWaypoint
    {
        public float[] location { get; set; }
        public int original_index { get; set; }
    }

    public class Leg
    {
        public int distance { get; set; }
        public float time { get; set; }
        public Step[] steps { get; set; }
    }

    public class Step
    {
        public Instruction instruction { get; set; }
        public int from_index { get; set; }
        public int to_index { get; set; }
        public int distance { get; set; }
        public float time { get; set; }
    }

    public class Instruction
    {
        public string text { get; set; }
    }

    public class Geometry
    {
        public string type { get; set; }
        /// <summary>
        /// Holds lines, then points, then [lon, lat]. Stored as float, so each coordinate keeps
        /// about seven significant digits.
        /// </summary>
        public float[][][] coordinates { get; set; }
    }

}
