/*
 * Account tests drive the app through PhoneApp's scripted commands (tap, type, menu, restart,
 * clock, notifications, screen), and each check is made on the text dump that "screen" returns.
 * Each test starts its own app inside a using block, so the app is disposed when the test ends,
 * even when an assertion fails. Where the text dump cannot show a colour, the test finds the live
 * page with Shown and compares control colours with entries in the application's resource
 * dictionary. Session state is read from the UserContext and CookieManager singletons, and Call
 * posts to the app's API directly to change server state. The rule tests attach validation
 * behaviors to bare ExtendedEntry controls.
 */
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using AldaLin.AppServices;
using AldaLin.Behaviors;
using AldaLin.ExtendedControls;
using AldaLin.Views;
using Android.Webkit;
using Xamarin.Forms;
using Xunit;

namespace AldaLin.Tests
{
    /// <summary>
    /// Tests share the PhoneApp fixture's seeded accounts and passwords, so tests that change a
    /// password depend on each test getting a freshly started app.
    /// </summary>
    public class AccountTests
    {
        /// <summary>
        /// Command prefix that makes the web view navigate to the expert session page; tests append
        /// a code such as SSO-ANNA to pick the server's answer.
        /// </summary>
        const string Portal = "navigate https://expert-portal.example/mlabce/session.html?code=";
        /// <summary>
        /// Must match the alert text exactly, because the test checks for it with a substring
        /// assertion.
        /// </summary>
        const string Maintenance = "The server is temporarily unable to service your request due to maintenance downtime";

        [Fact]
        public void RestartAfterALoginOpensTheMenuWithHome()
        {
            // Restart must restore the stored session, so the app opens on HomePage and the menu
            // lists the entries of a normal user.
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                var menu = app.Run("restart", "menu", "screen");
                Assert.StartsWith("Page: HomePage", menu);
                Assert.Contains("- Change Password", menu);
                Assert.Contains("- Logout", menu);
            }
        }

        [Fact]
        public void LoginButtonTurnsGreenOnlyWhenBothValidatorsPass()
        {
            using (var app = PhoneApp.Start())
            {
                // Only the email is typed here, so the password validator has not passed yet.
                app.Run("tap Login", "type EmailControl " + PhoneApp.Maria);
                var login = (LoginView)Shown();
                var button = login.FindByName<Button>("LoginBtn");
                Assert.Equal(Resource("DisableGreen"), button.BackgroundColor);
                // While the button shows the disabled colour, tapping Login must leave the login
                // page on screen.
                Assert.StartsWith("Page: LoginView", app.Run("tap Login", "screen"));

                app.Run("type PwdControl " + PhoneApp.MariaPassword);
                Assert.Equal(Resource("LightGreen"), button.BackgroundColor);
                // A text ending in "@" fails the email rule, so the button turns back to the
                // disabled colour even though the password is still valid.
                app.Run("type EmailControl maria.keller@");
                Assert.Equal(Resource("DisableGreen"), button.BackgroundColor);
            }
        }

        [Fact]
        public void SeededUserReachesHomeWithTodaysVisit()
        {
            using (var app = PhoneApp.Start())
            {
                var home = app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                Assert.StartsWith("Page: HomePage", home);
                Assert.Contains("Boston Application Lab", home);
                Assert.Contains("[Check In]", home);
            }
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndTurnsTheFieldsRed()
        {
            using (var app = PhoneApp.Start())
            {
                // The seeded address with a password the server does not accept.
                var login = app.Login(PhoneApp.Maria, "Welcome@2099");
                Assert.StartsWith("Page: LoginView", login);
                Assert.Contains("Invalid email id or password", login);
                // "Password: " followed directly by a line break means the screen dump shows an
                // empty password field, so the field is cleared after a failed login.
                Assert.Contains("Password: " + System.Environment.NewLine, login);
                var page = (LoginView)Shown();
                Assert.Equal(Resource("Red"), page.FindByName<ExtendedEntry>("EmailControl").TextColor);
                Assert.Equal(Resource("Red"), page.FindByName<BoxView>("pwdline").Color);
            }
        }

        [Fact]
        public void ForgotPasswordWithAKnownEmailReachesTheSuccessPageAndLoginReturnsToLanding()
        {
            using (var app = PhoneApp.Start())
            {
                // This account is known to the server, so the reset request ends on the success
                // page.
                var sent = app.Run("tap Login", "tap Forgot Password?", "type EmailControl " + PhoneApp.Jonas, "tap Request Reset Link", "screen");
                Assert.StartsWith("Page: SucessPage", sent);
                Assert.Contains("Password reset email sent!", sent);
                // From the success page, Login goes back to LandingView and not to LoginView.
                Assert.StartsWith("Page: LandingView", app.Run("tap Login", "screen"));
            }
        }

        [Fact]
        public void ForgotPasswordWithAnUnknownEmailShowsTheServersMessage()
        {
            using (var app = PhoneApp.Start())
            {
                var screen = app.Run("tap Login", "tap Forgot Password?", "type EmailControl nobody@visitor.example", "tap Request Reset Link", "screen");
                Assert.StartsWith("Page: ForgotPasswordView", screen);
                Assert.Contains("Email Id is not registered with us", screen);
            }
        }

        [Fact]
        public void ExpertCodeOpensTheMenuAsAnExpertAndRestartKeepsIt()
        {
            using (var app = PhoneApp.Start())
            {
                // The portal command stands in for the web view reaching the session page; the
                // server maps this code to an active expert.
                var menu = app.Run("tap Login", "tap Login as an Expert", Portal + "SSO-ANNA", "menu", "screen");
                Assert.StartsWith("Page: HomePage", menu);
                Assert.Contains("anna.berg@experts.example", menu);
                Assert.Contains("- Expert Finder", menu);
                // The expert menu swaps Change Password for Expert Finder; after a restart the
                // Expert Finder entry must still be shown, so the expert flag is stored with the
                // session.
                Assert.DoesNotContain("- Change Password", menu);
                Assert.Contains("- Expert Finder", app.Run("restart", "menu", "screen"));
            }
        }

        [Theory]
        [InlineData("SSO-STEFAN")]
        [InlineData("SSO-GUEST")]
        public void InactiveOrUnknownExpertIsDeniedAccess(string code)
        {
            using (var app = PhoneApp.Start())
            {
                // Both codes lead to the denied page, and no token or expert flag may be left in
                // UserContext.
                var denied = app.Run("tap Login", "tap Login as an Expert", Portal + code, "screen");
                Assert.StartsWith("Page: ExpertAccessDeniedPage", denied);
                Assert.Null(UserContext.Instance.GetToken());
                Assert.False(UserContext.Instance.GetIsExpert());
            }
        }

        [Fact]
        public void CodeTheServerRejectsReturnsToTheLoginPage()
        {
            using (var app = PhoneApp.Start())
            {
                // A code the server refuses raises an alert; dismissing it with Ok goes back to
                // LoginView.
                var alert = app.Run("tap Login", "tap Login as an Expert", Portal + "SSO-NOBODY", "screen");
                Assert.Contains("We are unable to log you in at the moment", alert);
                Assert.StartsWith("Page: LoginView", app.Run("tap Ok", "screen"));
            }
        }

        [Fact]
        public void ChangedPasswordIsTheOnlyOneTheServerAccepts()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // The old password, then the same new password typed twice into both new-password
                // fields.
                var done = app.Run("menu", "tap Change Password", "type OldPwdControl " + PhoneApp.MariaPassword,
                    "type NewPwdControl Welcome@2030", "type CNewPwdControl Welcome@2030", "tap Submit", "screen");
                Assert.StartsWith("Page: SucessPage", done);
                Assert.Contains("Your password has been changed successfully", done);
                Assert.StartsWith("Page: LandingView", app.Run("tap Login", "screen"));
                // The old password now fails. The next line types only the new password, which
                // relies on the email field keeping its text after a failed login while the
                // password field is emptied.
                Assert.Contains("Invalid email id or password", app.Login(PhoneApp.Maria, PhoneApp.MariaPassword));
                Assert.StartsWith("Page: HomePage", app.Run("type PwdControl Welcome@2030", "tap Login", "screen"));
            }
        }

        /// <summary>
        /// One case each for a new password equal to the current one, a confirmation that does not
        /// match, and a wrong current password; each stays on ChangePasswordPage with the server's
        /// message.
        /// </summary>
        [Theory]
        [InlineData("Welcome@2024", "Welcome@2024", "Welcome@2024", "New password must be different from the current password")]
        [InlineData("Welcome@2024", "Welcome@2030", "Welcome@2031", "Passwords do not match")]
        [InlineData("Welcome@2023", "Welcome@2030", "Welcome@2030", "Current password is incorrect")]
        public void ChangePasswordChecks(string current, string changed, string confirmed, string message)
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                var screen = app.Run("menu", "tap Change Password", "type OldPwdControl " + current,
                    "type NewPwdControl " + changed, "type CNewPwdControl " + confirmed, "tap Submit", "screen");
                Assert.StartsWith("Page: ChangePasswordPage", screen);
                Assert.Contains(message, screen);
            }
        }

        [Fact]
        public void LogoutNoStaysAndYesClearsTheSessionAndShowsLanding()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // The token is read before logout so it can be sent again afterwards.
                var token = UserContext.Instance.GetToken();
                CookieManager.Instance.SetCookie("https://expert-portal.example/", "session=1");
                AldaLinApplicationContext.notificationManager.ScheduleNotification("Break", "Coffee is served", 1);
                AldaLinApplicationContext.notificationManager.ScheduleNotification("Break", "Lunch is served", 600);
                // One notification is due very soon and one much later; advancing the clock by 2
                // shows the list is not empty before logout.
                Assert.NotEqual("(none)", app.Run("clock +2", "notifications"));

                Assert.Contains("Are you sure you want to logout?", app.Run("menu", "tap Logout", "screen"));
                // Answering No keeps the session and stays on HomePage.
                Assert.StartsWith("Page: HomePage", app.Run("tap No", "screen"));

                Assert.StartsWith("Page: LandingView", app.Run("menu", "tap Logout", "tap Yes", "screen"));
                Assert.Null(UserContext.Instance.GetUeserDetail());
                Assert.Null(UserContext.Instance.GetToken());
                Assert.False(CookieManager.Instance.HasCookies);
                // Advancing the clock past the later notification's delay still lists none, so
                // logout cancelled it and did not just leave it pending.
                Assert.Equal("(none)", app.Run("clock +700", "notifications"));
                // Sending the old token again gets 401 Unauthorized, which shows the logout
                // reached the server and ended the token there.
                Assert.Equal(401, (int)Call(app, "logoutRequest/logout", token).StatusCode);
            }
        }

        [Fact]
        public void CallAnswered401ShowsSessionExpiredAndTheLoginPage()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // Logging out on the server without the app knowing, so the app's next request
                // carries a token that has expired.
                Call(app, "logoutRequest/logout", UserContext.Instance.GetToken());
                Assert.Contains("Session Expired.Please re-login", app.Run("menu", "tap Home", "screen"));
                Assert.StartsWith("Page: LoginView", app.Run("tap Ok", "screen"));
                Assert.Null(UserContext.Instance.GetUeserDetail());
                // After a restart the app opens on LandingView, so the expired session was removed
                // and not just hidden.
                Assert.StartsWith("Page: LandingView", app.Run("restart", "screen"));
            }
        }

        [Theory]
        [InlineData(500)]
        [InlineData(503)]
        public void ServerErrorShowsTheMaintenanceAlertOnce(int status)
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // Switches the backend to answer with the given status, so the request made by the
                // next navigation fails.
                Call(app, "test/fail?count=20&status=" + status, null);
                var alert = app.Run("menu", "tap Home", "screen");
                Assert.Contains(Maintenance, alert);
                // After Ok, a second navigation to Home shows no alert block, so the maintenance
                // alert does not appear again.
                Assert.DoesNotContain("-- Alert --", app.Run("tap Ok", "menu", "tap Home", "screen"));
            }
        }

        [Theory]
        [InlineData("Welcome@2024", true)]
        [InlineData("welcome@2024", true)]
        [InlineData("WELCOME@2024", true)]
        [InlineData("Welcome202", true)]
        [InlineData("Welcom@24", false)]
        [InlineData("welcome2024", false)]
        [InlineData("WelcomeHome", false)]
        [InlineData("@@@@@@@@@@1", false)]
        public void PasswordRule(string text, bool valid)
        {
            // The cases fix the behavior's decision on each sample; Validate also checks the
            // colour the entry is given.
            var behavior = new PasswordValidationBehavior();
            Assert.Equal(valid, Validate(behavior, text, () => behavior.IsValid));
        }

        /// <summary>
        /// The failing addresses cover consecutive dots, a leading dot, a space, a domain without a
        /// dot, a one-letter ending and an empty domain.
        /// </summary>
        [Theory]
        [InlineData("maria.keller@visitor.example", true)]
        [InlineData("MARIA.KELLER@VISITOR.EXAMPLE", true)]
        [InlineData("maria+lab@visitor.example", true)]
        [InlineData("maria..keller@visitor.example", false)]
        [InlineData(".maria@visitor.example", false)]
        [InlineData("maria keller@visitor.example", false)]
        [InlineData("maria@visitor", false)]
        [InlineData("maria@visitor.e", false)]
        [InlineData("maria.keller@", false)]
        public void EmailRule(string text, bool valid)
        {
            var behavior = new EmailValidatorBehavior();
            Assert.Equal(valid, Validate(behavior, text, () => behavior.IsValid));
        }

        // A field cleared to no text at all (as a binding resets it) turns invalid, like an empty one.
        [Fact]
        public void ClearedFieldIsInvalid()
        {
            var password = new PasswordValidationBehavior();
            var email = new EmailValidatorBehavior();
            // Each tuple pairs a behavior with a sample it accepts and a getter for its IsValid,
            // so one loop checks both rules.
            foreach (var (behavior, text, isValid) in new (Behavior, string, System.Func<bool>)[] { (password, PhoneApp.MariaPassword, () => password.IsValid), (email, PhoneApp.Maria, () => email.IsValid) })
            {
                var entry = new ExtendedEntry();
                entry.Behaviors.Add(behavior);
                entry.Text = text;
                Assert.True(isValid());
                // Null and not an empty string, the value a binding may write.
                entry.Text = null;
                Assert.False(isValid());
                Assert.Equal(Color.Red, entry.TextColor);
            }
        }

        // The behavior attached to an entry as the XAML attaches it; the entry's text colour follows the rule.
        static bool Validate(Behavior behavior, string text, System.Func<bool> isValid)
        {
            var entry = new ExtendedEntry();
            entry.Behaviors.Add(behavior);
            entry.Text = text;
            // Valid text gets the hex colour, anything else gets red. isValid is read after the
            // text is set, so it reflects that text.
            Assert.Equal(isValid() ? Color.FromHex("0f69af") : Color.Red, entry.TextColor);
            return isValid();
        }

        static Color Resource(string key)
        {
            // The cast fails if the resource under the key is not a Color.
            return (Color)Application.Current.Resources[key];
        }

        // The page on the screen: the top modal page or the main page, through navigation and flyout pages.
        static Page Shown()
        {
            // A modal page on top wins over the main page. Otherwise the main page is unwrapped:
            // for example, a FlyoutPage whose Detail is a NavigationPage showing HomePage gives
            // HomePage. The loop stops at the first page that is neither kind.
            var page = Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;
            while (page is NavigationPage || page is FlyoutPage)
            {
                page = page is NavigationPage navigation ? navigation.CurrentPage : ((FlyoutPage)page).Detail;
            }
            return page;
        }

        // A call to the stand-in backend beside the app (a token that expires there, the test switch for failures).
        internal static HttpResponseMessage Call(PhoneApp app, string path, string token)
        {
            // The request is sent synchronously by blocking on SendAsync. A null token sends no
            // Authorization header; a given token goes as a Bearer header.
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, app.ApiUrl + path);
                if (token != null)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                }
                return client.SendAsync(request).GetAwaiter().GetResult();
            }
        }
    }
}
