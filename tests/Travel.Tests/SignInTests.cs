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
    }
}
