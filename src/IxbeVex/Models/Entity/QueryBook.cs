/*
 * Paging and filter input for the book list; pageItem is the page number and limit the page size.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 图书查询条件
    /// </summary>
    public class QueryBook
    {
        public int pageItem { get; set; }
        public int limit { get; set; }
        public string cid { get; set; }
        public string question { get; set; }
        public string bname { get; set; }
        public string author { get; set; }
        public string press { get; set; }
    }
}
