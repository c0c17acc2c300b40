/*
 * Serves the book list and book detail pages and the JSON endpoints behind them, turning
 * query-string filters into calls on BookBLL. getBookList copies the requested page number and
 * size into the shared paging object, then checks each filter in turn. Every filter that matches
 * overwrites the result, so the last filter that applies decides what is returned. The combined
 * name, author and press search is checked last, so it wins when all three are sent.
 */
using System.Web;
using System.Web.Mvc;
using PetaPoco;
using IxbeVex.Models.Entity;
using IxbeVex.Models.DAL;
using IxbeVex.Models.BLL;

namespace IxbeVex.Controllers
{
    public class BookController : Controller
    {
        /// <summary>
        /// Shared by every filter call in getBookList; its page number and size are set before any
        /// query runs.
        /// </summary>
        PetaPoco.Page<Book> page = new PetaPoco.Page<Book>();

        BookBLL bookBLL = new BookBLL();

        public ActionResult BookList()
        {
            return View();
        }

        public JsonResult getBookList(QueryBook queryBook)
        {
            resultBook rtBook = new resultBook();
            // pageItem selects the page and limit sets the rows per page; for example, pageItem 2
            // with limit 10 asks for the second group of ten books.
            page.CurrentPage = queryBook.pageItem;
            page.ItemsPerPage = queryBook.limit;
            if(queryBook.cid != null)
            {
                rtBook = bookBLL.findByCategory(queryBook.cid, page);
            }

            // question and bname both search by book name, and bname is checked after question, so
            // when both are sent the bname result replaces the question result.
            if(queryBook.question != null)
            {
                string bname = HttpUtility.UrlDecode(queryBook.question);
                rtBook = bookBLL.findByBname(bname, page);
            }

            if(queryBook.bname != null)
            {
                string bname = HttpUtility.UrlDecode(queryBook.bname);
                rtBook = bookBLL.findByBname(bname, page);
            }

            if(queryBook.author != null)
            {
                string author = HttpUtility.UrlDecode(queryBook.author);
                rtBook = bookBLL.findByAuthor(author, page);
            }

            if(queryBook.press != null)
            {
                string press = HttpUtility.UrlDecode(queryBook.press);
                rtBook = bookBLL.findByPress(press, page);
            }

            // When press, author and name are all present, the single-field results above are
            // discarded and one combined search runs instead.
            if (queryBook.press != null&&queryBook.author != null&&queryBook.bname != null)
            {
                Book book = new Book();
                book.press = HttpUtility.UrlDecode(queryBook.press);
                book.bname = HttpUtility.UrlDecode(queryBook.bname);
                book.author = HttpUtility.UrlDecode(queryBook.author);

                rtBook = bookBLL.findByCombination(book, page);
            }

            // If no filter is set, the empty resultBook created at the start is returned; AllowGet
            // lets this list be fetched with GET.
            return Json(rtBook, JsonRequestBehavior.AllowGet);
        }

        public ActionResult BookDetail()
        {
            return View();
        }
        public JsonResult getBookDetail(string bid)
        {
            Book book = bookBLL.findByBid(bid);
            // Code "001" means no book matched the id, and "200" carries the book that was found.
            if(book == null)
            {
                return Json(new { code = "001", data = book, msg = "查询失败" });
            }
            return Json(new { code = "200", data = book, msg = "查询成功" });
        }

    }

}
