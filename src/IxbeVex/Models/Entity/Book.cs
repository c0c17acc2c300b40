/*
 * One row of t_book; select * fills it by matching column names to these property names, so
 * renaming a property stops that column from loading. cid refers to a category and orderBy sets
 * list order.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 图书
    /// </summary>
    public class Book
    {
        public string bid { get; set; }
        public string bname { get; set; }
        public string author { get; set; }
        public decimal price { get; set; }
        public decimal currPrice { get; set; }
        public decimal discount { get; set; }
        public string press { get; set; }
        public string publishtime { get; set; }
        public int edition { get; set; }
        public int pageNum { get; set; }
        public int wordNum { get; set; }
        public string printtime { get; set; }
        public int booksize { get; set; }
        public string paper { get; set; }
        public string cid { get; set; }
        public string image_w { get; set; }
        public string image_b { get; set; }
        public int orderBy { get; set; }
    }
}
