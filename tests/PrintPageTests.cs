/*
 * Fetches Print.aspx over HTTP from the site at the SiteUrl app setting for two new articles and
 * checks that each page shows the title and the HTML content.
 */
using System.Configuration;
using System.Net;
using Xunit;

namespace KBVault.Tests
{
    public class PrintPageTests
    {
        [Fact]
        public void PrintShowsTheTitleAndTheDecodedContentOfEachArticle()
        {
            // Content is stored HTML-encoded, and the page must decode it once, so "&amp;amp;"
            // shows as "&amp;", not "&".
            int first = TestData.NewArticle("Printing basics", "&lt;p&gt;Load &amp;amp; print&lt;/p&gt;");
            int second = TestData.NewArticle("Paper jams", "&lt;ul&gt;&lt;li&gt;Open the tray&lt;/li&gt;&lt;/ul&gt;");
            using (var client = new WebClient())
            {
                string url = ConfigurationManager.AppSettings["SiteUrl"] + "/Print.aspx?id=";
                string page = client.DownloadString(url + first);
                Assert.Contains(">Printing basics<", page);
                Assert.Contains("<p>Load &amp; print</p>", page);
                page = client.DownloadString(url + second);
                Assert.Contains(">Paper jams<", page);
                Assert.Contains("<ul><li>Open the tray</li></ul>", page);
            }
        }
    }
}
