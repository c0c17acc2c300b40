/*
 * Tests the member side of UserController: the captcha image, registration with a mailed code,
 * field-by-field form errors, login, password reset and saving account details. Form posts are
 * simulated by writing into the shared fake request, and codes are read back from the shared fake
 * session. Values written earlier in a test stay in the form, so later posts override only the
 * fields they name.
 */
using System.Web.Mvc;
using IxbeVex.Controllers;
using IxbeVex.Models.Entity;
using Xunit;

namespace IxbeVex.Tests
{
    public class UserTests : DbTest
    {
        /// <summary>
        /// Takes name/value pairs; an odd count throws on the missing value. Form values are kept,
        /// not cleared, between calls.
        /// </summary>
        private UserController Post(params string[] form)
        {
            for (int i = 0; i < form.Length; i += 2) context.Request.Form.Set(form[i], form[i + 1]);
            return Controller<UserController>();
        }

        [Fact]
        public void CaptchaIsAJpegOfTheSessionCode()
        {
            var image = (FileContentResult)Controller<UserController>().GetSecurityCode();
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { image.FileContents[0], image.FileContents[1] });
            string code = (string)context.Session["verifyCode"];
            Assert.Equal(4, code.Length);
            // The lower-cased code still validates, so the comparison ignores case.
            Assert.True((bool)Json(Controller<UserController>().ajaxValidateVerifyCode(code.ToLower()))["result"]);
            Assert.False((bool)Json(Controller<UserController>().ajaxValidateVerifyCode("????"))["result"]);
        }

        [Fact]
        public void RegisterWithTheMailedCodeCreatesTheMember()
        {
            UserController controller = Controller<UserController>();
            // Generates the captcha first so a verifyCode is in the session for the form.
            controller.GetSecurityCode();
            // Sending the email code puts emailCode into the session, which the form then echoes.
            Assert.True((bool)Json(controller.ajaxSendEmail("1", "tom@example.com"))["result"]);
            controller = Post("loginname", "tom", "loginpass", "tom123", "reloginpass", "tom123", "email", "tom@example.com",
                "emailCode", (string)context.Session["emailCode"], "verifyCode", (string)context.Session["verifyCode"]);

            // Success answers with the Msg partial view, and the member is stored with status "1"
            // at once.
            var page = Assert.IsType<PartialViewResult>(controller.registForm());
            Assert.Equal("~/Views/Msg.cshtml", page.ViewName);
            Assert.Equal("1", Row<User>("select * from t_user where loginname='tom'").status);
            // The taken login name and email now fail validation, while an unused email passes.
            Assert.False((bool)Json(controller.ajaxValidateLoginname("tom"))["result"]);
            Assert.False((bool)Json(controller.ajaxValidateEmail("tom@example.com"))["result"]);
            Assert.True((bool)Json(controller.ajaxValidateEmail("new@example.com"))["result"]);
        }

        [Fact]
        public void RegisterFormShowsEachWrongField()
        {
            AddUser("U1", "tom", "tom123", "1");
            // Each submitted value below differs in one character from what is expected, so every
            // check fails whatever the letter case.
            context.Session["emailCode"] = "ABCDEF";
            context.Session["verifyCode"] = "wxyz";
            UserController controller = Post("loginname", "tom", "loginpass", "tom123", "reloginpass", "tom124", "email", "bad",
                "emailCode", "abcdeg", "verifyCode", "wxya");

            var page = (ViewResult)controller.registForm();
            Error error = (Error)page.ViewBag.Error;
            Assert.Equal("Regist", page.ViewName);
            Assert.Equal("用户名已被注册！", error.loginnameError);
            Assert.Equal("两次输入不一致！", error.reloginpassError);
            Assert.Equal("Email格式错误！", error.emailError);
            Assert.Equal("激活码错误！", error.emailCodeError);
            Assert.Equal("验证码错误！", error.verifyError);
            // The password itself has no error; only its repetition differs.
            Assert.Null(error.loginpassError);
            // Only loginname is overwritten with an empty value; the other fields keep their
            // earlier values.
            Assert.Equal("用户名不能为空！", ((Error)((ViewResult)Post("loginname", "").registForm()).ViewBag.Error).loginnameError);
        }

        [Theory]
        [InlineData("tom123", "1", null)]
        [InlineData("wrong", "1", "用户名或密码错误！")]
        [InlineData("tom123", "0", "账户还没有激活！")]
        public void LoginChecksPasswordAndStatus(string loginpass, string status, string loginError)
        {
            // The status is seeded per case: "1" can log in, "0" is reported as not yet activated.
            AddUser("U1", "tom", "tom123", status);
            ActionResult result = Post("loginname", "tom", "loginpass", loginpass).loginForm();

            if (loginError == null)
            {
                // A successful login redirects home, sets a loginname cookie and is seen by
                // islogin.
                Assert.Equal("/Home/Index", ((RedirectResult)result).Url);
                Assert.Equal("tom", context.Response.Cookies["loginname"].Value);
                Assert.Equal("tom", (string)Json(Controller<UserController>().islogin())["loginname"]);
                Controller<UserController>().quit();
                Assert.Equal("100", (string)Json(Controller<UserController>().islogin())["code"]);
            }
            else
            {
                Assert.Equal(loginError, ((Error)((ViewResult)result).ViewBag.Error).loginError);
                // A failed login leaves no login name in the session.
                Assert.Null(context.Session["loginname"]);
            }
        }

        [Fact]
        public void PasswordResetByEmailCodeChangesThePassword()
        {
            AddUser("U1", "tom", "tom123", "1");
            AddUser("U2", "lily", "lily123", "1");
            // The later post sends WXYZ, so the captcha check must ignore case.
            context.Session["verifyCode"] = "wxyz";
            Controller<UserController>().ajaxSendEmail("1", "tom@example.com");
            // Read in lower case to show that the email code also ignores case.
            string code = ((string)context.Session["emailCode"]).ToLower();
            //激活码只对发送到的邮箱有效
            var wrong = (ViewResult)Post("email", "lily@example.com", "emailCode", code, "verifyCode", "WXYZ", "newpass", "new456", "reloginpass", "new456").PwdForm();
            Assert.Equal("激活码错误！", ((Error)wrong.ViewBag.Error).emailCodeError);

            // Only email is overwritten, so the code, captcha and new password from the previous
            // post are reused; this time the code matches the address it was sent to.
            Assert.IsType<PartialViewResult>(Post("email", "tom@example.com").PwdForm());
            Assert.Equal("new456", Row<User>("select * from t_user where uid='U1'").loginpass);
            // The other member's password is left alone.
            Assert.Equal("lily123", Row<User>("select * from t_user where uid='U2'").loginpass);
        }

        [Fact]
        public void SaveUserInfoSavesTheAccount()
        {
            AddUser("U1", "tom", "tom123", "1");
            context.Session["loginname"] = "tom";
            var user = new User { uid = "U1", loginname = "tom", name = "汤姆", phone = "138", address = "北京", email = "t@example.com" };

            Assert.Equal("200", (string)Json(Controller<UserController>().SaveUserInfo(user))["code"]);
            Assert.Equal("北京", Row<User>("select * from t_user where uid='U1'").address);
            // The cart controller reads the saved name back by login name.
            Assert.Equal("汤姆", (string)Json(Controller<CartController>().findUserByloginname("tom"))["data"]["name"]);
            user.loginname = "tom2"; //改了登录名仍是登录状态
            // Saving with a new login name keeps the member logged in under that name.
            Controller<UserController>().SaveUserInfo(user);
            Assert.Equal("tom2", (string)Json(Controller<UserController>().islogin())["loginname"]);
            context.Session["loginname"] = null; //登录过期后既不能保存也查不到
            Assert.Equal("001", (string)Json(Controller<UserController>().SaveUserInfo(user))["code"]);
            // After logout, the lookup by the new login name reports "001".
            Assert.Equal("001", (string)Json(Controller<CartController>().findUserByloginname("tom2"))["code"]);
        }
    }
}
