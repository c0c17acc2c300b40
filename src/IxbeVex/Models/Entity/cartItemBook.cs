/*
 * A cart line joined with the book's name, current price and image; subtotal is stored here, not
 * calculated in this class.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 购物车条目及其图书
    /// </summary>
    public class cartItemBook
    {
        public string cartItemId { get; set; }
        public int quantity { get; set; }
        public decimal subtotal { get; set; }
        public string bid { get; set; }
        public string bname { get; set; }
        public decimal currPrice { get; set; }
        public string image_b { get; set; }
    }
}
