using System.Collections.Generic;
using IxbeVex.Models.DAL;
using IxbeVex.Models.Entity;

namespace IxbeVex.Models.BLL
{
    public class CartitemBLL
    {
        private CartitemDAL cartitemDAL = new CartitemDAL();


        public CartitemResult queryCountByloginname(string loginname)
        {
            return cartitemDAL.queryCountByloginname(loginname);
        }


        public int addCartitem(Cartitem cartitem)
        {
            return cartitemDAL.addCartitem(cartitem);
        }


        public List<Cartitem> findCartitemByUid(string uid)
        {
            return cartitemDAL.findCartitemByUid(uid);
        }


        public int updateQuantity(string cartItemId, int quantity)
        {
            return cartitemDAL.updateQuantity(cartItemId,quantity);
        }


        public int deleteCartItem(string cartItemId)
        {
            return cartitemDAL.deleteCartItem(cartItemId);
        }


        public List<cartItemBook> loadBooks(string cartItemIds)
        {
            return cartitemDAL.loadCartItems(cartItemIds);
        }
    }
}
