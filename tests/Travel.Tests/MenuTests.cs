/*
 * Drives the side menu of a signed-up app: each test gets a fresh AppOnPhone through SignedUpOn,
 * taps a menu row, works the screen by tapping, typing and answering alerts, and then checks both
 * the returned screen text and the rows the shared AppOnPhone.Server holds.
 */
using Xunit;

namespace Travel.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Signs up, opens the menu and taps the given row, handing back the phone digits so tests
        /// can rebuild the stored number as "249" plus digits.
        /// </summary>
        static AppOnPhone SignedUpOn(string menuRow, out string digits)
        {
            var app = new AppOnPhone();
            digits = app.SignUp();
            app.Phone.Menu();
            app.Tap(menuRow);
            return app;
        }

        [Fact]
        public void FeedbackIsSentToTheBookingService()
        {
            using var app = SignedUpOn("ملاحظات واقترحات", out string digits);
            // The first Send, before a type is picked, only raises an alert; the type is picked
            // afterwards.
            Assert.Contains("ALERT تاكيد : اختار نوع الملاحظة", app.Tap("button \"Send\""));
            app.Answer(AppOnPhone.OK);
            app.Phone.Pick(app.Phone.Find("picker"), "suggestion");
            app.Type("editor", "More rickshaws at night, please");
            Assert.Contains("ALERT تاكيد : تم الارسال", app.Tap("button \"Send\""));
            Assert.Contains("اطلب الان", app.Answer(AppOnPhone.OK));
            Assert.Contains(AppOnPhone.Server["Complaints"].AsArray(), c => (string)c["Type"] == "suggestion" && (string)c["complaintBody"] == "More rickshaws at night, please");
        }

        [Fact]
        public void TheProfileChangesTheNameChecksThePhoneAndUploadsAPhoto()
        {
            using var app = SignedUpOn("ملفي الشخصي", out string digits);
            app.Tap("label \"Sara\"");
            app.Type("entry () \"Sara\"", "Sara Omer");
            Assert.Contains("ALERT التأكيد !: تم التعديل", app.Tap("Save Update"));
            Assert.Contains("label \"Sara Omer\"", app.Answer(AppOnPhone.OK));
            app.Tap("label \"249" + digits + "\"");
            app.Type("entry () \"249" + digits + "\"", "0912");
            // Four digits are rejected with an alert, and the check below finds the stored phone
            // unchanged while the earlier name edit is kept.
            Assert.Contains("يجب الرقم يكون 10 خانات", app.Tap("Save Update"));
            app.Answer(AppOnPhone.OK);
            var users = AppOnPhone.Server["Users"].AsArray();
            Assert.Contains(users, u => (string)u["Phone"] == "249" + digits && (string)u["UserName"] == "Sara Omer");

            string photo = Path.Combine(app.Folder, "me.png");
            // Eight fixed bytes are enough here; the test only compares them with what the server
            // returns for the uploaded path.
            File.WriteAllBytes(photo, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            app.Phone.Photo(photo);
            Assert.Contains("SHEET اختار", app.Tap("Change Photo"));
            app.Answer("من الاستوديو");
            Assert.Contains("ALERT Confirm !: Your Update Is Done", app.Tap("Save Update"));
            string image = (string)AppOnPhone.Server["Users"].AsArray().Single(u => (string)u["Phone"] == "249" + digits)["Image"];
            Assert.StartsWith("uploads/", image);
            var uploaded = new HttpClient().GetByteArrayAsync(Environment.GetEnvironmentVariable("TRAVEL_BOOKING_URL") + image).Result;
            Assert.Equal(File.ReadAllBytes(photo), uploaded);
        }

        [Fact]
        public void CallUsDialsTheServiceNumber()
        {
            using var app = SignedUpOn("اتصل بنا", out _);
            Assert.Contains("DEVICE call 5555", app.Tap("اتصل بنا"));
        }
    }
}
