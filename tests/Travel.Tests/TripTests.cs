/*
 * Checks booking and following a trip: each test signs up, books through AppOnPhone.Book, and then
 * changes the request on the server with SetRequestStatus to see how the trip page, bill, rating
 * and My Bookings react. Screens are read from the strings Tap, Answer, Wait and Resume return,
 * and server state from Server and ParseRows. Across these tests the status values lead to these
 * screens: 1 after booking, 2 listed as accepted and reopened on resume, 4 hiding the reject
 * button, 5 showing the bill, and 6 after any cancellation.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Travel.Tests
{
    public class TripTests
    {
        /// <summary>
        /// Finds the stored row for a booked request by its OrderID, then keeps the single row with
        /// the same objectId, so it throws if that row is missing or duplicated.
        /// </summary>
        static JsonNode Row(JsonNode request) => AppOnPhone.ParseRows("Requests", "OrderID", (string)request["OrderID"])
            .Single(r => (string)r["objectId"] == (string)request["objectId"]);

        /// <summary>
        /// Cancels from the trip page: confirm with Yes, then pick a reason from the sheet that
        /// opens.
        /// </summary>
        static void Cancel(AppOnPhone app)
        {
            Assert.Contains("ALERT Confirm: Are You sure want Reject Or Cancel ?", app.Tap("رفض الطلب"));
            Assert.Contains("SHEET سبب إلغاء الرحلة", app.Answer("Yes"));
            app.Answer("بجرب التطبيق");
        }

        [Fact]
        public void BookingACarCreatesItsRequestAndOpensTheTripPage()
        {
            using var app = new AppOnPhone();
            string digits = app.SignUp();
            var request = app.Book(digits);
            Assert.Equal("1", (string)request["Status"]);
            Assert.Equal("503", (string)request["DriverID"]);
            Assert.Equal("Salih Musa", (string)request["DriverName"]);
            Assert.Equal("Airport Road, Khartoum", (string)request["determinPlace_name"]);
            Assert.Equal("Al Mashtal Street, Khartoum", (string)request["determinPlace_nameFrom"]);
            // The order is matched by its request's UserID; OrderId is compared through ToString
            // because it is read as a node rather than cast to a string.
            var order = AppOnPhone.Server["Orders"].AsArray().Single(o => (string)o["Request"]["UserID"] == (string)request["UserID"]);
            Assert.Equal((string)request["OrderID"], order["OrderId"].ToString());
            Assert.Equal((string)request["TotalMony"], (string)order["Request"]["TripTotalPrice"]);
            string trip = app.Screen;
            Assert.Contains("label \"Salih Musa\"", trip);
            Assert.Contains("button \"رفض الطلب\"", trip);
            Assert.Contains("DEVICE call 249911000503", app.Tap("btncallus.png"));
            // Wait(20) gives the car pin time to appear at the given coordinates.
            Assert.Contains("pin \"Car\" 15.499,32.558", app.Wait(20));
        }

        [Fact]
        public void TheTripFollowsTheDriverToTheBillAndTheRating()
        {
            using var app = new AppOnPhone();
            string digits = app.SignUp();
            var request = app.Book(digits);
            string id = (string)request["objectId"];
            AppOnPhone.SetRequestStatus(id, "4");
            string started = app.Wait(5);
            Assert.DoesNotContain("رفض الطلب", started);
            // While the trip runs the total is not yet shown as a label; it first appears on the
            // bill.
            Assert.DoesNotContain("label \"" + (string)request["TotalMony"] + "\"", started);
            AppOnPhone.SetRequestStatus(id, "5");
            string bill = app.Wait(5);
            Assert.Contains("اسم السائق   :Salih Musa", bill);
            Assert.Contains("المبلغ الكلي :" + (string)request["TotalMony"], bill);
            string rating = app.Tap("Rating Driver");
            Assert.Contains("label \"اسم السائق Salih Musa\"", rating);
            Assert.Contains("label \"اسم العربة : \"", rating);
            var stars = rating.Split('\n').Where(l => l.Contains("star_outline")).ToList();
            // The number is taken from the text between a star line's first character and its ]:
            // for a line "[17] star_outline" this gives 17, and tapping the fourth star shows 4 /
            // 5.
            Assert.Contains("4 / 5", app.Phone.Tap(int.Parse(stars[3].Substring(1, stars[3].IndexOf(']') - 1))));
            Assert.Contains("ALERT تاكيد : شكرا لتقيمك لسائق", app.Tap("Send Rating"));
            Assert.Contains("اطلب الان", app.Answer(AppOnPhone.OK));
            Assert.Contains(AppOnPhone.Server["Ratings"].AsArray(), r => (int)r["rating"] == 4 && (int)r["driverid"] == 503 && r["userid"].ToString() == (string)request["UserID"]);
        }

        [Fact]
        public void CancellingATripChangesOnlyItsStatus()
        {
            using var app = new AppOnPhone();
            string digits = app.SignUp();
            var request = app.Book(digits);
            Cancel(app);
            Assert.Contains("اطلب الان", app.Screen);
            var row = Row(request);
            // Only Status changes; the driver fields the booking set stay as they were.
            Assert.Equal("6", (string)row["Status"]);
            Assert.Equal("Salih Musa", (string)row["DriverName"]);
            Assert.Equal("503", (string)row["DriverID"]);
            Assert.Equal("249911000503", (string)row["DriverPhone"]);

            // The same driver again within a minute: the booking service waits for the first request.
            app.OfferedCars("تاكسي");
            Assert.Contains("ALERT التأكيد !: تم ارسال طلب سائق", app.Tap("row "));
            // The alert still appears, yet the user's phone has just one request row.
            Assert.Single(AppOnPhone.ParseRows("Requests", "UserPhone", "249" + digits));
        }

        [Fact]
        public void ATripCancelledByTheDriverClosesAndCannotBeReopened()
        {
            using var app = new AppOnPhone();
            string digits = app.SignUp();
            var request = app.Book(digits);
            AppOnPhone.SetRequestStatus((string)request["objectId"], "6");
            Assert.Contains("ALERT التأكيد !: تم إلغاء طلبك من السائق", app.Wait(5));
            Assert.Contains("اطلب الان", app.Answer(AppOnPhone.OK));
            app.Phone.Menu();
            app.Tap("حُجزاتي");
            // The cancelled trip still lists under its driver's name but refuses to open.
            Assert.Contains("ALERT Note !: Not Open Becouse Canceled Or Ended", app.Tap("Salih Musa"));
        }

        [Fact]
        public void ATripFromMyBookingsCancelledByTheDriverGoesBackToThemOnce()
        {
            using var first = new AppOnPhone();
            string digits = first.SignUp();
            var request = first.Book(digits);
            first.Dispose();
            // A fresh start on the same folder later, so the trip is reached from My Bookings
            // instead of straight after booking.
            AppOnPhone.TenMinutesOn(first.Folder);
            using var app = new AppOnPhone(first.Folder);
            app.Phone.Menu();
            app.Tap("حُجزاتي");
            app.Tap("Salih Musa");
            AppOnPhone.SetRequestStatus((string)request["objectId"], "6");
            Assert.Contains("ALERT التأكيد !: تم إلغاء طلبك من السائق", app.Wait(5));
            Assert.Contains("Salih Musa", app.Answer(AppOnPhone.OK));
            // After OK returns to the bookings list, ten more seconds pass with no alert, so the
            // cancellation is reported only once.
            Assert.DoesNotContain("ALERT", app.Wait(10));
        }

        [Fact]
        public void MyBookingsListsTheOrdersAndReopensTheOneTapped()
        {
            using var app = new AppOnPhone();
            string digits = app.SignUp();
            app.Phone.Menu();
            Assert.Contains("label \"لا توجد حجوزات\"", app.Tap("حُجزاتي"));
            app.Phone.Menu();
            app.Tap("الصفحة الرئيسية");
            var taxi = app.Book(digits);
            // Back returns to the home screen so the second booking, with the ركشة type, can
            // start.
            app.Phone.Back();
            app.Book(digits, "ركشة");
            app.Phone.Back();
            AppOnPhone.SetRequestStatus((string)taxi["objectId"], "2");
            app.Phone.Menu();
            var rows = AppOnPhone.Rows(app.Tap("حُجزاتي"));
            Assert.Equal(2, rows.Count);
            Assert.Contains(rows, r => r.Contains("Salih Musa") && r.Contains("تم قبول الطلب"));
            Assert.Contains(rows, r => r.Contains("Ahmed Ali") && r.Contains("تم الطلب"));
            Assert.Contains("label \"Salih Musa\"", app.Tap("Salih Musa"));
            Assert.Contains("DEVICE call 249911000503", app.Tap("btncallus.png"));
            Cancel(app);
            var all = AppOnPhone.ParseRows("Requests", "UserPhone", "249" + digits);
            // Cancelling the reopened taxi trip sets only the 503 row to 6; the 501 row keeps its
            // booking status 1.
            Assert.Equal("6", (string)all.Single(r => (string)r["DriverID"] == "503")["Status"]);
            Assert.Equal("1", (string)all.Single(r => (string)r["DriverID"] == "501")["Status"]);
        }

        [Fact]
        public void ResumingWithAnAcceptedOrderReopensItsTripPage()
        {
            using var app = new AppOnPhone();
            string digits = app.SignUp();
            var request = app.Book(digits);
            app.Phone.Back();
            app.Phone.Sleep();
            // With the request still at status 1 a resume stays on the home screen; only after
            // status 2 does it reopen the trip page.
            Assert.Contains("اطلب الان", app.Phone.Resume());
            AppOnPhone.SetRequestStatus((string)request["objectId"], "2");
            app.Phone.Sleep();
            string trip = app.Phone.Resume();
            Assert.Contains("label \"Airport Road, Khartoum\"", trip);
            Assert.Contains("label \"Salih Musa\"", trip);
            Assert.Contains("button \"رفض الطلب\"", trip);
        }
    }
}
