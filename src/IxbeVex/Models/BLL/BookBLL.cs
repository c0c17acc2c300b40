/*
 * Forwards book queries to BookDAL unchanged. Each finder takes one criterion, or a Book holding
 * several for findByCombination, together with a PetaPoco Page whose CurrentPage and ItemsPerPage
 * select the slice, and returns BookDAL's resultBook as is. findByBid returns a single Book.
 * Nothing here checks for null or empty input.
 */
using System.Web;
using IxbeVex.Models.DAL;
using IxbeVex.Models.Entity;
using PetaPoco;

namespace IxbeVex.Models.BLL
{
    public class BookBLL
    {
        private BookDAL bookDAL = new BookDAL();
        public resultBook result = new resultBook();

        public resultBook findByCategory(string cid, Page<Book> page)
        {
            return bookDAL.findByCategory(cid, page);
        }


        public resultBook findByBname(string bname, Page<Book> page)
        {
            return bookDAL.findByBname(bname, page);
        }


        public resultBook findByAuthor(string author, Page<Book> page)
        {
            return bookDAL.findByAuthor(author, page);        }


        public resultBook findByPress(string press, Page<Book> page)
        {
            return bookDAL.findByPress(press, page);
        }


        public resultBook findByCombination(Book combination, Page<Book> page)
        {
            return bookDAL.findByCombination(combination, page);
        }


        public Book findByBid(string bid)
        {
            return bookDAL.findByBid(bid);
        }
    }
}
