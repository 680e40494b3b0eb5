/*
 * Checks that a Spider search over the query words finds published articles matching a word prefix
 * in title or content, pages them, and reports the total count.
 */
using System.Linq;
using KBSearch;
using Xunit;

namespace KBVault.Tests
{
    public class KBSearchTests
    {
        [Fact]
        public void SearchPagesThroughPublishedArticlesThatMatchAnyWordPrefix()
        {
            string first = TestData.UniqueWord("alpha"), second = TestData.UniqueWord("beta");
            int byTitle = TestData.NewArticle(first + "suffix guide", "plain text");
            int byContent = TestData.NewArticle("Other guide", "about " + second);
            // These three hold the query words yet must stay out: a draft, one whose end date is
            // today, and one starting tomorrow.
            TestData.NewArticle(first, "draft", isDraft: 1);
            TestData.NewArticle(first, "ended", startDays: -10, endDays: 0);
            TestData.NewArticle(second, "not yet", startDays: 1, endDays: 10);
            TestData.NewArticle("Unrelated", "nothing here");

            var spider = new Spider(first + " " + second, 1);
            var found = spider.Search(1).Concat(spider.Search(2)).Select(r => r.Id).OrderBy(id => id);
            Assert.Equal(new[] { byTitle, byContent }, found);
            Assert.Empty(spider.Search(3));
            Assert.Equal(2, spider.ResultCount());

            // A word no article holds gives an empty first page and a count of zero.
            var none = new Spider(TestData.UniqueWord("gamma"), 10);
            Assert.Empty(none.Search(1));
            Assert.Equal(0, none.ResultCount());
        }
    }
}
