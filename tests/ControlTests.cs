/*
 * Checks the HTML and redirects the controls write on two served pages through the Sites fixture.
 * The first group reads /Pages/Archive/Report.aspx of the example site, where ids carry the ctl00_
 * prefix. The second reads /Lists/Documents/Page.aspx of tests/site, where they carry none, to pin
 * down the rules behind each job.
 */
using System;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace SYVIREX.UI.WebControls.Tests
{
    /// <summary>
    /// xUnit builds one Sites for the whole class, so both servers start once and serve every test.
    /// </summary>
    public class ControlTests : IClassFixture<Sites>
    {
        private readonly Sites sites;

        public ControlTests(Sites sites)
        {
            this.sites = sites;
        }

        // One test a job, on a page of the example site.

        [Fact]
        public void TodayWritesTodaysDateInFormatAndCulture()
        {
            string today = DateTime.Now.ToString("dddd d MMMM yyyy", new CultureInfo("it-IT"));
            // The expected date uses the same pattern and Italian culture as the page, and it must
            // sit inside the span that the control writes.
            Assert.Contains("<span id=\"ctl00_Today\">" + today + "</span>", sites.Get(Sites.Example));
        }

        [Fact]
        public void SiteSearchWritesSearchBoxAndRedirectsPostedTerm()
        {
            Assert.Contains("<label class=\"\" for=\"ctl00_Search\">Cerca</label><input class=\"\" title=\"\" type=\"text\" name=\"ctl00$Search\" id=\"ctl00_Search\" value=\"\" /><input class=\"\" type=\"submit\" title=\"\" value=\"Trova\" name=\"ctl00$Search_button\" id=\"ctl00_Search_button\" />", sites.Get(Sites.Example));

            // The button's own name and value go with the post, which is how the click is read.
            var response = sites.Post(Sites.Example, "ctl00$Search", "a b", "ctl00$Search_button", "Trova");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // The term "a b" reaches the results URL form-encoded as a+b under k.
            Assert.Equal("/SearchCenter/Pagine/Results.aspx?k=a+b", response.Headers.Location.OriginalString);
        }

        [Fact]
        public void MenuWritesFlatListWithCurrentPageSelected()
        {
            // With the current page at /Pages/Archive/Report.aspx, both Archive entries take the
            // selected class while News keeps the plain one.
            Assert.Contains("<ul id=\"ctl00_Menu\" class=\"PRIVEREN-CssClassMenu\"><li class=\"PRIVEREN-CssClassMenuItem\"><a href=\"/Pages/News/Default.aspx\">News</a></li>\n"
                + "<li class=\"PRIVEREN-CssClassMenuSelectedItem\"><a href=\"/Pages/Archive/Default.aspx\">Archive</a></li>\n"
                + "<li class=\"PRIVEREN-CssClassMenuSelectedItem\"><a href=\"/Pages/Archive/Report.aspx\">Annual report</a></li>\n</ul>", sites.Get(Sites.Example));
        }

        [Fact]
        public void SiteMapMenuWritesNestedListsWithCurrentSectionMarked()
        {
            // Archive, the section holding the current page, has its link wrapped in strong, and
            // its child is written lower-cased with its URL repeated as the li title.
            Assert.Contains("<div><ul><li><a href=\"/Pages/News/Default.aspx\">News</a></li><li><a href=\"/Pages/Archive/Default.aspx\"><strong>Archive</strong></a>"
                + "<ul><li title=\"/pages/archive/report.aspx\"><strong><a href=\"/pages/archive/report.aspx\">Annual report</a></strong></li></ul></li></ul></div>", sites.Get(Sites.Example));
        }

        [Fact]
        public void SiteMapPathWritesBreadcrumbEndingInListItemTitle()
        {
            // The trail ends in Report, the title that SPWeb.GetObject gives the current page: its
            // file name without .aspx.
            Assert.Contains("<span id=\"ctl00_Path\"><span><a href=\"/Default.aspx\">Home</a></span> &gt; <span><a href=\"/Pages/Archive/Default.aspx\">Archive</a></span>"
                + "<span> &gt; </span><span><a href=\"/Pages/Archive/Report.aspx\">Annual report</a></span> &gt; Report</span>", sites.Get(Sites.Example));
        }

        // The rules that the jobs rest on, on the page of tests/site.

        [Theory]
        [InlineData(2, "/sites/hr/Pages/a.aspx", "/sites/hr/default.aspx", true)]
        [InlineData(2, "/sites/hr/Pages/a.aspx", "/sites/it/default.aspx", false)]
        [InlineData(0, "/sites/hr/Pages/a.aspx", "/sites/it/default.aspx", false)]
        [InlineData(1, "/sites/hr/Pages/a.aspx", "/sites/it/default.aspx", true)]
        [InlineData(3, "/sites/hr/Pages/a.aspx", "/sites/hr/default.aspx", false)]
        [InlineData(2, "/Sites/HR/Pages/a.aspx", "/sites", true)]
        [InlineData(2, "/sites", "/sites/hr/default.aspx", false)]
        [InlineData(2, "/sites/hr/Pages/a.aspx", "", false)]
        public void SelectedMenuItemComparesLevelNumberSelectionSegments(int level, string currentUrl, string menuUrl, bool selected)
        {
            // Both controls must agree on every row. Leading path segments are compared without
            // case. At level 2, /sites/hr/Pages/a.aspx matches /sites/hr/default.aspx but not
            // /sites/it/default.aspx. Level 1 matches either, and level 3 fails on Pages against
            // default.aspx. Level 0, an empty menu URL, or a current URL with too few segments
            // gives false.
            Assert.Equal(selected, new Menu { LevelNumberSelection = level }.SelectedMenuItem(currentUrl, menuUrl));
            Assert.Equal(selected, new SiteMapMenu { LevelNumberSelection = level }.SelectedMenuItem(currentUrl, menuUrl));
        }

        [Fact]
        public void MenuStopsAtDepthLimitAndLeavesOutExcludedItems()
        {
            // Only Root and Lists are written: deeper and excluded items are missing, and Lists,
            // having no URL, gets an empty href.
            Assert.Contains("<ul id=\"Menu\" class=\"PRIVEREN-CssClassMenu\"><li class=\"PRIVEREN-CssClassMenuItem\"><a href=\"/Default.aspx\">Root</a></li>\n"
                + "<li class=\"PRIVEREN-CssClassMenuItem\"><a href=\"\">Lists</a></li>\n</ul>", sites.Get(Sites.Rules));
        }

        [Fact]
        public void MenusWithAccessibleOffWriteStandardMenu()
        {
            string page = sites.Get(Sites.Rules);
            // \s* lets whitespace stand between each wrapper div and the level1 list.
            Assert.Matches("<div id=\"Standard\">\\s*<ul class=\"level1\">", page);
            Assert.Matches("<div id=\"StandardMap\">\\s*<ul class=\"level1\">", page);
        }

        [Fact]
        public void SiteMapMenuMarksWithStrongOnlyWithoutSelectedClassAndWritesItemsWithoutUrlAsText()
        {
            string page = sites.Get(Sites.Rules);
            // The instance without a selected class marks the current path with strong, and it
            // writes Lists, which has no URL, as bare text.
            Assert.Contains("<div><ul><li><strong>Lists</strong><ul><li title=\"/lists/pages.aspx\"><strong><a href=\"/lists/pages.aspx\">Site Pages</a></strong></li></ul></li>"
                + "<li><a href=\"/About.aspx\">About</a></li></ul></div>", page);
            // This instance marks the same path with the top-on and sub-on classes instead.
            Assert.Contains("<div><ul><li class=\"top-on\">Lists<ul><li title=\"/lists/pages.aspx\" class=\"sub-on\"><a href=\"/lists/pages.aspx\">Site Pages</a></li></ul></li>"
                + "<li><a href=\"/About.aspx\">About</a></li></ul></div>", page);
        }

        [Fact]
        public void SiteMapPathLeavesOutNodesLinksAllItemsAndHonoursShowPageTitle()
        {
            string page = sites.Get(Sites.Rules);
            string trail = "<span><a href=\"/Default.aspx\">Root</a></span> &gt; <span><a href=\"../Documents.aspx\">Documents</a></span>"
                + "<span> &gt; </span><span><a href=\"/Lists/Documents/Page.aspx\">Document page</a></span>";
            Assert.Contains("<span id=\"Path\">" + trail + " &gt; Page</span>", page);
            // With the page title turned off, nothing follows the last node of the trail.
            Assert.Contains("<span id=\"NoTitle\">" + trail + "</span>", page);
            // On Other.aspx the trail is only Root, then the title taken from that file name.
            Assert.Contains("<span id=\"Path\"><span><a href=\"/Default.aspx\">Root</a></span> &gt; Other</span>", sites.Get("http://127.0.0.1:18090/Other.aspx"));
        }

        [Fact]
        public async Task SiteSearchRendersEmptyTermAgainAndTakesImageButtonClick()
        {
            // Search_button.x and .y are the coordinates that an image button posts in place of
            // its name.
            var empty = sites.Post(Sites.Rules, "Search", "", "Search_button.x", "3", "Search_button.y", "4");
            // An empty term does not redirect, and the page comes back with an empty box.
            Assert.Equal(HttpStatusCode.OK, empty.StatusCode);
            string html = await empty.Content.ReadAsStringAsync();
            Assert.Contains("type=\"text\" name=\"Search\" id=\"Search\" value=\"\" />", html);
            Assert.DoesNotContain("name=\"Hidden\"", html);

            var clicked = sites.Post(Sites.Rules, "Search", "x&y", "Search_button.x", "3", "Search_button.y", "4");
            Assert.Equal(HttpStatusCode.Found, clicked.StatusCode);
            // The & in the term is encoded as %26 so it cannot split the query.
            Assert.Equal("/SearchCenter/Pagine/Results.aspx?k=x%26y", clicked.Headers.Location.OriginalString);
        }

        [Fact]
        public void TodayFallsBackToLongDateWithoutFormat()
        {
            // Without a format, the rules page expects the long date pattern D in en-US.
            Assert.Contains("<span id=\"Today\">" + DateTime.Now.ToString("D", new CultureInfo("en-US")) + "</span>", sites.Get(Sites.Rules));
        }
    }
}
