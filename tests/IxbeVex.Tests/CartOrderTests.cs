/*
 * Drives the cart and order controllers for one member, tom, whose login is placed in the shared
 * fake session. The cart tests add, change and delete items and check that an expired login can
 * neither read nor change them. The checkout test follows the ids from cart to confirmation page
 * to order. It checks that the order total is recomputed from the items and that ordered items
 * leave the cart. The remaining tests cover paging of a member's own orders and the rules for
 * changing order status.
 */
using System.Linq;
using System.Web.Mvc;
using IxbeVex.Controllers;
using IxbeVex.Models.Entity;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IxbeVex.Tests
{
    public class CartOrderTests : DbTest
    {
        public CartOrderTests()
        {
            // Seeds tom as user U1 with status "1", the value the login tests treat as active.
            AddUser("U1", "tom", "tom123", "1");
            AddBook("B1", "三国演义", "罗贯中", "人民文学出版社", "NOVEL", 20, 1);
            AddBook("B2", "水浒传", "施耐庵", "人民文学出版社", "NOVEL", 25.5m, 2);
            // Every controller from the Controller helper shares this context, so all of them see
            // tom as logged in.
            context.Session["loginname"] = "tom";
        }

        private JArray Cart()
        {
            return (JArray)Json(Controller<CartController>().queryCartItem("tom"))["data"];
        }

        private string ItemOf(string bid)
        {
            // Single throws when the book is missing from the cart or appears twice, which also
            // guards the merge rule tested below.
            return (string)Cart().Single(i => (string)i["bid"] == bid)["cartItemId"];
        }

        [Fact]
        public void AddingTheSameBookAgainAddsToItsQuantity()
        {
            // The second add of B1 merges into the existing item: quantity 2 + 3 = 5, subtotal 5 ×
            // 20 = 100, and the cart still holds two items.
            Controller<CartController>().Cart("B1", "2");
            Controller<CartController>().Cart("B1", "3");
            Controller<CartController>().Cart("B2", "1");

            JArray items = Cart();
            Assert.Equal(2, items.Count);
            JToken b1 = items.Single(i => (string)i["bid"] == "B1");
            Assert.Equal(5, (int)b1["quantity"]);
            Assert.Equal(100m, (decimal)b1["subtotal"]);
        }

        [Fact]
        public void QuantityChangesAndItemsAreDeleted()
        {
            // Inserted with only bid, name and price, which is enough for the cart join.
            Sql("insert into t_book(bid,bname,currPrice) values('B3','红楼梦',30)");
            foreach (string bid in new[] { "B1", "B2", "B3" }) Controller<CartController>().Cart(bid, "1");

            // A quantity change on the member's own item reports "200".
            Assert.Equal("200", (string)Json(Controller<CartController>().updateQuantity(ItemOf("B1"), 4))["code"]);
            Assert.Equal(4, (int)Cart().Single(i => (string)i["bid"] == "B1")["quantity"]);
            string b2 = ItemOf("B2");
            context.Session["loginname"] = null; //登录过期后，购物车既查不到也改不了，也不因此登录
            Assert.Empty((JArray)Json(Controller<CartController>().queryCartItem("tom"))["data"]);
            Assert.Equal("100", (string)Json(Controller<UserController>().islogin())["code"]);
            Assert.Equal("001", (string)Json(Controller<CartController>().updateQuantity(b2, 9))["code"]);
            Assert.Equal("001", (string)Json(Controller<CartController>().deleteCartItems(b2))["code"]);
            context.Session["loginname"] = "tom";
            // deleteCartItems takes a single id; an id that matches nothing reports "001".
            Assert.Equal("200", (string)Json(Controller<CartController>().deleteCartItems(ItemOf("B1")))["code"]);
            Assert.Equal("001", (string)Json(Controller<CartController>().deleteCartItems("nope"))["code"]);
            // deleteCartItem takes ids joined by a bare comma and removes both items.
            Controller<CartController>().deleteCartItem(ItemOf("B2") + "," + ItemOf("B3"));
            Assert.Empty(Cart());
        }

        [Fact]
        public void CheckoutPlacesTheOrderAndEmptiesThoseItems()
        {
            Controller<CartController>().Cart("B1", "2");
            Controller<CartController>().Cart("B2", "1");
            string ids = ItemOf("B1") + "," + ItemOf("B2");

            // The confirmation view gets per-item subtotals: 2 × 20 = 40 and 1 × 25.5 = 25.5.
            var confirm = (ViewResult)Controller<CartController>().loadCartItems(ids, "65.50");
            Assert.Equal(new[] { 40m, 25.5m }, ((System.Collections.Generic.List<cartItemBook>)confirm.ViewBag.bookLists).OrderBy(b => b.bid).Select(b => b.subtotal));

            //页面上的合计已过时（如价格变了），金额按条目计算
            JObject order = (JObject)Json(Controller<OrderController>().Ordersucc("tom", "60.00", ids, "汤姆", "138", "北京"))["data"];
            // The new order's id comes back in the JSON data and is used to read the row directly.
            string oid = (string)order["oid"];
            Assert.Equal("U1", Row<Order>("select * from t_order where oid=@0", oid).uid);
            // The total is 40 + 25.5 = 65.5, taken from the items rather than from the 60.00 sent
            // with the request.
            Assert.Equal(65.5m, Row<Order>("select * from t_order where oid=@0", oid).total);
            JArray items = (JArray)Json(Controller<OrderController>().loadOrderitemList(oid))["data"];
            Assert.Equal(new[] { "三国演义", "水浒传" }, items.Select(i => (string)i["bname"]).OrderBy(n => n));
            // Checkout removes the ordered items from the cart.
            Assert.Empty(Cart());
            //这些条目已下单，再次提交不生成订单
            Assert.Equal("001", (string)Json(Controller<OrderController>().Ordersucc("tom", "65.50", ids, "汤姆", "138", "北京"))["code"]);
            // Only the first checkout produced an order.
            Assert.Equal(1, (int)Json(Controller<OrderController>().findByUser("tom", 1, 10))["data"]["TotalItems"]);
        }

        [Fact]
        public void MyOrdersArePagedAndOnlyTheMembersOwn()
        {
            AddUser("U2", "lily", "lily123", "1");
            // Three orders for U1 whose order times increase with i, plus one order for lily (U2).
            for (int i = 1; i <= 3; i++) Sql("insert into t_order values(@0,@1,10,'1','北京','U1','138','汤姆')", "O" + i, "2026-01-0" + i + " 10:00:00");
            Sql("insert into t_order values('OX','2026-02-01 10:00:00',10,'1','上海','U2','139','莉莉')");

            JObject page = (JObject)Json(Controller<OrderController>().findByUser("tom", 1, 2))["data"];
            // Newest first with two per page gives O3 then O2; lily's order is never counted.
            Assert.Equal(new[] { "O3", "O2" }, page["Items"].Select(o => (string)o["oid"]));
            Assert.Equal(3, (int)page["TotalItems"]);
            context.Session["loginname"] = null;
            // Once the login is gone, the data carries no values at all.
            Assert.False(Json(Controller<OrderController>().findByUser("tom", 1, 2))["data"].HasValues);
        }

        [Fact]
        public void UpdateStatusChangesTheOrderButNotToZero()
        {
            Sql("insert into t_order values('O1','2026-01-01 10:00:00',10,'1','北京','U1','138','汤姆')");

            // Status 2 is saved as the text "2".
            Assert.Equal("200", (string)Json(Controller<OrderController>().updateStatus("O1", 2))["code"]);
            Assert.Equal("2", Row<Order>("select * from t_order where oid='O1'").status);
            // Zero is refused, and an unknown oid also reports "001".
            Assert.Equal("001", (string)Json(Controller<OrderController>().updateStatus("O1", 0))["code"]);
            Assert.Equal("001", (string)Json(Controller<OrderController>().updateStatus("nope", 5))["code"]);
            // The payment page receives the order in ViewBag.OrderInfo while the member is logged
            // in.
            Assert.Equal("O1", ((ViewResult)Controller<OrderController>().paymentPre("O1")).ViewBag.OrderInfo.oid);
            context.Session["loginname"] = null; //未登录：订单既看不到也改不了，管理员可以发货
            Assert.IsType<RedirectToRouteResult>(Controller<OrderController>().paymentPre("O1"));
            Assert.Equal("001", (string)Json(Controller<OrderController>().loadOrderitemList("O1"))["code"]);
            Assert.Equal("001", (string)Json(Controller<OrderController>().updateStatus("O1", 5))["code"]);
            // An administrator session alone is enough to change the status again.
            context.Session["adminname"] = "admin";
            Assert.Equal("200", (string)Json(Controller<OrderController>().updateStatus("O1", 3))["code"]);
        }
    }
}
