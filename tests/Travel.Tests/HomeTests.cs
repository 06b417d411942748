/*
 * Drives a freshly started phone through the home map and checks the text of the screens it draws,
 * with a new AppOnPhone and a sign-up in each test. The fare checks compare the app's figures with
 * the route length asked straight from the map service through RouteKm, and Label reads the number
 * shown under a caption. Fixed coordinates stand for places the map service names, such as
 * 15.5895,32.5532 for Airport Road.
 */
using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Travel.Tests
{
    public class HomeTests
    {
        /// <summary>The route length in km that the map service gives, as the app rounds it.</summary>
        static double RouteKm(double lat1, double lon1, double lat2, double lon2)
        {
            // Invariant formatting keeps a decimal point in the coordinates whatever the machine's
            // culture; a decimal comma would clash with the comma between latitude and longitude.
            string url = FormattableString.Invariant($"{Environment.GetEnvironmentVariable("TRAVEL_GEOAPIFY_URL")}v1/routing?waypoints={lat1},{lon1}|{lat2},{lon2}&mode=drive");
            var route = new HttpClient().GetFromJsonAsync<JsonNode>(url).Result;
            // Converts metres to kilometres rounded to two places, so 3456 m gives 3.46. The fare
            // test needs exactly this rounding for Assert.Equal to match the app.
            return Math.Round((int)route["features"][0]["properties"]["distance"] / 1000.0, 2);
        }

        static double Label(string screen, string after)
        {
            var lines = screen.Split('\n').ToList();
            int at = lines.FindIndex(l => l.Contains(after));
            // The value is the first quoted number on the line after the first line holding the
            // caption. If no such number is there, the match is empty and double.Parse throws.
            return double.Parse(Regex.Match(lines[at + 1], "\"([0-9.]+)\"").Groups[1].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void TheHomeMapShowsTheOnlineCarsAndThePickupFoundForTheDevice()
        {
            using var app = new AppOnPhone();
            app.SignUp("Mona");
            string screen = app.Screen;
            foreach (var car in new[] { "Rickshaw Bajaj", "Rickshaw TVS", "Toyota Corolla", "Hyundai Accent", "Toyota Hiace", "Mercedes E200" })
                Assert.Contains("pin \"" + car + "\"", screen);
            Assert.DoesNotContain("Nissan Sunny", screen);
            Assert.Contains("search (اختر مكان البداية) \"Al Mashtal Street, Khartoum\"", screen);
            Assert.Contains("pin \"Mona\" 15.5007,32.5599", screen);
        }

        [Fact]
        public void PlacesChosenOnTheMapOrBySearchFillTheHomeFields()
        {
            using var app = new AppOnPhone();
            app.SignUp();
            Assert.Contains("\"Airport Road, Khartoum\"", app.ChooseOnMap(AppOnPhone.Destination, 15.5895, 32.5532));
            app.Tap(AppOnPhone.Pickup);
            // A tap at 30.04,31.23, far from the other points, must raise an alert, and the alert
            // has to be answered before the pickup search can be used.
            Assert.Contains("ALERT Note !: Now We  Support Sudan Just", app.Phone.MapTap(app.Phone.Find("] map "), 30.04, 31.23));
            app.Answer("Ok");
            app.Tap("search ()");
            app.Type("search", "nile");
            app.Tap("Nile Street");
            Assert.Contains("search () \"Nile Street, Khartoum\"", app.Screen);
            string home = app.Tap("تاكيد الموقع");
            Assert.Contains("search (اختر مكان البداية) \"Nile Street, Khartoum\"", home);
            Assert.Contains("\"Airport Road, Khartoum\"", home);
        }

        [Fact]
        public void OrderNowNeedsADestination()
        {
            using var app = new AppOnPhone();
            app.SignUp();
            Assert.Contains("DEVICE toast من فضلك حدد الوجهة", app.Tap("اطلب الان"));
            Assert.DoesNotContain("اختار الخدمة", app.Screen);
        }

        [Fact]
        public void TheFareIsTheStartPricePlusTheKilometrePriceOfTheRouteFromAChosenPickup()
        {
            using var app = new AppOnPhone();
            app.SignUp();
            app.Tap(AppOnPhone.Pickup);
            app.Phone.MapTap(app.Phone.Find("] map "), 15.6103, 32.5296);
            // The second tap draws the alert and must leave the first pickup in place, because the
            // route below is measured from 15.6103,32.5296.
            app.Phone.MapTap(app.Phone.Find("] map "), 30.04, 31.23);
            app.Answer("Ok");
            app.Tap("تاكيد الموقع");
            app.ChooseOnMap(AppOnPhone.Destination, 15.5895, 32.5532);
            string services = app.Tap("اطلب الان");
            foreach (var service in new[] { "ركشة", "تاكسي", "أمجاد", "ليموزين" })
                Assert.Contains("label \"" + service + "\"", services);
            string fare = app.Tap("تاكسي");
            double km = RouteKm(15.5895, 32.5532, 15.6103, 32.5296);
            Assert.Equal(km, Label(fare, "المسافة الكلية"));
            // With a 4.2 km route the expected fare is 100 + 25 × 4.2 = 205. The price list test
            // reads the same 100 and 25 from the taxi row.
            Assert.Equal(Math.Round(100 + 25 * km, 2), Label(fare, "المبلغ الكلي"));
        }

        [Fact]
        public void ADestinationChangedOnTheFarePageComesBackToIt()
        {
            using var app = new AppOnPhone();
            app.SignUp();
            app.ChooseOnMap(AppOnPhone.Destination, 15.5895, 32.5532);
            app.Tap("اطلب الان");
            app.Tap("تاكسي");
            // The destination field now shows the airport's name. The new point must come back to
            // the fare page, and the distance must run from it to 15.5007,32.5599, the point the
            // first test expects for the user's pin.
            string fare = app.ChooseOnMap("Airport Road, Khartoum", 15.6103, 32.5296);
            Assert.Contains("label \"Nile Street, Khartoum\"", fare);
            Assert.Equal(RouteKm(15.6103, 32.5296, 15.5007, 32.5599), Label(fare, "المسافة الكلية"));
        }

        [Fact]
        public void OnlyTheNearestFreeCarsOfTheServiceAreOffered()
        {
            using var app = new AppOnPhone();
            app.SignUp();
            var rows = AppOnPhone.Rows(app.OfferedCars("ركشة"));
            Assert.Equal(2, rows.Count);
            Assert.Contains("Rickshaw Bajaj", rows[0]);
            Assert.Contains("Rickshaw TVS", rows[1]);
            // The two Backs leave the car list and then the fare page, returning to the service
            // list.
            app.Phone.Back();
            app.Phone.Back();
            app.Tap("ليموزين");
            Assert.Contains("DEVICE toast لا يوجد موتر", app.Tap("تأكيد الحجز"));
        }

        [Fact]
        public void ThePriceListShowsEveryService()
        {
            using var app = new AppOnPhone();
            app.SignUp();
            var rows = AppOnPhone.Rows(app.Tap("toolbar: أجرة"));
            Assert.Equal(4, rows.Count);
            Assert.Contains("تاكسي", rows[1]);
            Assert.Contains("100", rows[1]);
            Assert.Contains("25", rows[1]);
        }

        [Fact]
        public void EnglishChosenInSettingsRebuildsTheAppInEnglish()
        {
            using var app = new AppOnPhone();
            app.SignUp();
            app.Phone.Menu();
            app.Tap("الاعدادات");
            Assert.Contains("SHEET اختار اللغة", app.Tap("اللغة"));
            // Answering the language sheet returns the rebuilt home. The toast and the menu row
            // then check that texts beyond the home fields have switched to English too.
            string home = app.Answer("انجليزي");
            Assert.Contains("search (choose your pickup place)", home);
            Assert.Contains("button \"Order Now\"", home);
            Assert.Contains("DEVICE toast Please choose your destination", app.Tap("Order Now"));
            app.Phone.Menu();
            Assert.Contains("row \"My Bookings\"", app.Screen);
        }
    }
}
