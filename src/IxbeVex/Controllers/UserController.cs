/*
 * Handles user registration, login, password reset, login-status checks, logout and account edits
 * over session state. GetSecurityCode puts an image code in Session["verifyCode"], and
 * ajaxSendEmail puts an email code and its target address in Session["emailCode"] and
 * Session["codeEmail"]. registForm and PwdForm read these values and pass them to validateRegist,
 * so the client must request both codes in the same session before submitting. A successful login
 * stores the name in Session["loginname"] and a cookie; islogin, quit and SaveUserInfo then read
 * or change that session entry.
 */
using CommonUtils;
using IxbeVex.Models.Entity;
using IxbeVex.Models.BLL;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Text.RegularExpressions;

namespace IxbeVex.Controllers
{
    /// <summary>
    /// Each action reads form values from Request or bound parameters and answers with a view, a
    /// redirect, inline script or JSON.
    /// </summary>
    public class UserController : Controller
    {
        /// <summary>
        /// A new UserBLL is created with each controller instance, while methodUtil is static and
        /// shared by every instance and request.
        /// </summary>
        UserBLL userBLL = new UserBLL();
        private static MethodUtils methodUtil = new MethodUtils();

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <returns></returns>
        public ActionResult GetSecurityCode()
        {
            //创建随机数的验证码
            string vCode = methodUtil.CreateRandomCode(4);
            //把验证码保存到session
            Session["verifyCode"] = vCode;
            //用验证码生成图片数据
            byte[] iByte = methodUtil.CreateValidateGraphic(vCode);
            //把图片数据返回浏览器，浏览器以为它是图片
            return File(iByte, "image/Jpeg");
        }
        /// <summary>
        /// 注册
        /// </summary>
        /// <returns></returns>
        public ActionResult Regist()
        {
            return View();
        }

        /// <summary>
        ///注册表单提交  
        /// </summary>
        /// <returns></returns>
        public ActionResult registForm()
        {
            //后台Session中激活码
            string serverEmailCode = Session["emailCode"] == null ? "" : Session["emailCode"].ToString().ToUpper();
            // An empty value means no email code was requested in this session, so the browser
            // gets a script alert and is sent back to the register page before any field is read.
            if (String.IsNullOrEmpty(serverEmailCode))
            {
                return Content("<script language='javascript' type='text/javascript'>"
                    + "alert('请点击获取激活码按钮！');history.go(1);location.href = '/User/Regist'; </script>");
            }

            //接收注册数据
            string loginname = Request["loginname"];
            // Absent form fields arrive as null. Only loginname is replaced with "" below, so that
            // validateRegist still runs the username checks and reports an empty name.
            string loginpass = Request["loginpass"];
            string reloginpass = Request["reloginpass"];
            string email = Request["email"];
            string emailCode = Request["emailCode"]; //用户输入的激活码
            string verifyCode = Request["verifyCode"];
            // Assumes GetSecurityCode was called earlier in this session so that the image code
            // exists.
            string serverVerifyCode = Session["verifyCode"].ToString(); //后台Session中验证码

            //用表单数据封装为一个User对象
            User formUser = new User
            {
                loginname = loginname ?? "", //没有用户名按空用户名校验
                loginpass = loginpass,
                reloginpass = reloginpass,
                email = email,
                emailCode = emailCode,
                verifyCode = verifyCode
            };

            //校验表单数据是否有错误
            Error error = validateRegist(formUser, serverEmailCode, serverVerifyCode);

            //如果校验失败
            if (error.loginnameError != null || error.loginpassError != null ||
                error.reloginpassError != null || error.verifyError != null ||
                error.emailError != null || error.emailCodeError != null)
            {
                //保存错误消息
                ViewBag.Error = error;
                //返回到注册页面
                return View("Regist", ViewBag.Error);
            }

            //注册
            //创建随机的用户ID，一个32位随机数
            string uid = methodUtil.CreateRandomCode(32).ToUpper();//切记要转换大写
            //把表单User窗卡给Service的regist方法
            User user = new User
            {
                uid = uid,
                loginname = loginname,
                loginpass = loginpass,
                email = email,
                status = "1", //手机验证取消操作 暂设为1 
                activationCode = serverEmailCode
            };
            //传入参数
            if (userBLL.insertUser(user))
            {
                // The message is placed in ViewBag.Msg and Msg.cshtml is rendered as a partial
                // view.
                ViewBag.Msg = "恭喜，注册成功，请马上登陆！";
                return PartialView("~/Views/Msg.cshtml", ViewBag.Text);
            }
            else
            {
                // A failed insert returns the register view without an error object.
                return View("Regist");
            }
        }

        /// <summary>
        /// HttpResult 基础类 继承Controller类  
        /// Josn 数据对象
        /// </summary>
        /// <returns></returns>
        public ActionResult ajaxValidateLoginname(string loginname)
        {
            //创建Json数据对象，用来保存对客户端发送的数据
            return Json(new { result = userBLL.validateLoginname(loginname) });
        }
        /// <summary>
        /// Returns false for a null or empty address without calling the business layer.
        /// </summary>
        public ActionResult ajaxValidateEmail(string email)
        {
            //创建Json数据对象，用来保存对客户端发送的数据  
            bool boo = false;

            if (!String.IsNullOrEmpty(email))
            {
                boo = userBLL.validateEmail(email);
            }

            return Json(new { result = boo });
        }
        public ActionResult ajaxValidateVerifyCode(string verifyCode)
        {
            bool boo = false;
            if (!String.IsNullOrEmpty(verifyCode) && Session["verifyCode"] != null)
            {
                string serVerifyCode = Session["verifyCode"].ToString();
                // The comparison ignores case, so input "aB3x" matches a stored "AB3X". The result
                // is false when either value is missing.
                if (serVerifyCode.ToLower() == verifyCode.ToLower())
                {
                    boo = true;
                }
            }
            return Json(new { result = boo });

        }

        /// <summary>
        /// 发送邮箱验证码
        /// </summary>
        /// <param name="sendEmail"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public ActionResult ajaxSendEmail(string sendEmail, string email)
        {
            bool boo = false;
            // sendEmail only acts as a flag. Both parameters must be non-empty before a code is
            // made.
            if (!String.IsNullOrEmpty(sendEmail) && !String.IsNullOrEmpty(email.Trim()))
            {
                //生成一个随机码，把这个验证码放到Session中，方便后台核对
                string c = methodUtil.CreateRandomCode(6);
                // Each call overwrites the earlier code, so only the most recently sent code can
                // pass validation.
                Session["emailCode"] = c;
                // validateRegist later requires the form email to equal this address exactly.
                Session["codeEmail"] = email; //激活码只对发送到的邮箱有效
                // The user receives the uppercase form of the code. Both sides are uppercased when
                // compared, so the case typed does not matter.
                boo = methodUtil.Sends(email, c.ToUpper());
            }

            return Json(new { result = boo });
        }


        /// <summary>
        /// 校验表单 
        /// 以弹窗的方式返回验证信息  
        /// AjaxJson 方式。
        /// </summary>
        /// <param name="formUser"></param>
        /// <param name="eCode"></param>
        /// <param name="vCode"></param>
        /// <returns>返回验证信息</returns>
        ///
        private Error validateRegist(User formUser, string eCode, string vCode)
        {
            //用来封住表单中所有输入项的错误信息
            Error error = new Error();

            //获取表单中的数据
            string loginname = formUser.loginname;

            // loginname is null only when the caller leaves it unset, as PwdForm does. registForm
            // passes "" so these checks always run during registration.
            if (loginname != null) //找回密码时没有用户名
            {
                if (String.IsNullOrEmpty(loginname.Trim()))
                {
                    error.loginnameError = "用户名不能为空！";
                }
                else if (loginname.Length < 3 || loginname.Length > 20)
                {
                    // Length is counted in characters and both bounds are inclusive: "ab" fails,
                    // while "abc" and a 20-character name pass.
                    error.loginnameError = "用户名长度必须在3~20之间！";
                }
                else if (!userBLL.validateLoginname(loginname))
                {  //切记不要放在空判断里面。
                    // validateLoginname returning false is treated as the name already being
                    // taken. The lookup is reached only after the empty and length checks pass.
                    error.loginnameError = "用户名已被注册！";
                }
            }

            string loginpass = formUser.loginpass;

            // The empty check trims the value, but the length check uses the untrimmed value, so "
            // " is reported as empty while " ab" passes with length 3.
            if (String.IsNullOrEmpty(loginpass.Trim()))
            {
                error.loginpassError = "密码不能为空！";
            }
            else if (loginpass.Length < 3 || loginpass.Length > 20)
            {
                error.loginpassError = "密码长度必须在3~20之间！";
            }

            string reloginpass = formUser.reloginpass;

            if (String.IsNullOrEmpty(reloginpass.Trim()))
            {
                error.reloginpassError = "确认密码不能为空！";
            }
            else if (!reloginpass.Equals(loginpass))
            {
                // Exact, case-sensitive comparison with the password field.
                error.reloginpassError = "两次输入不一致！";
            }

            string email = formUser.email;

            if (String.IsNullOrEmpty(email.Trim()))
            {
                error.emailError = "Email不能为空！";
            }
            else if (!Regex.IsMatch(email, @"^([a-zA-Z0-9_-])+@([a-zA-Z0-9_-])+((\.[a-zA-Z0-9_-]{2,3}){1,2})$"))
            {
                error.emailError = "Email格式错误！";
            }

            //验证码校验
            string verifyCode = formUser.verifyCode;

            if (String.IsNullOrEmpty(verifyCode.Trim()))
            {
                error.verifyError = "验证码不能为空！";
            }
            else if (!verifyCode.ToLower().Equals(vCode.ToLower()))
            {
                // Compared to the session image code ignoring case.
                error.verifyError = "验证码错误！";
            }

            //邮箱验证码校验
            string emailCode = formUser.emailCode;

            if (String.IsNullOrEmpty(emailCode.Trim()))
            {
                error.emailCodeError = "激活码不能为空！";
            }
            else if (!emailCode.ToUpper().Equals(eCode.ToUpper()) || email != (string)Session["codeEmail"])
            {
                error.emailCodeError = "激活码错误！";
            }

            // Each field holds at most one message, from the first check that fails. Callers treat
            // any non-null field as a failed validation.
            return error;
        }

        /// <summary>
        /// 登录页面  login.cshtml  (空)
        /// </summary>
        /// <returns></returns>
        public ActionResult Login()
        {
            return View();
        }
        /// <summary>
        /// login.cshtml表单提交页面
        /// </summary>
        /// <returns></returns>
        public ActionResult loginForm()
        {
            string loginname = Request["loginname"];
            string loginpass = Request["loginpass"];
            User formUser = new User
            {
                loginname = loginname,
                loginpass = loginpass
            };
            //userBLL 进行登录验证
            Error error = validateLogin(formUser);

            //如果校验失败
            if (error.loginError != null)
            {
                //保存错误消息
                ViewBag.Error = error;
                //返回到登录页面
                return View("Login", ViewBag.Error);
            }
            else
            {
                // The session entry and cookie were already set inside validateLogin before this
                // redirect.
                return Redirect("/Home/Index");
            }
        }

        private Error validateLogin(User user)
        {
            Error error = new Error();
            // A null result means no user matched the submitted name and password.
            User loginUser = userBLL.login(user);
            if (loginUser == null)
            {
                error.loginError = "用户名或密码错误！";
            }
            else
            {
                // Only status "0" is rejected. Any other status on a found user is accepted, and
                // registForm stores "1".
                if (loginUser.status == "0")
                {
                    error.loginError = "账户还没有激活！";
                }
                else
                {
                    // Stores the submitted name, not the one read back from the business layer, in
                    // the session and in a cookie that expires ten days from now.
                    Session["loginname"] = user.loginname;
                    HttpCookie cookie = new HttpCookie("loginname", user.loginname);
                    cookie.Expires = DateTime.Now.AddDays(10);
                    Response.Cookies.Add(cookie);
                    error.loginError = null;
                    return error;
                }
            }
            return error;
        }

        /// <summary>
        /// 重置密码
        /// Pwd.cshtml
        /// </summary>
        /// <returns></returns>
        public ActionResult Pwd()
        {
            return View();
        }

        /// <summary>
        /// 重置密码表单提交
        /// </summary>
        /// <returns></returns>
        public ActionResult PwdForm()
        {
            //注意命名、防止冲突
            string newpass = Request["newpass"];
            string reloginpass = Request["reloginpass"];
            string email = Request["email"];
            string emailCode = Request["emailCode"];
            string verifyCode = Request["verifyCode"];

            // Like registration, a reset with no email code in the session is answered with a
            // script alert that redirects to the register page.
            if (Session["emailCode"] == null)
            {
                return Content("<script language='javascript' type='text/javascript'>"
                   + "alert('请点击获取激活码按钮！');history.go(1);location.href = '/User/Regist'; </script>");
            }
            //后台Session中激活码
            string serverEmailCode = Session["emailCode"].ToString().ToUpper();
            // formUser below leaves loginname null, so validateRegist skips the username checks
            // but applies every other rule, including the code-to-address binding.
            string serverVerifyCode = Session["verifyCode"].ToString(); //后台Session中验证码
            //用表单数据封装为一个User对象
            User formUser = new User
            {
                loginpass = newpass,
                reloginpass = reloginpass,
                email = email,
                emailCode = emailCode,
                verifyCode = verifyCode
            };

            //校验表单数据是否有错误
            Error error = validateRegist(formUser, serverEmailCode, serverVerifyCode);

            //如果校验失败
            if (error.loginnameError != null || error.loginpassError != null ||
                error.reloginpassError != null || error.verifyError != null ||
                error.emailError != null || error.emailCodeError != null)
            {
                //保存错误消息
                ViewBag.Error = error;
                //返回到重置密码页面
                return View("Pwd", ViewBag.Error);
            }

            //修改密码
            if (userBLL.updateUserPwd(formUser.email, formUser.loginpass))
            {
                // The password update is keyed by the submitted email, which validation has
                // already tied to the address that received the code.
                ViewBag.Msg = "修改密码成功，请重新登录";
                return PartialView("~/Views/Msg.cshtml", ViewBag.Text);
            }
            else
            {
                return View("Pwd");
            }
        }

        /// <summary>
        /// 获取登录状态
        /// </summary>
        /// <returns></returns>
        public JsonResult islogin()
        {
            // A user counts as logged in only when the session name is non-null and non-empty.
            // Code "200" means logged in and "100" means not logged in.
            if (Session["loginname"] != null && Session["loginname"].ToString() != "")
            {
                string loginname = Session["loginname"].ToString();
                return Json(new { code = "200", loginname = loginname, text = "用户已登录！" });
            }
            else
            {
                return Json(new { code = "100", text = "该用户未登录，请登录后再操作！" });
            }
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public ActionResult quit()
        {
            if (Session["loginname"] != null)
            {
                // Only the session entry is removed. The loginname cookie written at login is left
                // in place.
                Session.Remove("loginname");
            }
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// 账户管理
        /// </summary>
        /// <returns></returns>
        public ActionResult userAccount()
        {
            return View();
        }

        public JsonResult SaveUserInfo(User user)
        {
            // With no logged-in name, loginUser is null and uid becomes "". This ties the update
            // to the session user and not to any uid posted in the form.
            User loginUser = UserBLL.findUidByLoginname((string)Session["loginname"]);
            user.uid = loginUser == null ? "" : loginUser.uid; //只能修改已登录会员本人的信息
            int size = userBLL.updateUserInfo(user);
            // A non-zero count from updateUserInfo is treated as success.
            if (size != 0)
            {
                // Keeps the session in step with a changed login name so that islogin reports the
                // new name. The cookie is not rewritten.
                Session["loginname"] = user.loginname; //登录名可能已修改
                return Json(new { code = "200", text = "保存用户信息成功！" });
            }
            else
            {
                return Json(new { code = "001", text = "保存用户信息失败，系统繁忙！" });
            }
        }

    }
}
