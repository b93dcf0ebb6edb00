using Xunit;

namespace Brivaza.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void FindsSchoolSignsInAndLandsOnTheDashboard()
        {
            StartSignedOut();
            Assert.IsType<FirmSelectPage>(Phone.Screen());
            SignIn();
            string screen = Show();
            Assert.Contains("GREEN VALLEY SCHOOL", screen);
            Assert.Contains("Aarav Kumar Sharma", screen);
            Assert.Contains("Pay Online", screen);
        }

        [Fact]
        public void PayOnlineTileOpensTheOnlinePaymentPage()
        {
            OpenTile("Pay Online");
            Assert.IsType<FeeOnlinePaymentPage>(Phone.Screen());
        }

        [Fact]
        public void ForgotPasswordControlOpensItsPage()
        {
            StartSignedOut();
            Phone.Type("tbxFirm", "demo");
            Phone.Tap("btnVerify");
            Phone.Tap("btnForgotPassword");
            Assert.IsType<ForgotPasswordPage>(Phone.Screen());
        }
    }
}
