/*
 * One order line keyed by orderItemId and tied to its order by oid, carrying the book's name,
 * price and image alongside quantity and subtotal.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 订单条目
    /// </summary>
    public class Orderitem
    {
        public string orderItemId { get; set; }
        public int quantity { get; set; }
        public decimal subtotal { get; set; }
        public string bid { get; set; }
        public string bname { get; set; }
        public decimal currPrice { get; set; }
        public string image_b { get; set; }
        public string oid { get; set; }
    }
}
