/*
 * Gives the controller tests a fake HTTP context and a shared database base class. The fakes keep
 * session values, form values and response cookies in memory, so several controllers built for one
 * test share one login state. DbTest empties the tables before every test and offers helpers to
 * run SQL, seed users and books, read a single row, build controllers on the shared context and
 * turn a JsonResult into a JObject. Test classes run one at a time because they all use the same
 * database.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxbeVex.Tests
{
    // 测试用的 HttpContext：Session、Request 表单值、Response Cookie、User
    public class FakeSession : HttpSessionStateBase
    {
        /// <summary>
        /// Per-test session storage; a name that was never set reads as null.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public override object this[string name]
        {
            // Null for a missing key lets the tests clear a login by assigning null.
            get { object v; return values.TryGetValue(name, out v) ? v : null; }
            set { values[name] = value; }
        }
        public override void Remove(string name) { values.Remove(name); }
    }

    public class FakeRequest : HttpRequestBase
    {
        /// <summary>
        /// One collection serves both Form and the indexer, so values set through Form are read
        /// back either way.
        /// </summary>
        public readonly NameValueCollection Values = new NameValueCollection();
        public override NameValueCollection Form { get { return Values; } }
        public override string this[string key] { get { return Values[key]; } }
    }

    public class FakeResponse : HttpResponseBase
    {
        /// <summary>
        /// Cookies set by a controller stay here for the test to read.
        /// </summary>
        private readonly HttpCookieCollection cookies = new HttpCookieCollection();
        public override HttpCookieCollection Cookies { get { return cookies; } }
    }

    public class FakeContext : HttpContextBase
    {
        private readonly FakeSession session = new FakeSession();
        private readonly FakeRequest request = new FakeRequest();
        private readonly FakeResponse response = new FakeResponse();
        public override HttpSessionStateBase Session { get { return session; } }
        public override HttpRequestBase Request { get { return request; } }
        public override HttpResponseBase Response { get { return response; } }
        public override System.Security.Principal.IPrincipal User { get; set; }
    }

    public abstract class DbTest
    {
        /// <summary>
        /// Shared by every controller a test builds, so a login made through one controller is
        /// visible to the next.
        /// </summary>
        protected readonly FakeContext context = new FakeContext();

        // Mono 的 System.Web 首次读取配置时（如 new HttpCookie），把 ConfigurationManager 换成只读机器级配置的 Web 配置系统；
        // 站点里正是要这样，测试里让它先换过，再换回测试自己的 App.config
        static DbTest()
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
            // Keeps the test's own configuration system before System.Web replaces it.
            object own = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", flags).GetValue(null);
            new HttpCookie("init");
            // Both members are non-public, so they are reached by reflection; restoring the saved
            // system lets PetaPoco find ConnectionString in the test App.config.
            typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", flags).Invoke(null, new[] { own });
        }

        // 每个测试从空表开始（管理员行保留）
        protected DbTest()
        {
            // The rows are deleted in one batch; t_admin is not touched, so the admin/admin123
            // login keeps working.
            Sql("delete from t_user; delete from t_category; delete from t_book; delete from t_cartitem; delete from t_order; delete from t_orderitem");
        }

        /// <summary>
        /// Opens its own connection on the same entry the DAL uses, for seeding and raw changes.
        /// </summary>
        protected static void Sql(string sql, params object[] args)
        {
            using (PetaPoco.Database db = new PetaPoco.Database("ConnectionString"))
            {
                db.Execute(sql, args);
            }
        }

        protected static void AddUser(string uid, string loginname, string loginpass, string status)
        {
            Sql("insert into t_user(uid,loginname,loginpass,email,status) values(@0,@1,@2,@3,@4)", uid, loginname, loginpass, loginname + "@example.com", status);
        }

        protected static void AddBook(string bid, string bname, string author, string press, string cid, decimal currPrice, int orderBy)
        {
            // @5 is used twice, so a seeded book's list price always equals its current price.
            Sql("insert into t_book(bid,bname,author,press,cid,price,currPrice,orderBy) values(@0,@1,@2,@3,@4,@5,@5,@6)", bid, bname, author, press, cid, currPrice, orderBy);
        }

        protected static T Row<T>(string sql, params object[] args)
        {
            using (PetaPoco.Database db = new PetaPoco.Database("ConnectionString"))
            {
                // Returns the first row; indexing throws when the query finds none.
                return db.Fetch<T>(sql, args)[0];
            }
        }

        protected T Controller<T>() where T : Controller, new()
        {
            T controller = new T();
            // Builds the controller on the shared fake context with empty route data, so Session,
            // Request and Response all come from the fakes.
            controller.ControllerContext = new ControllerContext(context, new RouteData(), controller);
            return controller;
        }

        protected static JObject Json(ActionResult result)
        {
            // The cast throws when the action did not return a JsonResult.
            return JObject.FromObject(((JsonResult)result).Data);
        }
    }
}
