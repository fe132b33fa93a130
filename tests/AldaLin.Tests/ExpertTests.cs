/*
 * Exercises the expert finder as an expert signed in through the web-view login. It covers paging
 * as the list scrolls, sorting, server-side search with its character rule, a failing server,
 * profile pictures and opening a profile. StartOnExpertFinder builds each session and leaves it on
 * the finder. Rows reads the names back out of the screen text, and Finder reaches the live page
 * so tests can read the search entry's colour. The counts asserted throughout are a first page of
 * 15 and 18 experts in all.
 */
using System;
using System.Linq;
using AldaLin.Views;
using Xamarin.Forms;
using Xunit;

namespace AldaLin.Tests
{
    // The Expert Finder, for an expert signed in through the expert login's web view.
    public class ExpertTests
    {
        static PhoneApp StartOnExpertFinder()
        {
            var app = PhoneApp.Start();
            // Navigating the web view to the session address with its code signs the expert in,
            // and the menu then opens the finder; the caller owns the returned app and must
            // dispose it.
            app.Run("tap Login", "tap Login as an Expert", "navigate https://expert-portal.example/mlabce/session.html?code=SSO-ANNA", "menu", "tap Expert Finder");
            return app;
        }

        // The experts' names, in the order the list shows them.
        static string[] Rows(string screen)
        {
            // Only lines starting with "- " are list rows; a row's name is the text after that
            // prefix up to the first " | ", so "- X | Lyon Lab" yields "X".
            return screen.Split(Environment.NewLine).Where(l => l.StartsWith("- ")).Select(l => l.Substring(2).Split(" | ")[0]).ToArray();
        }

        static ExpertFinderView Finder()
        {
            // The finder must be the root of the shell's navigation detail; either cast throws if
            // another page is there.
            var detail = (NavigationPage)MenuTests.Shell().Detail;
            return (ExpertFinderView)detail.RootPage;
        }

        [Fact]
        public void ExpertFinderPagesThroughTheExpertsSortedByName()
        {
            using (var app = StartOnExpertFinder())
            {
                // Before any scroll only the first page is loaded: 15 rows in ascending name
                // order.
                var first = Rows(app.Screen());
                Assert.Equal(15, first.Length);
                Assert.Equal("Anna Berg", first[0]);
                Assert.Equal("Oscar Ruiz", first[14]);

                // Scrolling to 3000 loads the next page, adding three rows after the first 15 for
                // 18 in all.
                var all = Rows(app.Run("scroll expertListView 3000", "screen"));
                Assert.Equal(new[] { "Priya Nair", "Quentin Roy", "Rosa Bianchi" }, all.Skip(15));
                // A further scroll adds no rows, because the next page comes back empty.
                Assert.Equal(all.Length, Rows(app.Run("scroll expertListView 4000", "screen")).Length);
                // Once paging has ended, the view model's ItemTreshold reads -1.
                Assert.Equal(-1, AldaLin.App.Locator.Experts.ItemTreshold);
            }
        }

        [Fact]
        public void SortReloadsFromTheFirstPage()
        {
            using (var app = StartOnExpertFinder())
            {
                // The second page is loaded first so the test can show that sorting drops it.
                app.Run("scroll expertListView 3000");
                var descending = Rows(app.Run("tap Sort by", "tap Descending", "screen"));
                // The sort reloads just the first 15 rows, now starting from the other end of the
                // names.
                Assert.Equal(15, descending.Length);
                Assert.Equal("Rosa Bianchi", descending[0]);
                var ascending = Rows(app.Run("tap Sort by", "tap Ascending", "screen"));
                Assert.Equal(15, ascending.Length);
                Assert.Equal("Anna Berg", ascending[0]);
            }
        }

        [Fact]
        public void SearchFiltersOnTheServerAndClearingReloads()
        {
            using (var app = StartOnExpertFinder())
            {
                // Search text goes to the server on Enter, and every returned row ends with the
                // searched lab.
                var lyon = app.Run("type EntryControl lyon", "enter", "screen");
                Assert.Equal(7, Rows(lyon).Length);
                Assert.All(lyon.Split(Environment.NewLine).Where(l => l.StartsWith("- ")), l => Assert.EndsWith("Lyon Lab", l));

                // Text with a special character shows the message and turns the entry red; the 7
                // rows from the previous search stay on screen.
                var invalid = app.Run("type EntryControl ly@n", "enter", "screen");
                Assert.Contains("Search input cannot contain special characters", invalid);
                Assert.Equal(Color.Red, ((Entry)Finder().FindByName("EntryControl")).TextColor);
                Assert.Equal(7, Rows(invalid).Length);

                // A search with no matches shows the empty text; tapping the cross image then
                // clears the entry and the message and reloads the unfiltered first page of 15.
                Assert.Contains("No Experts", app.Run("type EntryControl zzz", "enter", "screen"));
                var cleared = app.Run("tap crossImg", "screen");
                Assert.DoesNotContain("special characters", cleared);
                Assert.Equal(15, Rows(cleared).Length);
            }
        }

        // Sorting a search shown over several pages reloads its first page in the new order; paging goes on from there.
        [Fact]
        public void SortingASearchReloadsItsFirstPage()
        {
            using (var app = StartOnExpertFinder())
            {
                // Scrolls twice so all 18 matching rows are loaded before sorting.
                app.Run("type EntryControl lab", "enter", "scroll expertListView 3000", "scroll expertListView 4000");
                var descending = Rows(app.Run("tap Sort by", "tap Descending", "screen"));
                Assert.Equal(15, descending.Length);
                Assert.Equal("Rosa Bianchi", descending[0]);
                var rows = Rows(app.Run("scroll expertListView 3000", "scroll expertListView 4000", "screen"));
                // Eighteen rows with no repeats after two more scrolls show that paging restarted
                // from page one in the new order, rather than appending to the pages loaded before
                // the sort.
                Assert.Equal(18, rows.Distinct().Count());
                Assert.Equal(18, rows.Length);
            }
        }

        [Theory]
        [InlineData("Descending")]
        [InlineData("Ascending")]
        public void SortWhenTheServerFailsShowsItsAlertAndNoExperts(string sort)
        {
            using (var app = StartOnExpertFinder())
            {
                // Tells the test server to answer with status 503, so the reload that the sort
                // triggers fails.
                AccountTests.Call(app, "test/fail?status=503", null);
                Assert.Contains("-- Alert --", app.Run("tap Sort by", "tap " + sort, "screen"));
                // After the alert is dismissed the list is empty and the busy indicator is hidden.
                Assert.Empty(Rows(app.Run("tap Ok", "screen")));
                Assert.False(AldaLin.App.Locator.Experts.IndicatorIsVisible);
            }
        }

        [Fact]
        public void PicturesLoadAfterTheList()
        {
            using (var app = StartOnExpertFinder())
            {
                // Only the bytes' round trip through base64 is checked, so their content is
                // arbitrary.
                var bytes = new byte[] { 0x89, 0x50, 0x4E, 0x47, 9 };
                // Uploads the picture from the menu as the signed-in expert, then reopens the
                // finder so the list is loaded again.
                app.Run("menu", "pick " + MenuTests.Picture(bytes), "tap imgProfilePic", "tap Open Gallery", "tap Ok", "menu", "tap Expert Finder");
                var experts = AldaLin.App.Locator.Experts.Experts;
                // Only the signed-in expert's entry carries picture data, equal to the upload; the
                // first entry's bound image is built from a stream, and every other entry has no
                // data.
                Assert.Equal(Convert.ToBase64String(bytes), experts.Single(e => e.userName == "Anna Berg").ProfileImgData);
                Assert.IsType<StreamImageSource>(experts[0].BindedImage);
                Assert.All(experts.Skip(1), e => Assert.Null(e.ProfileImgData));
            }
        }

        [Fact]
        public void TappedExpertOpensTheirProfileAndComingBackKeepsTheList()
        {
            using (var app = StartOnExpertFinder())
            {
                // Sorts descending and loads a second page, so the list that must survive the
                // round trip differs from a fresh first page.
                var list = app.Run("tap Sort by", "tap Descending", "scroll expertListView 3000", "screen");
                var profile = app.Run("tap Greta Lind", "screen");
                Assert.StartsWith("Page: ExpertProfiePage", profile);
                // The profile page shows the expert's web page, addressed with the expert's id.
                Assert.Contains("expert.html?id=7007", profile);
                // Coming back shows the same rows in the same order, so the list is not reloaded
                // on return.
                Assert.Equal(Rows(list), Rows(app.Run("tap Navigate up", "screen")));
            }
        }

        // Paging goes on in the sort and search shown until a page comes back empty.
        [Theory]
        [InlineData("Descending", "", 18, "Anna Berg")]
        [InlineData("Ascending", "boston", 5, "Priya Nair")]
        [InlineData("Ascending", "lab", 18, "Rosa Bianchi")]
        public void PagingFollowsTheSortAndSearch(string sort, string search, int count, string last)
        {
            // Cases: descending with no search ends with the first name alphabetically; an
            // ascending search for "boston" finds 5 rows; an ascending search for "lab" finds all
            // 18.
            using (var app = StartOnExpertFinder())
            {
                app.Run("tap Sort by", "tap " + sort);
                // An empty search string skips typing, so the list stays unfiltered.
                if (search.Length > 0)
                {
                    app.Run("type EntryControl " + search, "enter");
                }
                var rows = Rows(app.Run("scroll expertListView 3000", "scroll expertListView 4000", "screen"));
                Assert.Equal(count, rows.Length);
                Assert.Equal(last, rows.Last());
                // A distinct count equal to the row count shows that no page was loaded twice.
                Assert.Equal(count, rows.Distinct().Count());
            }
        }

        // Letters, digits and spaces search; any other character turns the text red and the search sends nothing.
        [Theory]
        [InlineData("Anna", true, 1)]
        [InlineData("Lyon Lab", true, 7)]
        [InlineData("2019", true, 0)]
        [InlineData("ly@n", false, 15)]
        [InlineData("O'Brien", false, 15)]
        [InlineData("Chloé", false, 15)]
        public void SearchTextRule(string text, bool valid, int rows)
        {
            // "2019" is valid text even though nothing matches it; the apostrophe and
            // accented-letter cases are rejected and leave the unfiltered 15 rows.
            using (var app = StartOnExpertFinder())
            {
                var screen = app.Run("type EntryControl " + text, "enter", "screen");
                // Valid text keeps the entry's normal colour 0F69AF; rejected text is red.
                Assert.Equal(valid ? Color.FromHex("0F69AF") : Color.Red, ((Entry)Finder().FindByName("EntryControl")).TextColor);
                Assert.Equal(!valid, screen.Contains("Search input cannot contain special characters"));
                Assert.Equal(rows, Rows(screen).Length);
            }
        }
    }
}
