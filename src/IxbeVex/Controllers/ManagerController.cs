/*
 * Back-office controller for administrators, covering member, category, book and order management
 * pages plus the paged JSON feeds and form posts those pages use. OnActionExecuting runs before
 * each action and redirects to the admin login when the session has no adminname. List endpoints
 * build a PetaPoco page from pageItem and limit and pass it to ManagerBLL. Form posts answer with
 * a script that shows an alert and steps the browser back one page. The order feeds replace
 * numeric status codes with display text before serialising.
 */
using System;
using System.Web;
using System.Web.Mvc;
using PetaPoco;
using System.Web.UI;
using IxbeVex.Models.Entity;
using IxbeVex.Models.DAL;
using IxbeVex.Models.BLL;
using CommonUtils;

namespace IxbeVex.Controllers
{
    public class ManagerController : Controller
    {
        ManagerBLL managerBLL = new ManagerBLL();
        /// <summary>
        /// Supplies the random codes used as ids for new categories and books.
        /// </summary>
        MethodUtils methodUtils = new MethodUtils();

        //管理员未登录时，后台的每个操作都转到管理员登录页
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Setting filterContext.Result short-circuits the request, so the requested action
            // never runs for a session without adminname.
            if (Session["adminname"] == null)
            {
                filterContext.Result = RedirectToAction("Login", "Admin");
            }
        }

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult MemberManage()
        {
            return View();
        }
        public JsonResult ajaxGetUserList(int pageItem, int limit)
        {
            // pageItem selects the page and limit sets the rows per page; for example, pageItem 3
            // with limit 20 asks for the third group of twenty members.
            PetaPoco.Page<User> page = new PetaPoco.Page<User>();
            page.CurrentPage = pageItem;
            page.ItemsPerPage = limit;
            UserResult uresult = managerBLL.queryAllUsers(page);
            return Json(uresult);
        }

        //删除会员
        public JsonResult deleteUserInfo(string uid)
        {
            return Json(managerBLL.deleteUserInfo(uid));
        }

        public ActionResult CategoryManage()
        {
            return View();
        }

        //添加分类
        public ActionResult addCategory(Category category)
        {
            // The new category id is a 32-character random code in upper case, and it overwrites
            // any cid sent with the form.
            category.cid = methodUtils.CreateRandomCode(32).ToUpper();
            int rt = managerBLL.addCategory(category);
            // A non-zero result from the business layer counts as success and zero as failure; the
            // edit and delete actions below use the same rule.
            if (rt != 0)
            {
                return Content("<script>alert('添加成功！');history.go(-1)</script>");
            }
            return Content("<script>alert('添加失败，系统繁忙！');history.go(-1)</script>");
        }
        //编辑分类
        public ActionResult editCategory(Category category)
        {
            int rt = managerBLL.editCategory(category);
            if (rt != 0)
            {
                return Content("<script>alert('修改成功！');history.go(-1)</script>");
            }
            return Content("<script>alert('修改失败，系统繁忙！');history.go(-1)</script>");
        }
        //删除分类
        public ActionResult deleteCategory(string cid)
        {
            int rt = managerBLL.deleteCategory(cid);
            if (rt != 0)
            {
                return Content("<script>alert('删除成功！');history.go(-1)</script>");
            }
            return Content("<script>alert('删除失败，系统繁忙！');history.go(-1)</script>");
        }

        //ajax查询分类
        public JsonResult ajaxGetCategoryFirst(int pageItem, int limit)
        {
            PetaPoco.Page<Category> page = new PetaPoco.Page<Category>();
            page.CurrentPage = pageItem;
            page.ItemsPerPage = limit;
            CategoryResult cateresult = managerBLL.queryCategoryFirst(page);
            return Json(cateresult);
        }

        public ActionResult BookInfoManage()
        {
            return View();
        }

        //ajax查询所有图书
        public JsonResult ajaxGetAllBook(int pageItem, int limit)
        {
            PetaPoco.Page<Book> page = new PetaPoco.Page<Book>();
            page.CurrentPage = pageItem;
            page.ItemsPerPage = limit;
            resultBook bresult = managerBLL.queryAllBooks(page);
            return Json(bresult);
        }

        //综合搜索
        public ActionResult gjSearch()
        {
            return View();
        }
        //添加图书
        public ActionResult addBook(Book book)
        {
            // Unlike addCategory, the new book id keeps the random code's own case and is not
            // upper-cased.
            book.bid = methodUtils.CreateRandomCode(32);
            int rt = managerBLL.addBook(book);
            if (rt != 0)
            {
                return Content("<script>alert('添加成功！');history.go(-1)</script>");
            }
            return Content("<script>alert('添加失败，系统繁忙！');history.go(-1)</script>");
        }
        public ActionResult OrderManage()
        {
            return View();
        }

        public JsonResult ajaxGetOrderList(long pageItem, int limit)
        {
            PetaPoco.Page<Order> page = new PetaPoco.Page<Order>();
            page.CurrentPage = pageItem;
            page.ItemsPerPage = limit;
            resultOrder orderResult = managerBLL.findOrder(page);
            // Status codes "1" to "5" map to unpaid, paid, shipped, completed and cancelled, and
            // any other value is sent as stored. For example, an order with status "3" is returned
            // as 已发货.
            foreach (Order order in orderResult.data.Items)
            {
                switch (order.status)
                {
                    case "1":
                        order.status = "未付款";
                        break;
                    case "2":
                        order.status = "已付款";
                        break;
                    case "3":
                        order.status = "已发货";
                        break;
                    case "4":
                        order.status = "交易成功";
                        break;
                    case "5":
                        order.status = "已取消";
                        break;
                }
            }
            return Json(orderResult);
        }

        /// <summary>
        /// Uses the same status translation as ajaxGetOrderList, but the query is first filtered by
        /// the raw status code passed in, before the codes are replaced with text.
        /// </summary>
        public JsonResult findOrderByStatus(string status,long pageItem, int limit)
        {
            PetaPoco.Page<Order> page = new PetaPoco.Page<Order>();
            page.CurrentPage = pageItem;
            page.ItemsPerPage = limit;
            resultOrder orderResult = managerBLL.findOrderByStatus(status,page);
            foreach (Order order in orderResult.data.Items)
            {
                switch (order.status)
                {
                    case "1":
                        order.status = "未付款";
                        break;
                    case "2":
                        order.status = "已付款";
                        break;
                    case "3":
                        order.status = "已发货";
                        break;
                    case "4":
                        order.status = "交易成功";
                        break;
                    case "5":
                        order.status = "已取消";
                        break;
                }
            }
            return Json(orderResult);
        }

    }
}
