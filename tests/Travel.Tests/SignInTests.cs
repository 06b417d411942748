/*
 * Covers phone registration and code sign-in, where each AppOnPhone built on an earlier one's
 * Folder starts from what that instance left there. Tests type into fields, tap buttons, read the
 * returned screen text, and check server-side rows through Code, ParseRows and Server, with every
 * stored phone being "249" followed by the typed digits.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Travel.Tests
{
    public class SignInTests
    {
        [Fact]
        public void RegisteringAPhoneSendsACodeAndOpensTheCodePage()
        {
            using var app = new AppOnPhone();
            string digits = AppOnPhone.NewPhoneDigits();
            app.Type("رقم التلفون", digits);
            string screen = app.Tap("تسجيل");
            Assert.Contains("ادخل الكود", screen);
            Assert.NotEmpty(AppOnPhone.Code("249" + digits));
        }

        [Fact]
        public void APhoneThatIsEmptyTooShortOrOfflineIsNotRegistered()
        {
            using var app = new AppOnPhone();
            Assert.Contains("ALERT Note : Plese Fill All Faled", app.Tap("تسجيل"));
            app.Answer("OK");
            string digits = AppOnPhone.NewPhoneDigits();
            // Dropping the first digit gives one digit too few, which the app rejects with its
            // length alert.
            app.Type("رقم التلفون", digits.Substring(1));
            Assert.Contains("يجب الرقم يكون 9 خانات", app.Tap("تسجيل"));
            app.Answer(AppOnPhone.OK);
            app.Phone.Online(false);
            app.Type("رقم التلفون", digits);
            Assert.Contains("تحقق من اتصال الإنترنت", app.Tap("تسجيل"));
            // Both the short and the full attempt end with the digits minus their first character,
            // so this one check covers every attempt made in the test.
            Assert.DoesNotContain(AppOnPhone.Server["Users"].AsArray(), u => ((string)u["Phone"]).EndsWith(digits.Substring(1)));
        }

        [Fact]
        public void TheRightCodeLogsInAndKeepsTheCustomer()
        {
            using var app = new AppOnPhone();
            string digits = AppOnPhone.NewPhoneDigits();
            app.Type("رقم التلفون", digits);
            app.Tap("تسجيل");
            // Appending a digit makes the code wrong, so the first try must fail before the right
            // one is typed.
            app.Type("ادخل الكود", AppOnPhone.Code("249" + digits) + "0");
            Assert.Contains("ALERT حدث خطأ", app.Tap("تحقق"));
            app.Answer(AppOnPhone.OK);
            app.Type("ادخل الكود", AppOnPhone.Code("249" + digits));
            Assert.Contains("اسم المستخدم", app.Tap("تحقق"));
            var customer = AppOnPhone.ParseRows("Customers", "Phone", "249" + digits).Single();
            // The stored password must not contain the code, and the preferences file in the app
            // folder must hold no Password entry.
            Assert.DoesNotContain(AppOnPhone.Code("249" + digits), (string)customer["userPassword"]);
            Assert.Null(JsonNode.Parse(File.ReadAllText(Path.Combine(app.Folder, "preferences.json")))["Password"]);
        }

        [Fact]
        public void NamingTheUserOpensTheHomeMap()
        {
            using var app = new AppOnPhone();
            string digits = app.RegisterAndLogIn();
            Assert.Contains("ادخل اسم المستخدم", app.Tap("Next"));
            app.Type("اسم المستخدم", "Huda");
            Assert.Contains("اطلب الان", app.Tap("Next"));
            Assert.Equal("Huda", (string)AppOnPhone.ParseRows("Customers", "Phone", "249" + digits).Single()["UserName"]);
            Assert.Contains(AppOnPhone.Server["Users"].AsArray(), u => (string)u["Phone"] == "249" + digits && (string)u["UserName"] == "Huda");
        }

        [Fact]
        public void AStartSoonAfterRegisteringOpensTheCodePageAndALaterOneLogsInByItself()
        {
            using var first = new AppOnPhone();
            string digits = AppOnPhone.NewPhoneDigits();
            first.Type("رقم التلفون", digits);
            first.Tap("تسجيل");
            // Disposing the first instance before building the second on the same folder models
            // the app being closed and started again.
            first.Dispose();
            using var second = new AppOnPhone(first.Folder);
            Assert.Contains("ادخل الكود", second.Screen);
            second.Type("ادخل الكود", AppOnPhone.Code("249" + digits));
            second.Tap("تحقق");
            second.Type("اسم المستخدم", "Sara");
            second.Tap("Next");
            second.Dispose();
            // TenMinutesOn is applied to the folder between the second and third starts; the third
            // start is then expected on the home screen without any code.
            AppOnPhone.TenMinutesOn(first.Folder);
            using var later = new AppOnPhone(first.Folder);
            Assert.Contains("اطلب الان", later.Screen);
        }

        [Fact]
        public void LoggingOutReturnsToRegistrationAndStaysOutOnTheNextStart()
        {
            using var app = new AppOnPhone();
            app.SignUp();
            app.Phone.Menu();
            Assert.Contains("رقم التلفون", app.Tap("تسجيل خروج"));
            app.Dispose();
            AppOnPhone.TenMinutesOn(app.Folder);
            using var next = new AppOnPhone(app.Folder);
            Assert.Contains("رقم التلفون", next.Screen);
        }
    }
}
