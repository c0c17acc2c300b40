/*
 * Forwards cart item operations one-to-one to CartitemDAL with no checks of its own. Items are
 * listed by login name or uid, and updates and deletes take the login name along with the item id.
 * The int results are returned exactly as CartitemDAL gives them.
 */
using System.Collections.Generic;
using IxbeVex.Models.DAL;
using IxbeVex.Models.Entity;

namespace IxbeVex.Models.BLL
{
    public class CartitemBLL
    {
        private CartitemDAL cartitemDAL = new CartitemDAL();


        public CartitemResult queryCartItemByloginname(string loginname)
        {
            return cartitemDAL.queryCartItemByloginname(loginname);
        }


        public int addCartitem(Cartitem cartitem)
        {
            return cartitemDAL.addCartitem(cartitem);
        }


        public List<Cartitem> findCartitemByUid(string uid)
        {
            return cartitemDAL.findCartitemByUid(uid);
        }


        public int updateQuantity(string cartItemId, int quantity, string loginname)
        {
            return cartitemDAL.updateQuantity(cartItemId,quantity,loginname);
        }


        public int deleteCartItem(string cartItemId, string loginname)
        {
            return cartitemDAL.deleteCartItem(cartItemId, loginname);
        }


        /// <summary>
        /// Forwards to CartitemDAL.loadCartItems; cartItemIds is a single string passed through
        /// unchanged.
        /// </summary>
        public List<cartItemBook> loadBooks(string cartItemIds, string loginname)
        {
            return cartitemDAL.loadCartItems(cartItemIds, loginname);
        }
    }
}
