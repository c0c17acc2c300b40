/*
 * Forwards order operations to OrderDAL: a user's orders paged newest first, an order or its items
 * loaded by oid, inserts of orders and items, and status changes. Writes return the affected row
 * count, 0 on failure. An order and each of its items are inserted by separate calls, each on its
 * own connection.
 */
using System.Collections.Generic;
using IxbeVex.Models.DAL;
using IxbeVex.Models.Entity;

namespace IxbeVex.Models.BLL
{
    public class OrderBLL
    {
        private OrderDAL orderDAL = new OrderDAL();


        public resultOrder findByUser(string uid, PetaPoco.Page<Order> page)
        {
            return orderDAL.findByUser(uid, page);
        }


        public List<Orderitem> loadOrderitemList(string oid)
        {
            return orderDAL.loadOrderitemList(oid);
        }


        public int addOrder(Order order)
        {
            return orderDAL.addOrder(order);        
        }


        public int addOrderitem(Orderitem orderitem)
        {
            return orderDAL.addOrderitem(orderitem);        
        }


        public Order loadOrder(string oid)
        {
            return orderDAL.loadOrder(oid);
        }


        public int updateStatus(string oid, int status) 
        {
            return orderDAL.updateStatus(oid, status);
        }
    }
}
