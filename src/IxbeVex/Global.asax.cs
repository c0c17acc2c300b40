/*
 * Sets up MVC routing once at start-up and puts a UTF-8 charset on every response.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace IxbeVex
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // An empty path goes to Home/Index; /Book/Detail/5 gives controller Book, action
            // Detail and id 5.
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }

        // Mono 不会自己在 Content-Type 中带上 charset，Content(...) 返回的中文会被浏览器错认编码
        protected void Application_BeginRequest()
        {
            Response.Charset = "utf-8";
        }
    }
}
