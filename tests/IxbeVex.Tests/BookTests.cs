/*
 * Checks the book list and book detail actions against four seeded books: three in category NOVEL
 * and one in IT. Each list call goes through a helper that fixes the page size at 2 and unwraps
 * the page from the JSON data. The tests cover paging in orderBy order, keyword and per-field
 * searches, and lookup of a single book.
 */
using System.Linq;
using IxbeVex.Controllers;
using IxbeVex.Models.Entity;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IxbeVex.Tests
{
    public class BookTests : DbTest
    {
        public BookTests()
        {
            AddBook("B3", "红楼梦", "曹雪芹", "人民文学出版社", "NOVEL", 30, 3);
            AddBook("B1", "三国演义", "罗贯中", "人民文学出版社", "NOVEL", 20, 1);
            AddBook("B2", "水浒传", "施耐庵", "人民文学出版社", "NOVEL", 25, 2);
            AddBook("B4", "C#程序设计", "张三", "清华大学出版社", "IT", 45, 1);
        }

        /// <summary>
        /// Defaults a missing page number to 1 and forces two items per page, so the paging
        /// arithmetic below stays predictable.
        /// </summary>
        private JObject List(QueryBook query)
        {
            query.pageItem = query.pageItem == 0 ? 1 : query.pageItem;
            query.limit = 2;
            return (JObject)Json(Controller<BookController>().getBookList(query))["data"];
        }

        private static string[] Names(JObject page)
        {
            return page["Items"].Select(b => (string)b["bname"]).ToArray();
        }

        [Fact]
        public void BooksOfACategoryComeAPageAtATimeInOrder()
        {
            // Novels sort by orderBy, not by insertion: B1 (1), B2 (2), B3 (3). With three novels
            // and two per page, page 1 holds B1 and B2, and TotalPages is 2.
            JObject page = List(new QueryBook { cid = "NOVEL" });
            Assert.Equal(new[] { "三国演义", "水浒传" }, Names(page));
            Assert.Equal(2, (int)page["TotalPages"]);
            Assert.Equal(new[] { "红楼梦" }, Names(List(new QueryBook { cid = "NOVEL", pageItem = 2 })));
        }

        [Fact]
        public void SearchMatchesAPartOfNameAuthorOrPress()
        {
            // %23 is the URL encoding of '#', so this expects the question to be decoded before it
            // is matched against C#程序设计.
            Assert.Equal(new[] { "C#程序设计" }, Names(List(new QueryBook { question = "C%23" })));
            Assert.Equal(new[] { "红楼梦" }, Names(List(new QueryBook { bname = "楼" })));
            Assert.Equal(new[] { "水浒传" }, Names(List(new QueryBook { author = "耐" })));
            // All three novels share this press, so TotalItems counts 3 even though the page shows
            // only 2.
            Assert.Equal(3, (int)List(new QueryBook { press = "人民" })["TotalItems"]);
        }

        [Fact]
        public void CombinationNeedsNameAuthorAndPressTogether()
        {
            Assert.Equal(new[] { "三国演义" }, Names(List(new QueryBook { bname = "三国", author = "罗", press = "人民" })));
            // Author 张 does not fit 三国演义, so the name, author and press filters must all hold at
            // once.
            Assert.Empty(List(new QueryBook { bname = "三国", author = "张", press = "人民" })["Items"]);
        }

        [Fact]
        public void BookDetailFindsTheBookOrFails()
        {
            JObject found = Json(Controller<BookController>().getBookDetail("B4"));
            Assert.Equal("200", (string)found["code"]);
            Assert.Equal(45m, (decimal)found["data"]["currPrice"]);
            // An unknown bid yields code "001".
            Assert.Equal("001", (string)Json(Controller<BookController>().getBookDetail("nope"))["code"]);
        }
    }
}
