/*
 * Starts the app with no stored user and checks the landing screen, then follows the Login and
 * Forgot Password? taps. Each screen is read as a text dump whose first line names the page.
 */
using Xunit;

namespace AldaLin.Tests
{
    public class StartTests
    {
        [Fact]
        public void NoStoredUserShowsTheLandingPageAndItsWayToLoginAndForgotPassword()
        {
            using (var app = PhoneApp.Start())
            {
                var landing = app.Screen();
                Assert.StartsWith("Page: LandingView", landing);
                Assert.Contains("[Scan Product]", landing);
                Assert.Contains("[Login]", landing);

                // Run carries out its commands in order, and the last one, screen, returns the
                // dump that the assertions read.
                var login = app.Run("tap Login", "screen");
                Assert.StartsWith("Page: LoginView", login);
                Assert.Contains("Email ID:", login);
                Assert.Contains("Password:", login);

                Assert.StartsWith("Page: ForgotPasswordView", app.Run("tap Forgot Password?", "screen"));
            }
        }
    }
}
