/*
 * Manages the logged-in member's shopping cart: adding books, changing quantities, deleting items
 * and preparing the checkout view. The business-layer calls receive the session's loginname rather
 * than a value from the request, so each call is tied to the signed-in member. Before Cart writes
 * anything, it resolves that loginname to a uid through UserBLL. Adding a book that is already in
 * the cart raises its quantity instead of creating a second entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using IxbeVex.Models.Entity;
using IxbeVex.Models.BLL;

namespace IxbeVex.Controllers
{
    public class CartController : Controller
    {
        CartitemBLL cartitemBLL = new CartitemBLL();
        BookBLL bookBLL = new BookBLL();
        /// <summary>
        /// Reused as the entry that Cart fills in and inserts when it adds a book.
        /// </summary>
        Cartitem cartitem = new Cartitem();

        /// <summary>
        /// When both bid and amount are supplied, the action adds to the cart and then redirects to
        /// itself with no arguments, so the redirected request takes the plain view branch. amount
        /// must parse as an integer, or int.Parse throws.
        /// </summary>
        public ActionResult Cart(string bid, string amount)
        {
            if(bid != null& amount != null)
            {
                string uid = "";
                if (Session["loginname"] != null && Session["loginname"].ToString() != "")
                {
                    User user = UserBLL.findUidByLoginname(Session["loginname"].ToString());
                    if (user != null)
                    {
                        uid = user.uid;
                    }
                }
                // An empty uid means no one is logged in or no user matches the loginname; the
                // write is skipped but the request still redirects.
                if(uid != "")
                {
                    cartitem.bid = bid;
                    cartitem.quantity = int.Parse(amount);
                    cartitem.uid = uid;
                    //购物车添加
                    List<Cartitem> cartitems = cartitemBLL.findCartitemByUid(cartitem.uid);
                    if(cartitems.Count !=0)
                    {
                        foreach (Cartitem item in cartitems)
                        {
                            // Merging example: the cart holds this book with quantity 2 and amount
                            // is 3, so updateQuantity stores 5 and returns before addCartitem is
                            // reached.
                            if(item.bid == cartitem.bid)
                            {
                                cartitemBLL.updateQuantity(item.cartItemId,item.quantity + cartitem.quantity, Session["loginname"].ToString());
                                return RedirectToAction("Cart");
                            }
                            
                        }
                    }
                    cartitemBLL.addCartitem(cartitem);
                }

                return RedirectToAction("Cart");
            }
            return View();

        }
        public JsonResult queryCartItem(string loginname)
        {
            // The loginname argument is ignored and replaced by the session value, so a caller can
            // only read the cart of the member who is logged in.
            loginname = (string)Session["loginname"]; //只查询已登录会员自己的购物车

            CartitemResult cartitemResult = cartitemBLL.queryCartItemByloginname(loginname);
            if(loginname !=null || loginname != "")
            {
                Session["loginname"] = loginname;
            }
            return Json(cartitemResult);
        }

        public JsonResult updateQuantity(string cartItemId, int quantity)
        {
            int rt = cartitemBLL.updateQuantity(cartItemId, quantity, (string)Session["loginname"]);
            if (rt!=0)
            {
                return Json(new { code = "200", msg = "修改成功" });
            }
            return Json(new { code = "001", msg = "修改失败，系统繁忙！" });
        }
        public JsonResult deleteCartItems(string cartItemId)
        {
            int rt =cartitemBLL.deleteCartItem(cartItemId, (string)Session["loginname"]);
            if(rt!=0)
            {
                return Json(new { code = "200", msg = "删除成功" });
            }
            return Json(new { code = "001", msg = "删除失败，系统繁忙！" });
        }

        /// <summary>
        /// cartItemIds is a comma-separated list, so "a,b,c" deletes three items one at a time, and
        /// a single id with no comma is deleted directly. Each delete is scoped to the session's
        /// loginname.
        /// </summary>
        public ActionResult deleteCartItem(string cartItemIds)
        {
            if(cartItemIds.Contains(","))
            {
                string[] str = cartItemIds.Split(',');
                for (int i = 0; i < str.Length; i++)
                {
                    cartitemBLL.deleteCartItem(str[i], (string)Session["loginname"]);
                }
            }else
            {
                cartitemBLL.deleteCartItem(cartItemIds, (string)Session["loginname"]);
            }
            return RedirectToAction("Cart");
        }

        /// <summary>
        /// total is passed to the view unchanged and is not recomputed from the loaded books.
        /// </summary>
        public ActionResult loadCartItems(string cartItemIds, string total)
        {
            List<cartItemBook> books = cartitemBLL.loadBooks(cartItemIds, (string)Session["loginname"]);
            if (books != null)
            {
                ViewBag.cartItemIds = cartItemIds;
                ViewBag.bookLists = books;
                ViewBag.total = total;
            }
            return View();
        }
        public JsonResult findUserByloginname(string loginname)
        {
            // As in queryCartItem, the loginname argument is overwritten by the session value.
            loginname = (string)Session["loginname"]; //只查询已登录会员本人的信息
            if(loginname!="")
            {
                User user = UserBLL.findUidByLoginname(loginname);
                if(user!=null)
                {
                    return Json(new { code = "200", data=user, msg = "查询用户信息成功！" });
                }
            }
            return Json(new { code = "001", msg = "查询用户信息失败，系统繁忙！" });
        }
    }
}
