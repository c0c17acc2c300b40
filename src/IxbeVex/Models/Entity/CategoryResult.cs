/*
 * Pairs the shared Result fields with one PetaPoco page of Category rows.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 分类分页查询结果
    /// </summary>
    public class CategoryResult : Result
    {
        public PetaPoco.Page<Category> data { get; set; }
    }
}
