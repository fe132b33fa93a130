using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using AldaLin.Views;
using Xamarin.Forms;
using Xunit;

namespace AldaLin.Tests
{
    // The side menu, the profile picture, the copyright text and the no-connection view.
    public class MenuTests
    {
        const string UsText = "Example Life Science";

        // The menu shell: the main page for experts, pushed over the login for users.
        internal static MasterDetailPage Shell()
        {
            var main = Application.Current.MainPage;
            // For users the shell sits on the modal stack over the login, so the most recently
            // pushed one is taken; Last throws if none is there.
            return main as MasterDetailPage ?? main.Navigation.ModalStack.OfType<MasterDetailPage>().Last();
        }

        static Page MenuPage()
        {
            return Shell().Master;
        }

        internal static string Picture(byte[] bytes)
        {
            // A new GUID in the name keeps files from different tests apart; the files are left in
            // the temp folder.
            var path = Path.Combine(Path.GetTempPath(), "aldalin-picture-" + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void MenuShowsTheStoredUserAndEachRowOpensItsPage()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                var menu = app.Run("menu", "screen");
                // The menu header lists the picture, the camera icon, the name, the email and the
                // phone on consecutive lines.
                Assert.Contains("-- Menu --" + Environment.NewLine + "(image imgProfilePic)" + Environment.NewLine + "(image Camera.png)" + Environment.NewLine +
                    "Maria Keller" + Environment.NewLine + "maria.keller@visitor.example" + Environment.NewLine + "+1 555 0101", menu);
                // A user account gets no expert finder row.
                Assert.DoesNotContain("- Expert Finder", menu);
                var picture = (FFImageLoading.Forms.CachedImage)MenuPage().FindByName("imgProfilePic");
                // With no stored picture the menu shows the default file image.
                Assert.Equal("expertprofile.png", ((FileImageSource)picture.Source).File);

                Assert.StartsWith("Page: ProductsView", app.Run("tap Products", "screen"));
                Assert.StartsWith("Page: MyVisitsPage", app.Run("menu", "tap My Visits", "screen"));
                Assert.StartsWith("Page: ChangePasswordPage", app.Run("menu", "tap Change Password", "screen"));
                Assert.StartsWith("Page: CopyRightView", app.Run("menu", "tap Copyright and Trademark Information", "screen"));
                var home = app.Run("menu", "tap Home", "screen");
                Assert.StartsWith("Page: HomePage", home);
                Assert.DoesNotContain("-- Menu --", home);

                // The hardware back key is consumed on the first page: the app stays on home.
                var back = app.Run("back", "back", "back");
                Assert.DoesNotContain("The app closed", back);
                Assert.StartsWith("Page: HomePage", app.Screen());
            }
        }

        [Fact]
        public void LockedRowsCloseTheMenuAndOpenNothing()
        {
            using (var app = PhoneApp.Start())
            {
                // The second account has these rows locked: each tap closes the menu and leaves
                // home on screen.
                app.Login(PhoneApp.Jonas, PhoneApp.JonasPassword);
                foreach (var row in new[] { "Products", "My Visits" })
                {
                    var screen = app.Run("menu", "tap " + row, "screen");
                    Assert.StartsWith("Page: HomePage", screen);
                    Assert.DoesNotContain("-- Menu --", screen);
                }
            }
        }

        [Fact]
        public void PickedPictureIsUploadedStoredAndShown()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // Tapping the picture offers an action sheet, and Cancel must close it without any
                // alert.
                Assert.Contains("[Open Gallery] [Open Camera] [Cancel]", app.Run("menu", "tap imgProfilePic", "screen"));
                Assert.DoesNotContain("-- Alert --", app.Run("tap Cancel", "screen"));

                var bytes = new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
                // "pick" queues the temp file for the next picker, so it has to come before the
                // gallery option.
                var alert = app.Run("pick " + Picture(bytes), "tap imgProfilePic", "tap Open Gallery", "screen");
                Assert.Contains("Success" + Environment.NewLine + "Profile Picture updated successfully", alert);
                app.Run("tap Ok");

                var base64 = Convert.ToBase64String(bytes);
                // The upload is checked in three places: the cached user detail, the detail
                // fetched again from the server, and the menu image now built from a stream.
                Assert.Equal(base64, UserContext.Instance.GetUeserDetail().profileImgData);
                // GetAwaiter().GetResult() blocks the test thread until the service call
                // completes.
                Assert.Equal(base64, new LoginServices().GetUserDetailOutput().GetAwaiter().GetResult().profileImgData);
                var picture = (FFImageLoading.Forms.CachedImage)MenuPage().FindByName("imgProfilePic");
                Assert.IsType<StreamImageSource>(picture.Source);
            }
        }

        [Fact]
        public void FailedUploadSaysSo()
        {
            using (var app = PhoneApp.Start())
            {
                try
                {
                    app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                    // Going offline before choosing the camera makes the upload fail.
                    var alert = app.Run("menu", "offline", "pick " + Picture(new byte[] { 1, 2, 3 }), "tap imgProfilePic", "tap Open Camera", "screen");
                    Assert.Contains("Error Uploading Photo", alert);
                }
                finally
                {
                    // Back online on this app's own thread: the next test's start would otherwise bring the network
                    // back under the test runner, into the pages that this app leaves behind.
                    app.Run("online");
                }
            }
        }

        [Theory]
        [InlineData("photos", "Open Gallery", "Allow access to your Photos")]
        [InlineData("storagewrite", "Open Gallery", "Allow access to your Photos")]
        [InlineData("camera", "Open Camera", "Allow access to your Camera")]
        public void DeniedPermissionOffersTheSettings(string permission, string option, string message)
        {
            using (var app = PhoneApp.Start())
            {
                try
                {
                    app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                    // The permission is set to denied before the option is chosen; denying storage
                    // write leads to the same photos message as denying photos.
                    var alert = app.Run("menu", "permission " + permission + " denied", "tap imgProfilePic", "tap " + option, "screen");
                    Assert.Contains(message, alert);
                    Assert.Contains("[Open Settings]", alert);
                    // "opened" reports what the app launched last; comparing before and after
                    // shows that Open Settings launched the app's own settings entry.
                    var before = app.Run("opened");
                    var after = app.Run("tap Open Settings", "opened");
                    Assert.EndsWith("package:com.aldalin.droid", after);
                    Assert.NotEqual(before, after);
                }
                finally
                {
                    // Restores the permission so later sessions find it granted.
                    app.Run("permission " + permission + " granted");
                }
            }
        }

        [Fact]
        public void CopyrightFollowsTheSignedInCountry()
        {
            using (var app = PhoneApp.Start())
            {
                // The second account's country is one that gets the other text, so the US phrase
                // must be absent.
                app.Login(PhoneApp.Jonas, PhoneApp.JonasPassword);
                var copyright = app.Run("menu", "tap Copyright and Trademark Information", "screen");
                Assert.Contains("Copyright and Trademark Information", copyright);
                Assert.DoesNotContain(UsText, copyright);
            }
        }

        // The US/Canada text for United States, Canada, US or CA in any case, the other text otherwise; users read
        // the signed-in user's country, experts the expert's.
        [Theory]
        [InlineData(false, "United States", true)]
        [InlineData(false, "canada", true)]
        [InlineData(false, "US", true)]
        [InlineData(false, "ca", true)]
        [InlineData(false, "Germany", false)]
        [InlineData(false, "USA", false)]
        [InlineData(false, null, false)]
        [InlineData(true, "CA", true)]
        [InlineData(true, "united states", true)]
        [InlineData(true, "France", false)]
        [InlineData(true, "", false)]
        public void CopyrightCountryChoice(bool expert, string country, bool usText)
        {
            using (var app = PhoneApp.Start())
            {
                // Sets the context directly without signing in. Whichever detail is not under test
                // gets "US", so reading the wrong one would give the US text; for example, expert
                // with "France" would then fail its false case.
                UserContext.Instance.UpdateIsExpert(expert);
                UserContext.Instance.UpdateUserDetail(new UserDetail { country = expert ? "US" : country });
                UserContext.Instance.UpdateExpertUserDetail(new ExpertLoggedInUser { Country = expert ? country : "US" });
                // The view is built straight after the context is set and its Body label is read,
                // so the country choice must already be made by then.
                var body = ((Label)new CopyRightView().FindByName("Body")).Text;
                Assert.Equal(usText, body.Contains(UsText));
            }
        }

        [Fact]
        public void OfflineShowsNoConnectionUntilOnlineRefreshesThePage()
        {
            using (var app = PhoneApp.Start())
            {
                // Signs in as an expert so the menu has the finder row.
                app.Run("tap Login", "tap Login as an Expert", "navigate https://expert-portal.example/mlabce/session.html?code=SSO-ANNA");
                // Opening the finder while offline shows the no-internet view in place of the
                // list.
                var offline = app.Run("offline", "menu", "tap Expert Finder", "screen");
                Assert.Contains("Oops! No Internet", offline);
                Assert.DoesNotContain("Anna Berg", offline);

                // Try Again starts a countdown that still shows two seconds in; three seconds
                // later the retry has failed again and the button is back.
                Assert.Contains("Retrying in", app.Run("tap Try Again", "clock +2", "screen"));
                var retried = app.Run("clock +3", "screen");
                Assert.Contains("Oops! No Internet", retried);
                Assert.Contains("[Try Again]", retried);

                // Going online refreshes the page with no tap, and the list loads.
                var online = app.Run("online", "screen");
                Assert.DoesNotContain("Oops! No Internet", online);
                Assert.Contains("- Anna Berg |", online);
            }
        }

        // The pages that the refresh on reconnecting reloads subscribe once, however often they appear again.
        [Fact]
        public void PagesShownAgainSubscribeToTheRefreshOnce()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                var detail = (NavigationPage)Shell().Detail;
                // Opens the scan page from products twice, so the products page appears again each
                // time it is returned to.
                app.Run("tap Skip", "tap Products", "tap scan", "tap Navigate up", "tap scan", "tap Navigate up");
                // The current page here is products, which must hold one refresh subscription
                // despite appearing three times.
                Assert.Equal(1, RefreshSubscriptions(detail.CurrentPage));
                // Leaving products and opening it again gives a new visit; the current page must
                // still hold exactly one subscription.
                app.Run("tap Navigate up", "tap Products", "tap Navigate up");
                Assert.Equal(1, RefreshSubscriptions(detail.CurrentPage));
            }
        }

        static int RefreshSubscriptions(Page page)
        {
            var center = MessagingCenter.Instance;
            // Reads MessagingCenter's private _subscriptions dictionary by reflection; this
            // depends on Xamarin.Forms internals and breaks if that field's name or shape changes.
            var all = (System.Collections.IDictionary)center.GetType().GetField("_subscriptions", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(center);
            // Keys are tuples whose Item1 is the message name; each key's value lists
            // subscriptions whose Subscriber is a WeakReference, and those whose target is the
            // given page are counted.
            return all.Keys.Cast<object>().Where(key => (string)key.GetType().GetProperty("Item1").GetValue(key) == "RefreshMainPage")
                .SelectMany(key => ((System.Collections.IEnumerable)all[key]).Cast<object>())
                .Count(s => ((WeakReference)s.GetType().GetProperty("Subscriber").GetValue(s)).Target == page);
        }

        [Fact]
        public void BackPopsTheDetailsPagesAndStaysOnTheFirst()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // The first back puts away the keyboard left up by the sign-in.
                Assert.StartsWith("Page: ProductsView", app.Run("tap Skip", "back", "tap Products", "screen"));
                // Back from products returns home, and a further back leaves home on screen.
                Assert.StartsWith("Page: HomePage", app.Run("back", "screen"));
                Assert.StartsWith("Page: HomePage", app.Run("back", "screen"));
            }
        }
    }
}
