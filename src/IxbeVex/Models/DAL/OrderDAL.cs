/*
 * Provides order data access through PetaPoco, with one Database per call on the
 * "ConnectionString" entry. findByCriteria builds a paged, newest-first query from a list of
 * column, operator and value Expressions, and findByUser uses it to filter on uid. The remaining
 * methods read an order or its items by oid, insert orders and items, and set status, turning
 * exceptions into null or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVex.Models.Entity;
using PetaPoco;
using IxbeVex.CommonUtils;

namespace IxbeVex.Models.DAL
{
    public class OrderDAL
    {
        private const string Config = "ConnectionString";

        /// <summary>
        /// findByCriteria fills and returns this instance field, so successive calls on one
        /// OrderDAL hand back the same object, overwritten each time.
        /// </summary>
        public resultOrder result = new resultOrder();
        public resultOrder findByCriteria(List<Expressions> expList, Page<Order> page)
        {
            Sql Pwhere = Sql.Builder;
            // "where 1=1" lets every condition start with " and " however many there are; an empty
            // list selects all orders.
            Pwhere.Append("where 1=1");
            foreach (Expressions exp in expList)
            {
                Pwhere.Append(" and ");
                // name and operate are written into the SQL text as given, so they must be a
                // column name and an operator; only value is bound as a parameter.
                Pwhere.Append(exp.name).Append(" ").Append(exp.operate).Append(" ");

                // The "is null" operator takes no operand, so no parameter is appended for it.
                if (!exp.operate.Equals("is null"))
                {
                    // Each Append keeps its own @0, and PetaPoco renumbers these when the Sql is
                    // built, so several conditions each bind their own value.
                    Pwhere.Append("@0", exp.value);
                }
            }
            // For findByUser with uid "u1", this yields select * from t_order where 1=1 and uid =
            // @0 ... order by ordertime desc, with "u1" bound.
            Sql sql = Sql.Builder.Append("select * from t_order").Append(Pwhere).Append("order by ordertime desc");

            try 
            { 
            using(PetaPoco.Database db=new PetaPoco.Database(Config))
            {
           result.data= db.Page<Order>(page.CurrentPage, page.ItemsPerPage,sql);
            result.code = "200";  result.msg = "查询成功"; } }
        catch (Exception)
        { result.code = "001"; result.msg = "查询失败"; result.data = null; }
            return result;
        }

        /// <summary>
        /// Returns the first row with this oid, or null when there is none or the query throws.
        /// </summary>
        public Order loadOrder(string oid)
        {
            string sql = "select * from t_order where oid=@0";
            Order order = new Order();
            try 
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    order = db.Fetch<Order>(sql, oid).FirstOrDefault();
            }
            }
            catch (Exception) { order = null; }
            return order;
        }


        public int addOrder(Order order)
        {
            int add = 0;
            // The eight values bind by position to t_order's columns in this order: oid,
            // ordertime, total, status, address, uid, phone, name.
            string sql = "insert into t_order values(@0,@1,@2,@3,@4,@5,@6,@7)";
            try 
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    add = db.Execute(sql, order.oid, order.ordertime, order.total, order.status, order.address, order.uid, order.phone, order.name);
                }
            }
            catch (Exception)
            {
                add = 0;
            }
            return add;
        }


        public int addOrderitem(Orderitem orderitem)
        {
            int add = 0;
            // The eight values bind by position to t_orderitem's columns, from orderItemId to oid;
            // the oid links the item to its order.
            string sql = "insert into t_orderitem values(@0,@1,@2,@3,@4,@5,@6,@7)";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    add = db.Execute(sql, orderitem.orderItemId, orderitem.quantity, orderitem.subtotal, orderitem.bid, orderitem.bname, orderitem.currPrice, orderitem.image_b, orderitem.oid);
                }
            }
            catch (Exception)
            {
                add = 0;
            }
            return add;
        }


        public resultOrder findByUser(string uid,Page<Order> page)
        {
            List<Expressions> expList = new List<Expressions>();
            // One condition, uid = value, handed to findByCriteria, which adds paging and the
            // newest-first sort.
            expList.Add(new Expressions("uid", "=",uid));
            return findByCriteria(expList,page);
        }


        public List<Orderitem> loadOrderitemList(string oid)
        {
            string sql = "select * from t_orderitem where oid=@0";
            List<Orderitem> orderitemList = new List<Orderitem>();
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // Returns an empty list when the order has no items and null only when the
                    // query throws.
                    orderitemList = db.Fetch<Orderitem>(sql, oid);
                  
                }
            }
            catch (Exception) { orderitemList = null; }
            return orderitemList;  
        }


        public int updateStatus(string oid, int status)
        {
            int update = 0;
            string sql = "update t_order set status=@0 where oid=@1";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // status is an int here, bound as a parameter; returns 0 when no order has
                    // this oid or the update throws.
                    update = db.Execute(sql, status, oid);
                }
            }
            catch (Exception)
            {
                update = 0;
            }
            return update;
        }
    }
}
