using System.Net.Http.Json;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Travel.Tests
{
    /// <summary>
    /// The app started as the Android head starts it, on a fresh device stand-in of its own: each
    /// phone loads the app and its libraries anew, so no static state passes from one to another.
    /// Needs the servers of stubs/run.sh and the settings it exports.
    /// </summary>
    public sealed class AppOnPhone : IDisposable
    {
        static readonly HttpClient http = new HttpClient();
        static readonly Random random = new Random();
        public readonly string Folder;
        public dynamic Phone;

        public AppOnPhone(string folder = null)
        {
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "travel-phone-" + Guid.NewGuid().ToString("N"));
            var head = new PhoneContext().LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "TravelDroid.dll"));
            Phone = head.GetType("Travel.Droid.MainActivity").GetMethod("Start").Invoke(null, new object[] { Folder });
        }

        public string Screen => Phone.Screen;
        public string Tap(string text) => Phone.Tap(text);
        public string Type(string text, string value) => Phone.Type(text, value);
        public string Answer(string button) => Phone.Answer(button);
        public string Wait(double seconds) => Phone.Wait(seconds);

        public void Dispose() => Phone.Quit();

        /// <summary>Loads the app's assemblies apart from the tests'; the framework stays shared.</summary>
        class PhoneContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                bool framework = name.Name.StartsWith("System.") || name.Name.StartsWith("Microsoft.");
                return !framework && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        public static string NewPhoneDigits() => "9" + random.Next(10000000, 99999999);

        /// <summary>The code the booking service "sent by SMS" to a phone, read from its log.</summary>
        public static string Code(string phone)
        {
            using var log = new FileStream(Environment.GetEnvironmentVariable("TRAVEL_SERVER_LOG"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var text = new StreamReader(log, Encoding.UTF8).ReadToEnd();
            return Regex.Matches(text, "SMS to " + phone + ": (\\d+)").Last().Groups[1].Value;
        }

        /// <summary>Ten minutes on: the registration time the phone stored is older than five minutes.</summary>
        public static void TenMinutesOn(string folder)
        {
            var preferences = Path.Combine(folder, "preferences.json");
            var stored = JsonNode.Parse(File.ReadAllText(preferences));
            stored["RegisterDate"] = DateTime.Now.AddMinutes(-10).ToBinary().ToString();
            File.WriteAllText(preferences, stored.ToJsonString());
        }

        /// <summary>The list rows on a screen, in order.</summary>
        public static List<string> Rows(string screen) => screen.Split('\n').Where(l => l.Contains("] row ")).ToList();

        public static JsonNode Server => http.GetFromJsonAsync<JsonNode>(Environment.GetEnvironmentVariable("TRAVEL_BOOKING_URL") + "state").Result;

        static HttpRequestMessage ParseRequest(HttpMethod method, string path)
        {
            var request = new HttpRequestMessage(method, Environment.GetEnvironmentVariable("TRAVEL_PARSE_URL") + path);
            request.Headers.Add("X-Parse-Application-Id", "YOUR_PARSE_APPLICATION_ID");
            request.Headers.Add("X-Parse-Windows-Key", "YOUR_PARSE_CLIENT_KEY");
            return request;
        }

        /// <summary>The rows of a Parse class that have the given key and value.</summary>
        public static JsonArray ParseRows(string className, string key, string value)
        {
            var where = Uri.EscapeDataString(new JsonObject { [key] = value }.ToJsonString());
            var reply = http.Send(ParseRequest(HttpMethod.Get, "classes/" + className + "?where=" + where));
            return JsonNode.Parse(reply.Content.ReadAsStream())["results"].AsArray();
        }

        /// <summary>Changes a Requests row as the driver app would.</summary>
        public static void SetRequestStatus(string objectId, string status)
        {
            var request = ParseRequest(HttpMethod.Put, "classes/Requests/" + objectId);
            request.Content = JsonContent.Create(new JsonObject { ["Status"] = status });
            http.Send(request).EnsureSuccessStatusCode();
        }

        public const string Destination = "اختر وجهتك", Pickup = "اختر مكان البداية", OK = "تم";

        /// <summary>Taps a place field, taps the map at a position and confirms the place found there.</summary>
        public string ChooseOnMap(string field, double latitude, double longitude)
        {
            Tap(field);
            Phone.MapTap(Phone.Find("] map "), latitude, longitude);
            return Tap("تاكيد الموقع");
        }

        /// <summary>From the home map: the airport as destination, a service, its fare confirmed; returns the screen after.</summary>
        public string OfferedCars(string service)
        {
            ChooseOnMap(Destination, 15.5895, 32.5532);
            Tap("اطلب الان");
            Tap(service);
            return Tap("تأكيد الحجز");
        }

        /// <summary>From the home map: a destination, a service, the nearest free car of it; returns the new Requests row.</summary>
        public JsonNode Book(string digits, string service = "تاكسي")
        {
            OfferedCars(service);
            Tap("row ");
            Answer(OK);
            return ParseRows("Requests", "UserPhone", "249" + digits).OrderBy(r => (string)r["createdAt"]).Last();
        }

        /// <summary>Registers a new phone number and logs in with its code; returns the digits typed.</summary>
        public string RegisterAndLogIn()
        {
            string digits = NewPhoneDigits();
            Type("رقم التلفون", digits);
            Tap("تسجيل");
            Type("ادخل الكود", Code("249" + digits));
            Tap("تحقق");
            return digits;
        }

        /// <summary>Registers, logs in and names the user: the app is then on its home map.</summary>
        public string SignUp(string name = "Sara")
        {
            string digits = RegisterAndLogIn();
            Type("اسم المستخدم", name);
            Tap("Next");
            return digits;
        }
    }
}
