/*
 * Runs paged book searches: each finder turns its input into Expressions and passes them to
 * findByCriteria, which builds one WHERE clause and lets PetaPoco page the rows; findByBid reads a
 * single book. Errors come back as a code in resultBook rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PetaPoco;
using IxbeVex.Models.Entity;
using IxbeVex.CommonUtils;

namespace IxbeVex.Models.DAL
{
    /// <summary>
    /// 图书持久层
    /// </summary>
    public class BookDAL
    {
        private const string Config = "ConnectionString";

        public resultBook findByCriteria(List<Expressions> expList, Page<Book> page)
        {
            resultBook result = new resultBook();
            Sql Pwhere = Sql.Builder;
            // Starting with 1=1 lets every condition begin with and; an empty list gives all
            // books.
            Pwhere.Append("where 1=1");
            foreach (Expressions exp in expList)
            {
                // Column name and operator go into the SQL text as given; only the value is a
                // parameter. Sql.Append renumbers each @0 to its place, so two conditions give
                // bname like @p0 and author like @p1.
                Pwhere.Append(" and ").Append(exp.name).Append(exp.operate).Append("@0", exp.value);
            }
            Sql sql = Sql.Builder.Append("select * from t_book").Append(Pwhere).Append("order by orderBy");
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // Only CurrentPage and ItemsPerPage are read from the page argument; a new
                    // Page object is returned in data.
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


        public resultBook findByCategory(string cid, Page<Book> page)
        {
            return findByCriteria(new List<Expressions> { new Expressions("cid", "=", cid) }, page);
        }


        //书名、作者、出版社都按部分匹配
        private static Expressions Like(string name, string value)
        {
            // A value of java becomes %java%; a null value becomes %%, which matches every
            // non-null value of the column.
            return new Expressions(name, "like", "%" + value + "%");
        }


        public resultBook findByBname(string bname, Page<Book> page)
        {
            return findByCriteria(new List<Expressions> { Like("bname", bname) }, page);
        }


        public resultBook findByAuthor(string author, Page<Book> page)
        {
            return findByCriteria(new List<Expressions> { Like("author", author) }, page);
        }


        public resultBook findByPress(string press, Page<Book> page)
        {
            return findByCriteria(new List<Expressions> { Like("press", press) }, page);
        }


        public resultBook findByCombination(Book book, Page<Book> page)
        {
            // The three conditions are joined with and, so an empty field matches any non-null
            // value in its column.
            return findByCriteria(new List<Expressions> { Like("bname", book.bname), Like("author", book.author), Like("press", book.press) }, page);
        }


        public Book findByBid(string bid)
        {
            Book book = null;
            string sql = "select * from t_book where bid=@0";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    book = db.Fetch<Book>(sql, bid).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                book = null;
            }
            return book;
        }
    }
}
