/*
 * Exercises the administrator side: login, the member list, categories, books and orders. Most
 * calls go straight to ManagerController and read its JSON page. The delete-member test instead
 * sends the action through ControllerActionInvoker, so the controller's filters run as they would
 * on the site. It checks that, without an administrator in the session, the request is redirected
 * to the login page and the member is kept. Status codes stored as text are expected back in
 * words.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using IxbeVex.Controllers;
using IxbeVex.Models.Entity;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IxbeVex.Tests
{
    public class ManagerTests : DbTest
    {
        private static JToken[] Items(ActionResult result)
        {
            // Unwraps the Items array from a JSON page result.
            return Json(result)["data"]["Items"].ToArray();
        }

        // 像站点一样经过过滤器调用动作，取回结果而不输出
        private class Invoker : ControllerActionInvoker
        {
            /// <summary>
            /// Supplies the action's arguments in place of model binding from the request.
            /// </summary>
            public IDictionary<string, object> Parameters;
            public ActionResult Result;
            /// <summary>
            /// Returns the prepared arguments as they are, so the action receives exactly the one
            /// parameter given to Invoke.
            /// </summary>
            protected override IDictionary<string, object> GetParameterValues(ControllerContext controllerContext, ActionDescriptor actionDescriptor) { return Parameters; }
            /// <summary>
            /// Keeps the result instead of executing it, so nothing is written to the fake
            /// response.
            /// </summary>
            protected override void InvokeActionResult(ControllerContext controllerContext, ActionResult actionResult) { Result = actionResult; }
        }

        private ActionResult Invoke(string action, string parameter, object value)
        {
            ManagerController controller = Controller<ManagerController>();
            // Lets InvokeAction skip request validation of the fake request.
            controller.ValidateRequest = false;
            Invoker invoker = new Invoker { Parameters = new Dictionary<string, object> { { parameter, value } } };
            // Runs the authorization and action filters before the action, as a real request
            // would.
            invoker.InvokeAction(controller.ControllerContext, action);
            return invoker.Result;
        }

        [Fact]
        public void AdministratorLogsInWithTheSchemaAccountOnly()
        {
            // A wrong password keeps the login page and sets loginError.
            var wrong = (ViewResult)Controller<AdminController>().loginForm("admin", "wrong");
            Assert.Equal("用户名或密码错误！", ((Error)wrong.ViewBag.Error).loginError);
            // Flag "100" is what islogin returns while no administrator is logged in.
            Assert.Equal("100", (string)Json(Controller<AdminController>().islogin())["flag"]);

            // admin / admin123 is the administrator row that the DbTest cleanup leaves in place;
            // success redirects to the Manager controller.
            var right = (RedirectToRouteResult)Controller<AdminController>().loginForm("admin", "admin123");
            Assert.Equal("Manager", right.RouteValues["controller"]);
            Assert.Equal("admin", (string)Json(Controller<AdminController>().islogin())["admin"]);
            // quit clears the administrator login, so islogin returns flag "100" again.
            Controller<AdminController>().quit();
            Assert.Equal("100", (string)Json(Controller<AdminController>().islogin())["flag"]);
        }

        [Fact]
        public void MembersAreListedWithStatusInWordsAndDeleted()
        {
            AddUser("U1", "tom", "tom123", "1");
            AddUser("U2", "lily", "lily123", "0");
            ManagerController controller = Controller<ManagerController>();
            //管理员未登录：转到登录页，会员未删除
            Assert.Equal("Login", ((RedirectToRouteResult)Invoke("deleteUserInfo", "uid", "U2")).RouteValues["action"]);

            // Stored status "1" reads as 已激活 and "0" as 未激活.
            var statuses = Items(controller.ajaxGetUserList(1, 10)).ToDictionary(u => (string)u["loginname"], u => (string)u["status"]);
            Assert.Equal("已激活", statuses["tom"]);
            Assert.Equal("未激活", statuses["lily"]);

            context.Session["adminname"] = "admin";
            // With an administrator in the session, the same filtered call now deletes U2.
            Assert.Equal("200", (string)Json(Invoke("deleteUserInfo", "uid", "U2"))["code"]);
            // A second delete of U2 matches no row and reports "001".
            Assert.Equal("001", (string)Json(controller.deleteUserInfo("U2"))["code"]);
            // Only tom is left.
            Assert.Single(Items(controller.ajaxGetUserList(1, 10)));
        }

        [Fact]
        public void CategoriesAreAddedEditedAndDeleted()
        {
            ManagerController controller = Controller<ManagerController>();
            controller.addCategory(new Category { cname = "计算机", pid = "", desc = "", orderBy = "2" });
            controller.addCategory(new Category { cname = "文学", pid = "", desc = "文学类", orderBy = "1" });
            // 文学 has orderBy "1", so it is first on the page and becomes the parent of the next
            // category.
            string literature = (string)Items(controller.ajaxGetCategoryFirst(1, 10))[0]["cid"];
            controller.addCategory(new Category { cname = "小说", pid = literature, desc = "", orderBy = "" });

            Assert.Equal(new[] { "文学", "计算机" }, Items(controller.ajaxGetCategoryFirst(1, 10)).Select(c => (string)c["cname"]));
            Category novel = Row<Category>("select * from t_category where pid=@0", literature);
            // An empty orderBy is saved as null.
            Assert.Null(novel.orderBy);

            // Category edits and deletes answer with text content rather than JSON.
            Assert.Contains("修改成功", ((ContentResult)controller.editCategory(new Category { cid = novel.cid, cname = "长篇小说", pid = literature, desc = "d" })).Content);
            Assert.Equal("长篇小说", Row<Category>("select * from t_category where cid=@0", novel.cid).cname);
            Assert.Contains("删除成功", ((ContentResult)controller.deleteCategory(novel.cid)).Content);
            // A second delete of the same cid fails.
            Assert.Contains("删除失败", ((ContentResult)controller.deleteCategory(novel.cid)).Content);
        }

        [Fact]
        public void AddedBookIsListed()
        {
            ManagerController controller = Controller<ManagerController>();
            // The list price (59) differs from the current price (45.5); the list must report
            // currPrice.
            Book book = new Book { bname = "C#程序设计", author = "张三", press = "清华大学出版社", price = 59, currPrice = 45.5m, cid = "IT", orderBy = 1 };

            Assert.Contains("添加成功", ((ContentResult)controller.addBook(book)).Content);
            Assert.Equal(45.5m, (decimal)Assert.Single(Items(controller.ajaxGetAllBook(1, 10)))["currPrice"]);
        }

        [Fact]
        public void OrdersAreListedAndFilteredWithStatusInWords()
        {
            Sql("insert into t_order(oid,status) values('O1','1'),('O2','2'),('O3','3'),('O4','2')");
            ManagerController controller = Controller<ManagerController>();

            // Status text maps as "1" to 未付款, "2" to 已付款 and "3" to 已发货.
            Assert.Equal(new[] { "已付款", "已发货", "未付款" }, Items(controller.ajaxGetOrderList(1, 10)).Select(o => (string)o["status"]).Distinct().OrderBy(s => s));
            JToken[] paid = Items(controller.findOrderByStatus("2", 1, 10));
            // Filtering on status "2" returns exactly O2 and O4.
            Assert.Equal(new[] { "O2", "O4" }, paid.Select(o => (string)o["oid"]).OrderBy(s => s));
            Assert.All(paid, o => Assert.Equal("已付款", (string)o["status"]));
        }
    }
}
