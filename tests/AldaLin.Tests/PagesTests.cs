/*
 * Opens pages through the app's own navigation in three sessions: signed out, as a user and as an
 * expert. Opens runs the given commands followed by "screen", requires the screen to begin with
 * the page's name, and returns the text for further checks. Each step starts wherever the previous
 * one left the app, so the order of calls within a test matters.
 */
using System.Linq;
using Xunit;

namespace AldaLin.Tests
{
    // Each page opens through the app's own navigation; a missing resource, name or handler crashes its
    // InitializeComponent or template, so the page is not on screen.
    public class PagesTests
    {
        static string Opens(PhoneApp app, string page, params string[] commands)
        {
            // Appending "screen" makes Run return the page text once the commands have run.
            var screen = app.Run(commands.Concat(new[] { "screen" }).ToArray());
            Assert.StartsWith("Page: " + page, screen);
            return screen;
        }

        [Fact]
        public void SignedOutPagesOpen()
        {
            using (var app = PhoneApp.Start())
            {
                Opens(app, "LandingView");
                Opens(app, "ScanPage", "tap Scan Product");
                Opens(app, "LandingView", "back");
                Opens(app, "LoginView", "tap Login");
                Opens(app, "ForgotPasswordView", "tap Forgot Password?");
                // Requesting a reset link for the account's email leads to the success page.
                Opens(app, "SucessPage", "type EmailControl " + PhoneApp.Maria, "tap Request Reset Link");
                // "restart" brings the app back to the landing page before the expert login.
                Opens(app, "LoginAsExpertPage", "restart", "tap Login", "tap Login as an Expert");
                // This session code signs in an expert who is denied access.
                Opens(app, "ExpertAccessDeniedPage", "navigate https://expert-portal.example/mlabce/session.html?code=SSO-STEFAN");
            }
        }

        [Fact]
        public void UserPagesOpen()
        {
            using (var app = PhoneApp.Start())
            {
                Assert.StartsWith("Page: HomePage", app.Login(PhoneApp.Maria, PhoneApp.MariaPassword));
                // The menu opens over home, so the screen text still starts with home.
                Assert.Contains("- Change Password", Opens(app, "HomePage", "menu"));
                Opens(app, "ProductsView", "tap Products");
                Opens(app, "ProductsView", "tap Points of Interest");
                Opens(app, "ProductsView", "tap Favourites");
                Opens(app, "ProductSearchView", "tap Search", "type Search Products pipette", "enter");
                // Tapping a product code among the search results opens that product's detail.
                Opens(app, "ProductDetailPage", "tap PP-0808");
                Opens(app, "MyVisitsPage", "menu", "tap My Visits");
                Assert.Contains("Request Revisit", Opens(app, "MyVisitsPage", "tap Past Visits"));
                Opens(app, "ScanPage", "tap scan");
                Opens(app, "ChangePasswordPage", "menu", "tap Change Password");
                Opens(app, "CopyRightView", "menu", "tap Copyright and Trademark Information");
            }
        }

        [Fact]
        public void ExpertPagesOpen()
        {
            using (var app = PhoneApp.Start())
            {
                Opens(app, "HomePage", "tap Login", "tap Login as an Expert", "navigate https://expert-portal.example/mlabce/session.html?code=SSO-ANNA");
                Opens(app, "ExpertFinderView", "tap Expert Finder");
                // Tapping an expert's row in the finder opens that expert's profile.
                Opens(app, "ExpertProfiePage", "tap Ben Carter");
            }
        }
    }
}
