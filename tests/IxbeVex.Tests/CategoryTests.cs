/*
 * Seeds two top-level categories (pid null) and one child under each, then checks both category
 * listings. Top-level rows come back ordered by their orderBy column, and the second-level listing
 * returns only the children of the given parent.
 */
using System.Linq;
using IxbeVex.Controllers;
using Xunit;

namespace IxbeVex.Tests
{
    public class CategoryTests : DbTest
    {
        [Fact]
        public void CategoryFirstAndSecondListTheTwoLevels()
        {
            Sql("insert into t_category values('F2','小说',null,'',2),('F1','文学',null,'',1),('S1','诗歌','F1','',1),('S2','武侠','F2','',1)");
            CategoryController controller = Controller<CategoryController>();

            var first = Json(controller.CategoryFirst());
            Assert.Equal("200", (string)first["code"]);
            // F2 was inserted first, but F1 has orderBy 1, so it is listed first.
            Assert.Equal(new[] { "F1", "F2" }, first["data"].Select(c => (string)c["cid"]));

            var second = Json(controller.CategorySecond("F1"))["data"];
            // Only S1 has pid F1.
            Assert.Equal("诗歌", (string)Assert.Single(second)["cname"]);
        }
    }
}
