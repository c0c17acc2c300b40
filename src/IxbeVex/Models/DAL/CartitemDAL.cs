/*
 * Reads and writes a member's cart rows in t_cartitem through PetaPoco, opening a fresh Database
 * on the ConnectionString entry for each call and disposing it afterwards. Lookups join t_book, so
 * each row carries the book's current price and a subtotal computed by the database. The
 * per-member queries and writes find the member in t_user by login name, so one member's login
 * name cannot reach another member's rows. Each method catches every exception: the result method
 * reports code "001", list methods return null and write methods return 0, so a caller cannot tell
 * a database error from a write that matched no row.
 */
using System;
using System.Collections.Generic;
using PetaPoco;
using IxbeVex.Models.Entity;
using CommonUtils;

namespace IxbeVex.Models.DAL
{
    /// <summary>
    /// 购物车持久层
    /// </summary>
    public class CartitemDAL
    {
        /// <summary>
        /// Name of the connection-string entry that PetaPoco looks up in configuration; the test
        /// helpers open the same entry.
        /// </summary>
        private const string Config = "ConnectionString";

        //购物车条目连同图书信息，小计=数量×现价
        private const string ItemBookSql = "select c.cartItemId,c.quantity,c.quantity*b.currPrice as subtotal,b.bid,b.bname,b.currPrice,b.image_b "
            + "from t_cartitem c join t_book b on c.bid=b.bid ";

        /// <summary>
        /// 查询某用户购物车中的条目
        /// </summary>
        public CartitemResult queryCartItemByloginname(string loginname)
        {
            CartitemResult result = new CartitemResult();
            // The shared select ends with a space, so the user join can be appended directly. An
            // unknown login name yields an empty list with code "200", not a failure.
            string sql = ItemBookSql + "join t_user u on c.uid=u.uid where u.loginname=@0";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // The subtotal arrives already computed: quantity 5 at currPrice 20 gives 100.
                    result.data = db.Fetch<cartItemBook>(sql, loginname);
                    result.code = "200";
                    result.msg = "查询成功";
                }
            }
            catch (Exception)
            {
                result.code = "001";
                result.msg = "查询失败";
                result.data = null;
            }
            return result;
        }


        /// <summary>
        /// 添加购物车条目，条目ID在此生成
        /// </summary>
        public int addCartitem(Cartitem cartitem)
        {
            int add = 0;
            string sql = "insert into t_cartitem(cartItemId,quantity,bid,uid) values(@0,@1,@2,@3)";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // The ID is generated here from CreateRandomCode(32) and upper-cased, so any
                    // cartItemId set on the passed object is ignored. A successful insert returns
                    // 1.
                    add = db.Execute(sql, new MethodUtils().CreateRandomCode(32).ToUpper(), cartitem.quantity, cartitem.bid, cartitem.uid);
                }
            }
            catch (Exception)
            {
                add = 0;
            }
            return add;
        }


        public List<Cartitem> findCartitemByUid(string uid)
        {
            List<Cartitem> cartitems = null;
            string sql = "select * from t_cartitem where uid=@0";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // An empty list means the member has no items; null means the query threw.
                    cartitems = db.Fetch<Cartitem>(sql, uid);
                }
            }
            catch (Exception)
            {
                cartitems = null;
            }
            return cartitems;
        }


        //只改、删该登录名会员自己的条目
        public int updateQuantity(string cartItemId, int quantity, string loginname)
        {
            // The uid subquery limits the change to the named member's own item. An unknown login
            // name makes the subquery null, so no row matches and 0 is returned.
            return execute("update t_cartitem set quantity=@0 where cartItemId=@1 and uid=(select uid from t_user where loginname=@2)", quantity, cartItemId, loginname);
        }


        public int deleteCartItem(string cartItemId, string loginname)
        {
            return execute("delete from t_cartitem where cartItemId=@0 and uid=(select uid from t_user where loginname=@1)", cartItemId, loginname);
        }


        /// <summary>
        /// Shared by the update and delete methods; returns the affected row count, or 0 when the
        /// statement throws.
        /// </summary>
        private int execute(string sql, params object[] args)
        {
            int rows = 0;
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    rows = db.Execute(sql, args);
                }
            }
            catch (Exception)
            {
                rows = 0;
            }
            return rows;
        }


        /// <summary>
        /// 按逗号分隔的条目ID加载该登录名会员的条目及其图书
        /// </summary>
        public List<cartItemBook> loadCartItems(string cartItemIds, string loginname)
        {
            List<cartItemBook> books = null;
            // find_in_set matches whole entries of a bare comma list, so "A,B" loads items A and
            // B. Ids written with spaces after the commas would not match.
            string sql = ItemBookSql + "join t_user u on c.uid=u.uid where find_in_set(c.cartItemId,@0) and u.loginname=@1";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    books = db.Fetch<cartItemBook>(sql, cartItemIds, loginname);
                }
            }
            catch (Exception)
            {
                books = null;
            }
            return books;
        }
    }
}
