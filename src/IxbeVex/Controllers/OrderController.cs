/*
 * Handles the member's side of orders: listing their orders, showing order items, placing an order
 * from selected cart items and changing an order's status. The member is identified by
 * Session["loginname"] rather than by request arguments. isOwner compares an order's uid with that
 * member's uid before order items are returned or a member changes the status. Ordersucc inserts
 * the order first, then one order item per selected cart item, deleting each cart item once its
 * order item is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PetaPoco;
using IxbeVex.Models.BLL;
using IxbeVex.Models.Entity;
using IxbeVex.Models.DAL;
using CommonUtils;

namespace IxbeVex.Controllers
{
    public class OrderController : Controller
    {
        /// <summary>
        /// findByUser writes the page number and size here before each query.
        /// </summary>
        PetaPoco.Page<Order> page = new PetaPoco.Page<Order>();

        OrderBLL orderBLL = new OrderBLL();

        CartitemBLL cartitemBLL = new CartitemBLL();
        public ActionResult myOrder()
        {
            return View();
        }

        public JsonResult findByUser(string loginname,int pageItem, int limit)
        {
            resultOrder resultOrder = new resultOrder();
            page.CurrentPage = pageItem;
            page.ItemsPerPage = limit;
            loginname = (string)Session["loginname"]; //只查询已登录会员自己的订单
            string uid = "";
            if (loginname != null)
            {
                User user = UserBLL.findUidByLoginname(loginname);
                if (user != null)
                {
                    uid = user.uid;
                }
            }
            
           // With no logged-in member or no matching user, an empty resultOrder is returned
           // without querying.
           if(uid != "")
            {
                resultOrder = orderBLL.findByUser(uid, page);
            }
            return Json(resultOrder);
        }

        public JsonResult loadOrderitemList(string oid)
        {
            List<Orderitem> orderitems = orderBLL.loadOrderitemList(oid);
            // Items are returned only when the order exists and belongs to the session's member;
            // otherwise the reply is the same failure code used when nothing is found.
            if(orderitems != null && isOwner(orderBLL.loadOrder(oid)))
            {
                return Json(new { code = "200",data=orderitems, msg = "查询成功" });
            }
            return Json(new { code = "001", msg = "查询失败，系统繁忙！" });
        }
        
        public JsonResult Ordersucc(string loginname,string total,string cartItemIds,string name, 
            string phone,string address)
        {
            MethodUtils util = new MethodUtils();
            Order order = new Order();
            Orderitem orderitem = new Orderitem();
            int res = 0, res2 = 0;
            // The loginname parameter is replaced by the session value, so orders are placed only
            // for the member who is logged in.
            loginname = (string)Session["loginname"]; //以已登录的会员下单
            if(loginname != null && loginname != ""&& total != null && cartItemIds != null && name!=null && phone != null && address != null)
            {
                string uid= "";

                User user = UserBLL.findUidByLoginname(loginname);
                if(user != null)
                {
                    uid = user.uid;
                }
                //获取选中的购物车条目（只取本人购物车中的）
                List<cartItemBook> items = cartitemBLL.loadBooks(cartItemIds, loginname);
                //构建订单相关信息
                order.oid = util.CreateRandomCode(32).ToUpper();
                // The order time is stored as local-time text in year-month-day hour:minute:second
                // form.
                order.ordertime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The total is the sum of the loaded items' subtotals, not the total argument,
                // which is only checked for null; for example, subtotals 30 and 45.5 give 75.5.
                order.total = items == null ? 0 : items.Sum(cb => cb.subtotal); //金额按条目小计计算
                // New orders start at status "1", which the manager listing shows as unpaid.
                order.status = "1";
                order.address = address;
                order.uid = uid;
                order.phone = phone;
                order.name = name;
                //添加订单（会员不存在或没有可下单的条目时不添加）
                if (uid != "" && items != null && items.Count != 0)
                {
                    res = orderBLL.addOrder(order);
                }
                //订单添加成功后才添加订单条目
                if(res != 0)
                {
                    // Each order item id is the cart item id followed by a 26-character upper-case
                    // random code. The item copies quantity, subtotal, price, name and image from
                    // the cart entry and links to the order through oid.
                    foreach (var cb in items)
                    {
                        //构建订单条目相关信息
                        orderitem.orderItemId = cb.cartItemId + util.CreateRandomCode(26).ToUpper();
                        orderitem.quantity = cb.quantity;
                        orderitem.subtotal = cb.subtotal;
                        orderitem.bid = cb.bid;
                        orderitem.bname = cb.bname;
                        orderitem.currPrice = cb.currPrice;
                        orderitem.image_b = cb.image_b;
                        orderitem.oid = order.oid;
                        //添加订单条目
                        res2 = orderBLL.addOrderitem(orderitem);
                        if(res2 != 0)
                        {
                            //订单条目添加之后，需要删除购物车条目
                            cartitemBLL.deleteCartItem(cb.cartItemId, loginname);
                        }
                        else
                        {
                            // A failed order item turns the reply into the failure response, while
                            // the order and any items already stored stay in place and the loop
                            // goes on with the remaining items.
                            res = 0;
                        }
                    }

                }
                
            }
            // Success requires that the order insert and every order item insert returned
            // non-zero.
            if (res != 0)
            {
                return Json(new { code = "200", data=order, msg = "操作成功" });
            }
            return Json(new { code = "001", msg = "操作失败，系统繁忙！" });
        }
        //下单成功页面
        public ActionResult OrdersuccMsg(Order order)
        {
            // The order is bound from request values and handed straight to the view.
            ViewBag.OrderInfo = order;
            return View();
        }
        //订单条目详情
        public ActionResult paymentPre(string oid)
        {
            List<Orderitem> itemInfo = orderBLL.loadOrderitemList(oid);
            Order orderInfo = orderBLL.loadOrder(oid);
            // A visitor who does not own the order is sent back to the order list; both lookups
            // above have already run by this point.
            if (!isOwner(orderInfo))
            {
                return RedirectToAction("myOrder");
            }
            ViewBag.OrderitemInfo = itemInfo;
            ViewBag.OrderInfo = orderInfo;
            return View();
        }
        public JsonResult updateStatus(string oid,int status)
        {
            //管理员，或订单所属的会员
            if (oid != null&&oid!=""&&status!= 0 && (Session["adminname"] != null || isOwner(orderBLL.loadOrder(oid))))
            {
                // Reached only with a non-empty oid and a non-zero status, and only when an admin
                // session exists or the logged-in member owns the order.
                int rt = orderBLL.updateStatus(oid, status);
                if(rt!=0)
                {
                    return Json(new { code = "200", msg = "操作成功！" });
                }
            }
            return Json(new { code = "001", msg = "操作失败，系统繁忙！" });
        }

        //订单是否属于已登录的会员
        private bool isOwner(Order order)
        {
            User user = UserBLL.findUidByLoginname((string)Session["loginname"]);
            // Returns false when the order is missing, when no user matches the session's
            // loginname, or when the two uids differ.
            return order != null && user != null && order.uid == user.uid;
        }
    }
}
