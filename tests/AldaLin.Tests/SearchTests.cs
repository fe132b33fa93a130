/*
 * Checks searching from the search bar that several pages share, the product search page it opens,
 * and the application context rules beneath them. Tests mostly type into SearchEntry and read the
 * screen. Bar cuts the screen down to the search bar's part, and Rows reuses the product list
 * parser. Some tests swap in a server on an edited seed to add products built by Product, or to
 * drop the filter choices. Others call the view model or AldaLinApplicationContext directly to
 * check the recent-search list and the cached-search rule with exact inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using AldaLin.AppServices;
using AldaLin.Models;
using Xunit;

namespace AldaLin.Tests
{
    // The search bar of the pages, the product search page and the rules under them.
    public class SearchTests
    {
        static PhoneApp StartOnHome()
        {
            var app = PhoneApp.Start();
            app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
            // Signs in and skips the page after login, which leaves the app on the home page.
            app.Run("tap Skip");
            return app;
        }

        static string[] Rows(string screen)
        {
            return ProductTests.Rows(screen);
        }

        // What the search bar shows below its entry.
        static string Bar(string screen)
        {
            // Everything from the search bar's label to the end of the screen is kept; if the
            // label is missing, IndexOf gives -1 and Substring throws, which fails the test.
            return screen.Substring(screen.IndexOf("Search Products:", StringComparison.Ordinal));
        }

        static JsonObject Product(string catalogueNo, string description)
        {
            // A product of segment Research and technology Filtration whose name equals its
            // catalogue number, with empty keywords and no related products, so only its number
            // and description can match a search.
            return new JsonObject
            {
                ["name"] = catalogueNo, ["catalogueNo"] = catalogueNo, ["description"] = description, ["keyword1"] = "", ["keyword2"] = "",
                ["keyword3"] = "", ["segment"] = "Research", ["technology"] = "Filtration", ["related"] = new JsonArray()
            };
        }

        [Theory]
        [InlineData("menu|tap Home")]
        [InlineData("tap Products")]
        [InlineData("menu|tap My Visits")]
        public void SearchBarShowsUpToFiveResultsAndSearchingOpensTheSearchPageAndRecordsIt(string open)
        {
            using (var app = PhoneApp.Start())
            using (ProductTests.UseServerWithSeed(seed =>
            {
                // The two added products both contain "ter", so the search below has more matches
                // than the bar can list.
                seed["products"].AsArray().Add(Product("WX-0001", "Water bath"));
                seed["products"].AsArray().Add(Product("WX-0002", "Water still"));
            }))
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // The open argument holds "|"-separated commands; "menu|tap Home" becomes "tap
                // Skip", "menu", "tap Home".
                app.Run(("tap Skip|" + open).Split('|'));
                Assert.Contains("No recent searches", Bar(app.Run("tap Search", "screen")));

                var found = Bar(app.Run("type SearchEntry ter", "screen"));
                // Lines that match the catalogue number pattern are the bar's results, and the bar
                // must stop at five even though the search page below lists seven.
                Assert.Equal(5, found.Split(Environment.NewLine).Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, "^[A-Z]{2}-\\d{4}$")));

                var page = app.Run("enter", "screen");
                Assert.StartsWith("Page: ProductSearchView", page);
                Assert.Equal(7, Rows(page).Length);
                // Pressing enter records the text, so reopening the bar lists it under Recent
                // Searches.
                Assert.Contains("Recent Searches" + Environment.NewLine + "ter", Bar(app.Run("tap Search", "screen")));
            }
        }

        [Fact]
        public void SearchBarSendsTheWholeTextToTheServer()
        {
            using (var app = PhoneApp.Start())
            using (ProductTests.UseServerWithSeed(seed => seed["products"].AsArray().Add(Product("RD-0001", "R&D starter kit"))))
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                // The ampersand must reach the server as part of the text, so only the product
                // whose description contains "R&D" is listed.
                var found = Bar(app.Run("tap Skip", "tap Search", "type SearchEntry R&D", "screen"));
                Assert.Equal(new[] { "RD-0001" }, found.Split(Environment.NewLine).Where(l => System.Text.RegularExpressions.Regex.IsMatch(l, "^[A-Z]{2}-\\d{4}$")));
            }
        }

        [Fact]
        public void SearchBarResultOpensItsDetail()
        {
            using (var app = StartOnHome())
            {
                var detail = app.Run("tap Search", "type SearchEntry vials", "tap Amber sample vials", "screen");
                Assert.StartsWith("Page: ProductDetailPage", detail);
                Assert.Contains("2 mL amber vials with screw caps.", detail);
            }
        }

        [Fact]
        public void ExpertFinderSearchBarOpensTheSearchPage()
        {
            using (var app = PhoneApp.Start())
            {
                // Signs in as an expert by navigating to the expert portal session address, then
                // opens Expert Finder, whose search bar must open the same search page.
                app.Run("tap Login", "tap Login as an Expert", "navigate https://expert-portal.example/mlabce/session.html?code=SSO-ANNA", "menu", "tap Expert Finder");
                var page = app.Run("tap Search", "type SearchEntry column", "enter", "screen");
                Assert.StartsWith("Page: ProductSearchView", page);
                Assert.Equal(new[] { "CS-1800" }, Rows(page));
            }
        }

        [Fact]
        public void SearchPageSortsFiltersByTheResultsSegmentAndTechnologyAndSaysNoRecords()
        {
            using (var app = StartOnHome())
            {
                // These three results come back in this order, which is also the ascending order,
                // since tapping Ascending later gives it again.
                var results = Rows(app.Run("tap Search", "type SearchEntry pip", "enter", "screen"));
                Assert.Equal(new[] { "PP-0808", "PP-0100", "TR-0200" }, results);
                Assert.Equal(results.Reverse(), Rows(app.Run("tap Sort by", "tap Descending", "screen")));

                var filtered = app.Run("tap Filter", "tap Research", "tap Apply", "screen");
                Assert.Contains("Research" + Environment.NewLine + "(image crossMark.png)", filtered);
                Assert.Equal(new[] { "PP-0100" }, Rows(filtered));
                // Removing the ribbon keeps the descending sort chosen before filtering.
                Assert.Equal(results.Reverse(), Rows(app.Run("tap crossMark", "screen")));
                Assert.DoesNotContain("crossMark", app.Screen());

                // After switching back to Ascending while filtered, removing the ribbon gives the
                // original order, so the sort choice survives a filter change either way.
                app.Run("tap Filter", "tap Research", "tap Apply", "tap Sort by", "tap Ascending");
                Assert.Equal(results, Rows(app.Run("tap crossMark", "screen")));

                Assert.Contains("No Products", app.Run("tap Search", "type SearchEntry xyzzy", "enter", "screen"));
                // Applying the filter with nothing chosen on an empty result keeps the empty
                // message and shows no rows.
                var none = app.Run("tap Filter", "tap Apply", "screen");
                Assert.Empty(Rows(none));
                Assert.Contains("No Products", none);
            }
        }

        // The search page filters its own results: a product of any chosen segment or technology, once, from all
        // the results whatever was chosen before.
        [Theory]
        [InlineData("Research|Diagnostics|Technology|Pipetting", "PP-0808 PP-0100 TR-0200")]
        [InlineData("Research|Apply|Filter|Diagnostics", "PP-0808 TR-0200 PP-0100")]
        [InlineData("Biopharma", "")]
        public void SearchPageFilterKeepsEachResultOfAChosenSegmentOrTechnologyOnce(string taps, string expected)
        {
            using (var app = StartOnHome())
            {
                app.Run("tap Search", "type SearchEntry pip", "enter", "tap Filter");
                // The taps run after Filter is open; in the second case Research is applied first
                // and Filter opened again, so Diagnostics is added to the Research choice, which
                // stays checked.
                app.Run(taps.Split('|').Select(t => "tap " + t).ToArray());
                var screen = app.Run("tap Apply", "screen");
                Assert.Equal(expected, string.Join(" ", Rows(screen)));
                // The empty message must show exactly when no rows are expected.
                Assert.Equal(expected == "", screen.Contains("No Products"));
            }
        }

        [Fact]
        public void SearchPageFilterOpensWhenTheServerHasNoSegmentsOrTechnologies()
        {
            using (var app = PhoneApp.Start())
            using (ProductTests.UseServerWithSeed(seed =>
            {
                // Without segments or technologies the filter sheet still opens with Apply, and
                // applying it keeps all three results.
                seed["segments"] = new JsonArray();
                seed["technologies"] = new JsonArray();
            }))
            {
                app.Login(PhoneApp.Maria, PhoneApp.MariaPassword);
                Assert.Contains("[Apply]", app.Run("tap Skip", "tap Search", "type SearchEntry pip", "enter", "tap Filter", "screen"));
                Assert.Equal(3, Rows(app.Run("tap Apply", "screen")).Length);
            }
        }

        [Fact]
        public void RecentSearchesKeepTheFiveLatestAndARepeatMovesToTheTop()
        {
            using (var app = StartOnHome())
            {
                var search = App.Locator.ProductSearch;
                foreach (var text in new[] { "one", "two", "three", "four", "five", "six", "three" })
                {
                    // The list is filled by calling the view model directly: after six texts it
                    // holds six, five, four, three, two, so "one" is dropped as the oldest, and
                    // the repeated "three" then moves from fourth place to the top.
                    search.GetRecentSearchList(text);
                }
                Assert.Equal(new[] { "three", "six", "five", "four", "two" }, search.RecentSearchList.Select(r => r.searchName));
                app.Run("menu", "tap Home", "tap Search");
                // The Home search bar must show the same five entries in the same order.
                Assert.Contains(string.Join(Environment.NewLine, "Recent Searches", "three", "six", "five", "four", "two"), Bar(app.Screen()));
            }
        }

        static ProductsModel Cached(string catalogueNo, string description, string keyword)
        {
            // Builds a product only in memory, with just the fields the cached search compares.
            return new ProductsModel { product = new Product { catalogueNo = catalogueNo, Description = description, keyword1 = keyword, keyword2 = "", keyword3 = "" } };
        }

        // A search starting with the saved text of the last fetch (in any case) filters the cached list with the whole
        // text; another text, shorter or of one or two letters too, asks the server and is saved.
        [Fact]
        public void SearchesStartingWithTheLastFetchedTextFilterTheCachedList()
        {
            using (var app = StartOnHome())
            {
                var context = AldaLinApplicationContext.Instance;
                // Setting the saved text and the cached list directly makes the next searches test
                // the cache rule without a server fetch first.
                context.previousProductSearchvalue = "pip";
                context.SearchedProductList = new List<ProductsModel> { Cached("X-1", "Cached PIPETTE stand", ""), Cached("X-2", "Other", "pipettes"), Cached("X-3", "Pipe", "") };

                // Each search runs on the thread pool and is waited for, so the test gets a plain
                // list back.
                Func<string, List<ProductsModel>> search = text => Task.Run(() => context.GetSearchedProductAsync(text)).GetAwaiter().GetResult();
                // "PIPette" starts with "pip" regardless of case, so the cache is filtered with
                // the whole text: X-1 matches in its description, X-2 in a keyword, and X-3
                // ("Pipe") is too short to contain it.
                Assert.Equal(new[] { "X-1", "X-2" }, search("PIPette").Select(p => p.product.catalogueNo));
                // "pipx" also starts with "pip", so it is answered from the cache and gives
                // nothing rather than asking the server.
                Assert.Empty(search("pipx"));

                // "sterile" does not start with "pip", so the server is asked, and both the text
                // and its results replace the saved ones.
                Assert.Equal(new[] { "TR-0200", "SC-0022" }, search("sterile").Select(p => p.product.catalogueNo));
                Assert.Equal("sterile", context.previousProductSearchvalue);
                Assert.Equal(new[] { "TR-0200", "SC-0022" }, context.SearchedProductList.Select(p => p.product.catalogueNo));
                // "ste" is shorter than the saved "sterile" and does not start with it, so it is
                // fetched again and finds one product more.
                Assert.Equal(new[] { "AP-2000", "TR-0200", "SC-0022" }, search("ste").Select(p => p.product.catalogueNo));
                Assert.Equal(new[] { "PP-0808", "TR-0200", "CV-0011" }, search("ti").Select(p => p.product.catalogueNo));
            }
        }
    }
}
