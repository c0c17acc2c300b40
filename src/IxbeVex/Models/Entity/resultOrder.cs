/*
 * Result carrying one PetaPoco page of Order rows.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 订单分页查询结果
    /// </summary>
    public class resultOrder : Result
    {
        public PetaPoco.Page<Order> data { get; set; }
    }
}
