/*
 * One cart entry linking a book id and a user id with a quantity.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 购物车条目
    /// </summary>
    public class Cartitem
    {
        public string cartItemId { get; set; }
        public int quantity { get; set; }
        public string bid { get; set; }
        public string uid { get; set; }
    }
}
