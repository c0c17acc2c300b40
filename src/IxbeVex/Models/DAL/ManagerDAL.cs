/*
 * Provides administrator data access through PetaPoco, opening a new Database on the
 * "ConnectionString" configuration entry for each call and disposing it with using. Paged reads
 * fill a result object: code "200" and a message on success, "001" with null data on any
 * exception. Writes return the affected row count and turn exceptions into 0, so a failure and a
 * statement that matched nothing look the same to callers. Inserts bind values by position, so the
 * argument order must follow the table's column order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using PetaPoco;
using IxbeVex.Models.Entity;
using System.Data.Common;

namespace IxbeVex.Models.DAL
{
    public class ManagerDAL
    {
        /// <summary>
        /// Name of the connection-string entry PetaPoco reads from configuration, not a connection
        /// string itself.
        /// </summary>
        private const string Config = "ConnectionString";

        /// <summary>
        /// Pages through t_user and replaces each stored status code with display text before
        /// returning.
        /// </summary>
        public UserResult queryAllUsers(Page<User> page)
        {
            UserResult result = new UserResult();
            string sql = "select * from t_user";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // PetaPoco's Page runs a count query and the page query. CurrentPage is
                    // 1-based, so CurrentPage 2 with ItemsPerPage 10 gives the 11th to 20th rows
                    // plus the total over all users.
                    result.data = db.Page<User>(page.CurrentPage, page.ItemsPerPage,sql);
                    List<User> userInfo = result.data.Items;
                    foreach (User user in userInfo)
                    {
                        // "0" becomes 未激活 and "1" becomes 已激活; any other value, null included,
                        // falls to default and is left as stored. The Items are changed in place,
                        // so result.data carries the display text.
                        switch (user.status)
                        {
                            case "0":
                                user.status = "未激活";
                                break;
                            case "1":
                                user.status = "已激活";
                                break;
                            default:
                                break;
                        }
                    }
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
        /// Inserts one category and returns rows added, 1 on success and 0 when the statement
        /// throws.
        /// </summary>
        public int addCategory(Category category)
        {
            int add = 0;
            string sql = "insert into t_category values(@0,@1,@2,@3,@4)";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // Each value passes through NullIfEmpty, so empty text is stored as SQL NULL.
                    // A category added with pid "" therefore has a NULL pid and is listed by
                    // queryCategoryFirst as top-level.
                    add = db.Execute(sql, NullIfEmpty(category.cid), NullIfEmpty(category.cname), NullIfEmpty(category.pid), NullIfEmpty(category.desc), NullIfEmpty(category.orderBy));
                }
            }
            catch (Exception)
            {
                add = 0;
            }
            return add;
        }


        /// <summary>
        /// Returns null for null or any value whose ToString is empty. For example, "" gives null,
        /// while "0" and the number 0 are kept.
        /// </summary>
        private static object NullIfEmpty(object value)
        {
            if (value == null || value.ToString() == "")
            {
                return null;
            }
            return value;
        }


        /// <summary>
        /// Updates name and description by cid. pid is written only when a non-empty pid is
        /// supplied, so an empty pid leaves the existing parent in place rather than clearing it.
        /// </summary>
        public int editCategory(Category category)
        {
            int edit = 0;
            string sql = "";
            object[] args;
            if (category.pid == ""||category.pid == null)
            {
                // desc is quoted with backticks because it is an SQL keyword. The placeholder
                // numbers differ between the two branches to match each args array.
                sql = "update t_category set cname=@0,`desc`=@1 where cid=@2";
                args = new object[] { category.cname, category.desc, category.cid };
            }
            else
            {
                sql = "update t_category set cname=@0,pid=@1,`desc`=@2 where cid=@3";
                args = new object[] { category.cname, category.pid, category.desc, category.cid };
            }
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // The array is passed as the params argument, so its items bind to @0, @1 and
                    // so on, in order.
                    edit = db.Execute(sql, args);
                }
            }
            catch (Exception)
            {
                edit = 0;
            }
            return edit;
        }


        public int deleteCategory(string cid)
        {
            int delete = 0;
            string sql = "delete from t_category where cid=@0";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // Returns rows removed: 0 when no category has this cid or the statement
                    // throws.
                    delete = db.Execute(sql, cid);
                }
            }
            catch (Exception)
            {
                delete = 0;
            }
            return delete;
        }


        public Result deleteUserInfo(string uid)
        {
            Result result = new Result();
            string sql = "delete from t_user where uid =@0";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config)) 
                {
                    int deleteUser = db.Execute(sql, uid);
                    // A zero count means no user had this uid, reported as "001". A thrown
                    // statement is reported separately as "011".
                    if (deleteUser != 0)
                    {
                        result.code = "200";
                        result.msg = "删除成功";
                    }
                    else
                    {
                        result.code = "001";
                        result.msg = "删除失败";
                    }                    
                }
            }
            catch (Exception)
            {
                result.code = "011";
                result.msg = "删除失败,系统繁忙，请稍后重试！";            
            }
            return result;
        }


        /// <summary>
        /// Pages through top-level categories only, those whose pid is NULL, ordered by orderBy.
        /// </summary>
        public CategoryResult queryCategoryFirst(Page<Category> page) 
        {
            CategoryResult result = new CategoryResult();
            string sql = "select * from t_category where pid is null order by orderBy";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    result.data = db.Page<Category>(page.CurrentPage, page.ItemsPerPage, sql);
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

        public resultBook queryAllBooks(Page<Book> page)
        {
            resultBook result = new resultBook();
            // Pages through all books sorted by orderBy, with the same codes as the other paged
            // reads.
            string sql = "select * from t_book order by orderBy";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    result.data = db.Page<Book>(page.CurrentPage, page.ItemsPerPage, sql);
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
        /// Binds 18 Book properties by position, from bid to orderBy, to t_book's columns. Adding
        /// or reordering columns requires changing this list in step. Unlike addCategory, empty
        /// strings are stored as given.
        /// </summary>
        public int addBook(Book book) 
        {
            int add = 0;
            string sql = "insert into t_book values(@0,@1,@2,@3,@4,@5,@6,@7,@8,@9,@10,@11,@12,@13,@14,@15,@16,@17)";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config)) 
                {
                    add = db.Execute(sql, book.bid, book.bname, book.author, book.price, book.currPrice, book.discount, book.press, book.publishtime, book.edition, book.pageNum, book.wordNum, book.printtime, book.booksize, book.paper, book.cid, book.image_w, book.image_b, book.orderBy);
                }
            }
            catch (Exception)
            {
                add = 0;
            }
            return add;
        }


        public resultOrder findOrder(Page<Order> page)
        {
            resultOrder result = new resultOrder();
            // Pages through all orders, with no sort applied.
            string sql = "select * from t_order";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    result.data = db.Page<Order>(page.CurrentPage, page.ItemsPerPage, sql);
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


        public resultOrder findOrderByStatus(string status,Page<Order> page)
        {
            resultOrder result = new resultOrder();
            string sql = "select * from t_order where status=@0";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // status is bound as a parameter, so any text value is accepted and simply
                    // matches no rows if unknown.
                    result.data = db.Page<Order>(page.CurrentPage, page.ItemsPerPage, sql, status);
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

    }
}
