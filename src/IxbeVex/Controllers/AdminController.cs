/*
 * Handles administrator sign-in: loginForm wraps the posted name and password in an Admin, and
 * validateLogin checks them through AdminBLL. On a match, validateLogin records the name in the
 * session and in a ten-day cookie. islogin reports that session entry as JSON and quit removes it,
 * so both depend on validateLogin having succeeded earlier in the same session. A successful login
 * and a logout both redirect to Manager/Index.
 */
using IxbeVex.Models.BLL;
using IxbeVex.Models.Entity;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace IxbeVex.Controllers
{
    public class AdminController : Controller
    {
        /// <summary>
        /// MVC creates a new controller for each request, so this AdminBLL lives for one request.
        /// </summary>
        private AdminBLL adminBLL = new AdminBLL();

        public ActionResult Login() 
        {
            return View();
        }


        /// <summary>
        /// A failed check re-renders the Login view with the Error as its model; a passed check
        /// redirects, so the Login view is not rendered.
        /// </summary>
        public ActionResult loginForm(string loginname, string loginpass) 
        {
            //封装传过来的数据
            Admin admin = new Admin();
            admin.adminname = loginname;
            admin.adminpwd = loginpass;
            //校验管理员
            Error error = validateLogin(admin);
            // A null loginError is the only success signal, since validateLogin sets a message
            // only when no admin matched.
            if (error.loginError != null)
            {
                ViewBag.Error = error;
                return View("Login", ViewBag.Error);
            }
            else
            {
                return RedirectToAction("Index", "Manager");//如果验证成功，重定向转移
            }
        }


        /// <summary>
        /// Builds an Error whose loginError is null on success and a message otherwise; session and
        /// cookie are written only on the success branch.
        /// </summary>
        private Error validateLogin(Admin admin)
        {
            Error error = new Error();
            Admin userAdmin = adminBLL.login(admin);
            if (userAdmin == null)
            {
                error.loginError = "用户名或密码错误！";
            }
            else
            {
                // The session entry is what islogin and quit read later; the cookie is written to
                // the response alongside it.
                Session["adminname"] = admin.adminname;
                HttpCookie usernameCookie = new HttpCookie("adminname", admin.adminname);
                usernameCookie.Expires = DateTime.Now.AddDays(10);//设置Cookie的有效时间
                Response.Cookies.Add(usernameCookie);      
                error.loginError = null;
                return error;
            }
            return error;
        }


        /// <summary>
        /// flag "200" means an admin name is in the session and "100" means none is. Json is called
        /// without JsonRequestBehavior.AllowGet, so MVC serves this result only to non-GET
        /// requests.
        /// </summary>
        public JsonResult islogin()
        {
            if (Session["adminname"] != null)
            {
                string adminname = Session["adminname"].ToString();
                return Json(new { flag = "200", admin = adminname, msg = "管理员已登录！" });
            }
            else
            {
                return Json(new { flag = "100", msg = "管理员未登录，请登录后再操作！" });
            }
        }


        /// <summary>
        /// 退出
        /// </summary>
        public ActionResult quit()
        {
            // Only the session entry is removed; the adminname cookie written at login is left as
            // it is.
            if (Session["adminname"] != null)
            {
                Session.Remove("adminname");
            }
            return RedirectToAction("Index", "Manager");
        }
    }
}
