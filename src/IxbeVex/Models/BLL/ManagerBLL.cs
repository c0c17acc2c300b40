/*
 * Forwards back-office operations unchanged to ManagerDAL: paged listings of users, top-level
 * categories, books and orders; adding, editing and deleting categories; adding books; and
 * deleting users. The paged methods use the PetaPoco Page only for its CurrentPage and
 * ItemsPerPage. The int-returning writes give the affected row count, which is 0 when the
 * statement throws. Query results carry code "200" on success and "001" with null data on error.
 */
using IxbeVex.Models.DAL;
using IxbeVex.Models.Entity;
using PetaPoco;
using System.Web;

namespace IxbeVex.Models.BLL
{
    public class ManagerBLL
    {
        private ManagerDAL managerDAL = new ManagerDAL();

        public UserResult queryAllUsers(Page<User> page) 
        {
            return managerDAL.queryAllUsers(page);
        }


        /// <summary>
        /// The Result's code separates the outcomes: "200" means deleted, "001" means no such uid
        /// and "011" means the statement threw.
        /// </summary>
        public Result deleteUserInfo(string uid)
        {
            return managerDAL.deleteUserInfo(uid);
        }


        public CategoryResult queryCategoryFirst(Page<Category> page)
        {
            return managerDAL.queryCategoryFirst(page);
        }


        public resultBook queryAllBooks(Page<Book> page)
        {
            return managerDAL.queryAllBooks(page);
        }


        public int addCategory(Category category)
        { 
            return managerDAL.addCategory(category);        
        }


        public int editCategory(Category category) 
        {
            return managerDAL.editCategory(category);
        }


        public int deleteCategory(string cid) 
        {
            return managerDAL.deleteCategory(cid);
        }


        public int addBook(Book book)
        {
            return managerDAL.addBook(book);        
        }


        public resultOrder findOrder(Page<Order> page) 
        {
            return managerDAL.findOrder(page);
        }


        /// <summary>
        /// status is passed as text and compared against t_order.status in SQL.
        /// </summary>
        public resultOrder findOrderByStatus(string status,Page<Order> page)
        {
            return managerDAL.findOrderByStatus(status,page);        
        }
    }
}
