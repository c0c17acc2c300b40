/*
 * Carries one t_order row; the tests read oid, uid, total and status back, with status held as
 * text such as "1" or "2".
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 订单
    /// </summary>
    public class Order
    {
        public string oid { get; set; }
        public string ordertime { get; set; }
        public decimal total { get; set; }
        public string status { get; set; }
        public string address { get; set; }
        public string uid { get; set; }
        public string phone { get; set; }
        public string name { get; set; }
    }
}
