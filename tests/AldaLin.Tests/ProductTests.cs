/*
 * Drives the Products tab and the product detail page through the handset's text commands, then
 * checks both the rendered screen text and the view models reached through App.Locator or
 * AldaLinApplicationContext. Most tests sign in as Maria and open the Products tab. Others first
 * start a second server on an edited copy of the embedded seed, so the sign-in and every later
 * request use that data. Rows turns a screen dump into catalogue numbers, and Opened and
 * OpenedSince tell what the app handed to other apps between two points in a test. Every test
 * disposes its app in a using block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using AldaLin.AppServices;
using AldaLin.Models;
using Microsoft.AspNetCore.Builder;
using Xamarin.Forms;
using Xunit;

namespace AldaLin.Tests
{
    // The Products tab (sort, filter, recommended, points of interest, favourites) and the product detail page.
    public class ProductTests
    {
        /// <summary>
        /// Signs in, taps Skip on the page shown after login and opens the Products tab, so each
        /// caller starts on the default product list.
        /// </summary>
        static PhoneApp StartOnProducts()
        {
            var app = PhoneApp.Start();
            app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
            app.Run("tap Skip", "tap Products");
            return app;
        }

        // The catalogue numbers of the list rows, in the order shown.
        internal static string[] Rows(string screen)
        {
            // Only lines starting with "- " are list rows; the text before the first " | " is
            // kept, so "- SV-0002 | Water" gives "SV-0002". A screen with no rows gives an empty
            // array.
            return screen.Split(Environment.NewLine).Where(l => l.StartsWith("- ")).Select(l => l.Substring(2).Split(" | ")[0]).ToArray();
        }

        // A second stand-in server on the seed changed by change; the app (already started) is pointed at it.
        internal static WebApplication UseServerWithSeed(Action<JsonObject> change)
        {
            string json;
            // The seed is the server assembly's embedded seed.json, so every change starts from
            // the same data as the default server; the stream is null if the resource is missing.
            using (var reader = new StreamReader(typeof(AldaLin.Server.StandInServer).Assembly.GetManifestResourceStream("seed.json")))
            {
                json = reader.ReadToEnd();
            }
            var seed = JsonNode.Parse(json).AsObject();
            change(seed);
            // The changed seed goes to a new temporary file because StartAsync takes the seed as a
            // file path.
            var path = Path.GetTempFileName();
            File.WriteAllText(path, seed.ToJsonString());
            // Port 0 lets the system pick a free port, and the real address is read back from Urls
            // on the next line.
            var server = AldaLin.Server.StandInServer.StartAsync("http://127.0.0.1:0", path).GetAwaiter().GetResult();
            // This overrides the address PhoneApp.Start set, so callers must call this after Start
            // and before the requests that should reach the new server, such as Login.
            Environment.SetEnvironmentVariable("ALDALIN_API_URL", server.Urls.First() + "/api/");
            return server;
        }

        // What the app handed to other apps: the activities started, then the addresses opened, each in order.
        internal static string[] Opened(PhoneApp app)
        {
            var opened = app.Run("opened");
            // The handset answers "(none)" when nothing was handed out; that becomes an empty
            // array rather than a one-element array.
            return opened == "(none)" ? new string[0] : opened.Split(Environment.NewLine);
        }

        // What was handed to other apps since before was read.
        internal static List<string> OpenedSince(PhoneApp app, string[] before)
        {
            var opened = Opened(app).ToList();
            // List.Remove drops only the first match, so an address opened again after before was
            // read stays in the result: before ["a"], now ["a", "a", "b"] gives ["a", "b"].
            foreach (var uri in before)
            {
                opened.Remove(uri);
            }
            return opened;
        }

        static string Icon(ImageSource source)
        {
            // The cast throws InvalidCastException if the view model holds any other kind of
            // ImageSource, which fails the test.
            return ((FileImageSource)source).File;
        }

        [Fact]
        public void ProductsTabListsAllProductsByDescriptionAndSortByReordersThem()
        {
            using (var app = StartOnProducts())
            {
                var ascending = Rows(app.Screen());
                // The seed has twelve products; in ascending description order SV-0002 comes first
                // and AP-2000 last.
                Assert.Equal(12, ascending.Length);
                Assert.Equal("SV-0002", ascending[0]);
                Assert.Equal("AP-2000", ascending[11]);
                // Descending must be the exact reverse of ascending, and choosing Ascending again
                // must restore the first order.
                Assert.Equal(ascending.Reverse(), Rows(app.Run("tap Sort by", "tap Descending", "screen")));
                Assert.Equal(ascending, Rows(app.Run("tap Sort by", "tap Ascending", "screen")));
            }
        }

        [Fact]
        public void NoProductsAndNoRecommendedProductsWhenTheServerHasNone()
        {
            using (var app = PhoneApp.Start())
            using (UseServerWithSeed(seed =>
            {
                // Emptying the recommended, favourite and point-of-interest lists of every user,
                // not only Maria, leaves nothing for the app to list whoever signs in.
                seed["products"] = new JsonArray();
                foreach (var user in seed["users"].AsArray())
                {
                    user["recommended"] = new JsonArray();
                    user["favourites"] = new JsonArray();
                    user["pois"] = new JsonArray();
                }
            }))
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                Assert.Contains("No Products", app.Run("tap Products", "screen"));
                var recommended = app.Run("toggle RecommendedSwitch", "screen");
                Assert.Contains("No Recommened Products", recommended);
                // With no recommended products the recommended view shows no Filter button.
                Assert.DoesNotContain("[Filter]", recommended);
            }
        }

        [Fact]
        public void FilterShowsARibbonPerChoiceWithTheServersProductsAndRemovingARibbonReloads()
        {
            using (var app = StartOnProducts())
            {
                var segments = string.Join(Environment.NewLine, "Research", "Biopharma", "Diagnostics", "Industrial");
                // The segment choices must appear in this order, one per line.
                Assert.Contains(segments, app.Run("tap Filter", "tap Research", "screen"));
                Assert.Contains("Water Purification", app.Run("tap Technology", "screen"));

                // Research with Pipetting gives one row, while Research alone gives three below,
                // so on this tab both choices must hold for a product to be listed.
                var filtered = app.Run("tap Pipetting", "tap Apply", "screen");
                Assert.Contains("Research" + Environment.NewLine + "(image crossMark.png)", filtered);
                Assert.Contains("Pipetting" + Environment.NewLine + "(image crossMark.png)", filtered);
                Assert.Equal(new[] { "PP-0100" }, Rows(filtered));

                // The first cross mark removed here takes away the Pipetting ribbon and reloads
                // with Research alone; the second removes Research and brings back all twelve
                // rows.
                var research = app.Run("tap crossMark", "screen");
                Assert.Equal(new[] { "PP-0100", "CS-1800", "AP-2000" }, Rows(research));
                Assert.DoesNotContain("Pipetting", research);

                var all = app.Run("tap crossMark", "screen");
                Assert.DoesNotContain("crossMark", all);
                Assert.Equal(12, Rows(all).Length);
            }
        }

        [Fact]
        public void FilterWithNoProductsSaysNoProductsAndClearingItShowsAllAgain()
        {
            using (var app = StartOnProducts())
            {
                // No product is both Industrial and Pipetting, so the list is empty and the empty
                // message is shown instead of rows.
                var none = app.Run("tap Filter", "tap Industrial", "tap Technology", "tap Pipetting", "tap Apply", "screen");
                Assert.Empty(Rows(none));
                Assert.Contains("No Products", none);

                var all = app.Run("tap Filter", "tap Clear All", "tap Apply", "screen");
                Assert.Equal(12, Rows(all).Length);
                Assert.DoesNotContain("No Products", all);
            }
        }

        [Fact]
        public void FilterCancelRestoresThePreviousChoiceAndClearAllUnchecksEverything()
        {
            using (var app = StartOnProducts())
            {
                // The view model is read directly to check the chosen filters and checkbox state,
                // which the screen text alone does not show.
                var products = App.Locator.Products;
                // Industrial is checked and then cancelled, so the applied Research choice must
                // survive in both the ribbon list and the segment checkboxes.
                app.Run("tap Filter", "tap Research", "tap Apply", "tap Filter", "tap Industrial", "tap Cancel");
                Assert.Equal(new[] { "Research" }, products.FilterTypeList.Select(f => f.FilterName));
                Assert.Equal(new[] { "Research" }, products.Segmentlist.Where(s => s.IsChecked).Select(s => s.segment));
                Assert.Equal(new[] { "PP-0100", "CS-1800", "AP-2000" }, Rows(app.Screen()));

                // Clear All unchecks both segments and technologies before Apply is tapped; the
                // asserts run in between to show that.
                app.Run("tap Filter", "tap Technology", "tap Microscopy", "tap Clear All");
                Assert.DoesNotContain(products.Segmentlist, s => s.IsChecked);
                Assert.DoesNotContain(products.Technologylist, t => t.IsChecked);
                Assert.Equal(12, Rows(app.Run("tap Apply", "screen")).Length);
            }
        }

        [Fact]
        public void RecommendedSwitchShowsTheRecommendedProductsWithoutSortAndFilter()
        {
            using (var app = StartOnProducts())
            {
                var recommended = app.Run("toggle RecommendedSwitch", "screen");
                // The recommended rows come in this order, which is not the description order of
                // the full list, where AP-2000 is last.
                Assert.Equal(new[] { "PP-0100", "AP-2000", "CS-1800" }, Rows(recommended));
                Assert.DoesNotContain("[Sort by]", recommended);
                Assert.DoesNotContain("[Filter]", recommended);

                // Toggling the switch back shows all twelve products with Sort by again.
                var products = app.Run("toggle RecommendedSwitch", "screen");
                Assert.Equal(12, Rows(products).Length);
                Assert.Contains("[Sort by]", products);
            }
        }

        [Fact]
        public void PointsOfInterestAndFavouritesListWhatIsMarkedAndUnmarkingThereReloads()
        {
            using (var app = StartOnProducts())
            {
                // The first row is SV-0002 in the default order, so tapping prodfav marks that
                // product as a favourite.
                var first = App.Locator.Products.ProductsList[0];
                app.Run("tap prodfav");
                Assert.Equal("1", first.isFav);
                Assert.Equal("HeartShape.png", Icon(first.FavPicture));

                // AP-2000 is already a favourite in the seed, so the Favourites page lists it with
                // the newly marked SV-0002; tapping poifav there unmarks the first row and
                // reloads.
                Assert.Equal(new[] { "AP-2000", "SV-0002" }, Rows(app.Run("tap Favourites", "screen")));
                Assert.Equal(new[] { "SV-0002" }, Rows(app.Run("tap poifav", "screen")));

                // PP-0100 is the only point of interest; tapping poipoi unmarks it and reloads
                // into the empty message.
                Assert.Equal(new[] { "PP-0100" }, Rows(app.Run("tap Points of Interest", "screen")));
                Assert.Contains("No Points of Interest", app.Run("tap poipoi", "screen"));
            }
        }

        [Fact]
        public void MarkingChangesTheFlagAndIconOnlyWhenTheServerAgrees()
        {
            using (var app = StartOnProducts())
            {
                var known = App.Locator.Products.ProductsList[0];
                // This product is not in the seed, so the server refuses to mark it; it starts as
                // not favourite and as a point of interest.
                var unknown = new ProductsModel { product = new Product { name = "No such product" }, isFav = "0", isPoi = "1" };
                // The marking calls run on the thread pool because the app's refusal alert blocks
                // until Ok is tapped, and the test thread must stay free to tap it.
                var marking = Task.Run(async () =>
                {
                    await AldaLinApplicationContext.Instance.OnClickMarkPOI(known);
                    await AldaLinApplicationContext.Instance.OnClickMarkFav(unknown);
                    await AldaLinApplicationContext.Instance.OnClickMarkPOI(unknown);
                });
                // The server refuses the unknown product; the app's warning waits for Ok.
                for (var i = 0; i < 200 && !marking.IsCompleted && !app.Screen().Contains("-- Alert --"); i++)
                {
                    System.Threading.Thread.Sleep(50);
                }
                app.Run("tap Ok");
                Assert.True(marking.Wait(TimeSpan.FromSeconds(30)));

                // The known product is marked as a point of interest, and both its flag and its
                // icon change.
                Assert.Equal("1", known.isPoi);
                Assert.Equal("Star.png", Icon(known.InterestPicture));
                // Each refused call leaves the unknown product's flag and icon as they were, so
                // its favourite stays "0" and its point of interest stays "1", and the busy
                // indicator is hidden again.
                Assert.Equal("0", unknown.isFav);
                Assert.Equal("WhiteHeartShape.png", Icon(unknown.FavPicture));
                Assert.Equal("1", unknown.isPoi);
                Assert.Equal("Star.png", Icon(unknown.InterestPicture));
                Assert.False(unknown.IsVisibleIndicator);
            }
        }

        [Fact]
        public void ProductDetailFromTheHomePopupShowsRelatedProductsOpensThemAndMarksTheProduct()
        {
            using (var app = PhoneApp.Start())
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // Signed in without tapping Skip, the home popup lists the product, and tapping
                // its name opens the detail page.
                var detail = app.Run("tap Electronic single channel pipette", "screen");
                Assert.StartsWith("Page: ProductDetailPage", detail);
                Assert.Contains("Electronic pipette, 10 to 100 microlitres, with programmable modes.", detail);
                Assert.Contains("Pipette Pro", detail);
                Assert.Equal(new[] { "PP-0808", "TR-0200" }, Rows(detail));

                var before = Opened(app);
                // The learn-more and video buttons each open one address, and they must appear in
                // the order tapped.
                app.Run("tap Tap to learn more", "tap Video_unclick.png");
                Assert.Equal(new[] { "https://products.example/pipette-pro-100", "https://videos.example/pipette-pro-100" }, OpenedSince(app, before));

                var related = app.Run("tap Filter tips in racks", "screen");
                Assert.Contains("Sterile filter tips, 200 microlitres, 96 per rack.", related);
                // The related product's own detail page has no related products of its own.
                Assert.Contains("No Related Products", related);

                // On the detail page poifav marks the product shown, TR-0200, as a favourite, and
                // that must show up in the Products tab's Favourites list.
                app.Run("tap poifav");
                Assert.Equal("1", App.Locator.ProductDetail.ProductDetail.isFav);
                Assert.Contains("TR-0200", Rows(app.Run("menu", "tap Products", "tap Favourites", "screen")));
            }
        }

        [Theory]
        [InlineData("Compact pure water dispenser", "Tap to learn more", "Ask the lab team for the datasheet")]
        [InlineData("Counting slides", "Tap to learn more", "Not avialble")]
        [InlineData("Counting slides", "Video_unclick.png", "Video is not available")]
        [InlineData("Eight channel pipette", "Tap to learn more", "datasheets/pipette-pro-8.pdf")]
        [InlineData("Eight channel pipette", "Video_unclick.png", "videos/pipette-pro-8")]
        public void LearnMoreAndVideoSayWhatTheyCannotOpen(string product, string button, string message)
        {
            // In each case the button shows an information alert with the message, and the count
            // of opened items staying the same shows that nothing was handed to another app.
            using (var app = StartOnProducts())
            {
                var before = Opened(app).Length;
                var alert = app.Run("tap " + product, "tap " + button, "screen");
                Assert.Contains("-- Alert --" + Environment.NewLine + "Information" + Environment.NewLine + message, alert);
                Assert.Equal(before, Opened(app).Length);
            }
        }
    }
}
