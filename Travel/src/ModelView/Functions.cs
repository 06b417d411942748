/*
 * Location, parsing and routing helpers for the app's views. Several methods split '#'- or
 * '*'-delimited text into model objects by fixed field position. Routing starts at
 * GetDirectionFromGeoapifyAPI: GeneratePolylineCoordinates turns its JObject into map positions
 * and also stores them in App.GeoPositionList, while Getdistance turns it into a '#'-joined
 * status, kilometres and time string. Geocoding, the permission-gated GPS read, status text,
 * straight-line distance and encoded-polyline decoding stand alone. Many failures end as null,
 * empty or fallback values rather than exceptions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using Plugin.Media;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Travel.Model;
using Travel.Views;
using Travel.Views.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Travel.ModelView
{
    public class Functions
    {

        public async Task<string> GeoCodeAddress(Position pobj_Position)
        {
            
            // Uses the platform geocoder through Xamarin.Forms.Maps and keeps only the first
            // address. With no match, indexing [0] throws ArgumentOutOfRangeException, which is
            // not caught here.
            var addresses = await new Geocoder().GetAddressesForPositionAsync(pobj_Position);
            return addresses.ToList()[0];
         
        }
        public AppConstraintClass GetAppConstraint(string txt) {
            // Expects at least four '#' fields in the order ID, version, update flag and allowed
            // distance. Fewer fields throw IndexOutOfRangeException, and extra fields are ignored.
            string[] arr = txt.Split('#');
            AppConstraintClass ConstraintClass = new AppConstraintClass();
            ConstraintClass.ID = arr[0];
            ConstraintClass.AppVersion = arr[1];
            ConstraintClass.UpDateNessary = arr[2];
            ConstraintClass.AllowDistanse = arr[3];

          return  ConstraintClass;

        }
        public async Task<String> GetLocationName(Position position)
        {
            try {
                // Uses Xamarin.Essentials placemarks and returns the first one's FeatureName. No
                // result, an unsupported platform or any other exception all give null.
                var placemarks = await Geocoding.GetPlacemarksAsync(position.Latitude, position.Longitude);

               return  placemarks?.FirstOrDefault()?.FeatureName;

                }
            catch (FeatureNotSupportedException fnsEx)
            {
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public async Task<CustomPosition> getCurrentLocation()
        {
       
            // Sends the "CkeckGPS" message on the App instance before the permission check, so
            // subscribers run on every call whatever the outcome.
            MessagingCenter.Send((App)Xamarin.Forms.Application.Current, "CkeckGPS");
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync (Permission.Location);
                if (status != PermissionStatus.Granted)
                {
                    // The explanatory alert appears only when the platform says a rationale should
                    // be shown, and always before the request dialog.
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Need location", "Gunna need that location", "OK");
                    }

                    // If the result lacks the Location key, status keeps its earlier non-granted
                    // value and the method falls through to the denial branch.
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                    //Best practice to always check that the key exists
                    if (results.ContainsKey(Permission.Location))
                        status = results[Permission.Location];
                }

                if (status == PermissionStatus.Granted)
                {
                    var locator = CrossGeolocator.Current;
                    // Coordinates are stored as strings via ToString, so their format follows the
                    // current culture.
                    locator.DesiredAccuracy = 50;
                    var position = await locator.GetPositionAsync(-1, null, false);
                    var p = new CustomPosition();
                    p.Latitude = position.Latitude.ToString();
                    p.Longitude = position.Longitude.ToString();
                    return p;

                }
                else if (status != PermissionStatus.Unknown)
                {
                    // Unknown status gives no alert. Every non-granted path, and any exception,
                    // ends at the empty CustomPosition below.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Location Denied", "Can not continue, try again.", "OK");

                  
                }
            }
            catch (Exception ex)
            {
            }
            // Fallback result with its fields left at their defaults, so callers must check the
            // fields to tell a failed read from a real one.
            return new CustomPosition();
        }

        public UserCar GetUserCar(string txt)
        {
            
                UserCar car = new UserCar();

                // Expects at least five '#' fields: number, name, seats, per-km price and base
                // price. Fewer throw IndexOutOfRangeException.
                string[] arr = txt.Split('#');
                car.Car_No = arr[0];
                car.Car_Name = arr[1];
                car.Car_seat = arr[2];
                car.KMPrice = arr[3];
                car.FromPrice = arr[4];



                return car;
            
        
        }
        public List<paramterValue> GetCarTypeList(string txt)
        {
            List<paramterValue> carlist = new List<paramterValue>();

            // Records are separated by '*'. Empty pieces, such as the one after a trailing '*',
            // are skipped. Each record needs at least seven '#' fields, since index 6 is read.
            string[] arr = txt.Split('*');
            foreach(string c in arr)
            {
                if (!string.IsNullOrEmpty(c))
                {
                    string[] arr2 = c.Split('#');



                    paramterValue s = new paramterValue();
                    // Example: the record "3#L1#Sedan#10#img#x#500" gives value "3" and Address
                    // "L1 - Sedan", two line breaks, then " From : 500 SDG".
                    s.Address = arr2[1] + " - " + arr2[2] + "\n\n From : " + arr2[6] + " SDG";
                    s.value = arr2[0];
                    s.ArabicLabel = arr2[1];
                    s.EnglishLabel = arr2[2];
                    s.KMprice = arr2[3];
                    s.Url = arr2[4];
                    s.FromPrice = arr2[6];

                    carlist.Add(s);
                }


            }
            



            return carlist;

        }
        public async Task<string> getAddessfromPoint(double lag, double log)
        {
        
         
                var geoCoder = new Geocoder();
                var position = new Position(lag, log); // Latitude, Longitude
                var Address = await geoCoder.GetAddressesForPositionAsync(position);
                string add = "";
                // Joins every returned address with no separator. An empty result gives an empty
                // string, and geocoder exceptions are not caught.
                foreach (var a in Address )
                {
                    add = add + a;
                }
                return add;
            
        }
        public string getStatusString(int x) {
            // -1 is mapped to 7, so it shows the rejected text. Any other value outside 0..7
            // throws IndexOutOfRangeException.
            if (x == -1)
            {
                x = 7;
            }
            string[] e = { "", "Regust Is Done", "Accepted Requst", "Going To Customer " , "Trip Started" , "Trip Ended" , "Trip Canceled", "Trip Rejected" };
            string[] a = { "", "تم الطلب", "تم قبول الطلب", "في الطريق الي الزبون","تم بدء الرحلة", "تم إنهاء الرحلة", "تم إلغاء الرحلة" , "تم رفض الرحلة" };
            // LangID 1 picks the English table. Every other value picks the Arabic table, whose
            // entries line up index by index with the English ones.
            if (App.LangID == 1) { return e[x]; } else { return a[x]; }
        }
        public void GoToMainMenu()
        {
            MainPageCS MP = new MainPageCS();
            Application.Current.MainPage.SetValue(NavigationPage.BarBackgroundColorProperty, Xamarin.Forms.Color.FromHex("#572fac"));
            // Replaces the root page with a new MainPageCS, which drops the whole current
            // navigation stack.
            Application.Current.MainPage = MP;
        
        }


        /// <summary>
        /// Uses the spherical law of cosines. Worked example: two points on the equator one degree
        /// of longitude apart give cos 1° → Acos → 1°, then ×60×1.1515 ≈ 69.09 miles. 'K' turns
        /// this into ≈111.19 km and 'N' into ≈60.0 nautical miles. Any other unit character leaves
        /// miles.
        /// </summary>
        public double distance(double lat1, double lon1, double lat2, double lon2, char unit)
        {
            double theta = lon1 - lon2;
            double dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));
            // Rounding can push the sum for two equal points just above 1, where Acos gives NaN.
            dist = Math.Acos(Math.Min(dist, 1));
            dist = rad2deg(dist);
            // 60 nautical miles per degree, times 1.1515 miles per nautical mile, gives statute
            // miles.
            dist = dist * 60 * 1.1515;
            if (unit == 'K')
            {
                dist = dist * 1.609344;
            }
            else if (unit == 'N')
            {
                dist = dist * 0.8684;
            }
            return (dist);
        }
        private double deg2rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }
        private double rad2deg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }

        public class GeoPosition
        {
            /// <summary>
            /// The parameterless constructor starts at 0,0.
            /// </summary>
            public GeoPosition() { Latitude = 0; Longitude = 0; }

            public GeoPosition(double latitude, double longitude)
            {
                Latitude = latitude;
                Longitude = longitude;
            }

            public double Latitude { get; set; }
            public double Longitude { get; set; }
        }

        public async Task<List<Position>> GeneratePolylineCoordinates(string FormPlace, string ToPlace)
        {
            List<Position> GeoPositionList = new List<Position>();
            List<JObject> DirectionResponseList = new List<JObject>();

            

            // This call is outside the try, but it returns null instead of throwing. A null then
            // fails at ToString below, so the catch returns an empty list and App.GeoPositionList
            // keeps its previous value.
            var DirectionResponse = await GetDirectionFromGeoapifyAPI(FormPlace, ToPlace);
            try
            {
                
                
                Rootobject obj = JsonConvert.DeserializeObject<Rootobject>(DirectionResponse.ToString());

                // Geometry is a list of lines, one per route leg, each a list of [lon, lat] pairs.
                // They are flattened into one list with the order swapped to Position(lat, lon).
                foreach (var dt in obj.features[0].geometry.coordinates)
                {
                    foreach (var dt2 in dt)
                    {
                        GeoPositionList.Add(new Position(dt2[1], dt2[0]));
                    }

                }
                // Shared with the rest of the app, so this overwrites whatever route was stored
                // before.
                App.GeoPositionList = GeoPositionList;
            }
            catch (Exception e)
            {

            }

            return GeoPositionList;

        }

        public async Task<string> Getdistance(string FormPlace, string ToPlace )
        {
            string distance = "";
            List<Position> GeoPositionList = new List<Position>();
            List<JObject> DirectionResponseList = new List<JObject>();

           try
            {
                var DirectionResponse = await GetDirectionFromGeoapifyAPI(FormPlace, ToPlace);
                if (DirectionResponse != null)
                {
                    DirectionResponseList.Add(DirectionResponse);
                }

                Rootobject obj= JsonConvert.DeserializeObject<Rootobject>(DirectionResponse.ToString());
             
               
                foreach (var dt in obj.features[0].geometry.coordinates)
                {
                    foreach (var dt2 in dt)
                    {
                        GeoPositionList.Add(new Position(dt2[0], dt2[1]));
                    }

                }

                // The route length in metres is read through the JObject and converted to km with
                // two decimals using decimal rounding. For example, 12346 gives 12.35.
                decimal distanceInKm = Math.Round(decimal.Parse((string)DirectionResponse["features"][0]["properties"]["distance"]) / 1000m, 2);
                var time = DirectionResponse["features"][0]["properties"]["time"];
                    
                // Result format is "1#km#time", with time written as the raw JSON value. Any
                // failure, including a null response, gives "-1# #" instead, so callers split on
                // '#' and test the first field.
                distance = "1#" + distanceInKm.ToString() + "#" + time;
                
            }
            catch (Exception tt)
            {
                distance = "-1# #";
            }
            return distance;

        }

        /// <summary>
        /// Decodes the encoded polyline format. Each value is a delta from the previous point,
        /// stored as 5-bit chunks offset by 63, with bit 32 meaning more chunks follow. The lowest
        /// bit marks a negative value, and results are scaled by 1e5. Example: 'A' (65) gives 2,
        /// which is even, so the latitude rises by 0.00001. '@' (64) gives 1, which is odd, so ~0 =
        /// -1.
        /// </summary>
        public static List<Position> Decode(string encodedPoints)
        {
            if (string.IsNullOrEmpty(encodedPoints))
                throw new ArgumentNullException("encodedPoints");

            var poly = new List<Position>();
            char[] polylinechars = encodedPoints.ToCharArray();
            int index = 0;

            int currentLat = 0;
            int currentLng = 0;
            int next5bits;
            int sum;
            int shifter;

            while (index < polylinechars.Length)
            {
                // calculate next latitude
                sum = 0;
                shifter = 0;
                do
                {
                    next5bits = polylinechars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylinechars.Length);

                // Input that ends right after a latitude drops that last half point instead of
                // reading past the end.
                if (index >= polylinechars.Length)
                    break;

                currentLat += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                //calculate next longitude
                sum = 0;
                shifter = 0;
                do
                {
                    next5bits = polylinechars[index++] - 63;
                    sum |= (next5bits & 31) << shifter;
                    shifter += 5;
                } while (next5bits >= 32 && index < polylinechars.Length);

                if (index >= polylinechars.Length && next5bits >= 32)
                    break;

                currentLng += (sum & 1) == 1 ? ~(sum >> 1) : (sum >> 1);

                poly.Add(new Position(Convert.ToDouble(currentLat) / 1E5, Convert.ToDouble(currentLng) / 1E5));

            }
            return poly;
        }
        #region --Dirction API--
        public static async Task<JObject> GetDirectionFromGoogleAPI(string origin, string destination)
        {
            // The TRAVEL_GOOGLE_URL environment variable overrides the default host. Origin and
            // destination are concatenated into the query exactly as given.
            string BASEURL = (Environment.GetEnvironmentVariable("TRAVEL_GOOGLE_URL") ?? "https://maps.googleapis.com/") + "maps/api/directions/json";
            string URL = BASEURL + "?origin=" + origin + "&destination=" + destination + "&key=" + App.GOOGLE_MAP_API_KEY;

         
            try
            {

                using HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(BASEURL);
                StringContent queryString = new StringContent("{}", Encoding.UTF8, "application/json");
                HttpResponseMessage httpResponse = null;

                try
                {
                    // Sends a POST with an empty JSON body. All parameters travel in the URL.
                    httpResponse = await httpClient.PostAsync(URL, queryString);
                }
                catch (Exception tt)
                {
                    return null;
                }


                // Network failure, empty parsing or invalid JSON all turn into null, so callers
                // get either a parsed object or null and never an exception.
                string Result = await httpResponse.Content.ReadAsStringAsync(); //Get response
                httpResponse.Dispose();

                if (Result != null)
                {
                    try
                    {
                        return JObject.Parse(Result);
                    }
                    catch (Exception tt)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception tt)
            {
                return null;
            }

        }

        public static async Task<JObject> GetDirectionFromGeoapifyAPI(string origin, string destination)
        {
                try
                {
                // The TRAVEL_GEOAPIFY_URL environment variable overrides the default host. The
                // waypoints are the two given strings joined by '|', with driving mode and
                // App.geoapify_APIKey.
                string BASEURL = (Environment.GetEnvironmentVariable("TRAVEL_GEOAPIFY_URL") ?? "https://api.geoapify.com/") + "v1/routing";
                string URL = BASEURL + "?waypoints=" + origin + "|" + destination + "&mode=drive&apiKey=" + App.geoapify_APIKey;
                using var httpClient = new HttpClient();

                StringContent queryString = new StringContent("{}", Encoding.UTF8, "application/json");
                HttpResponseMessage httpResponse = null;
                try
                {
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, URL);
                    // Sends a GET request. A failed request returns null before the body is read,
                    // which is the null that Getdistance and GeneratePolylineCoordinates catch.
                    httpResponse = await httpClient.SendAsync(request);

                }
                catch(Exception ee)
                {
                    return null;
                    }

            

                string Result = await httpResponse.Content.ReadAsStringAsync(); //Get response
                httpResponse.Dispose();
                if (Result != null)
                {
                    try
                    {
                        // Returns the response as parsed, including an error object, so callers
                        // only find missing features when they index into them.
                        return JObject.Parse(Result);
                    }
                    catch (Exception tt)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception tt)
            {
                return null;
            }
        }
        #endregion
    }
}
