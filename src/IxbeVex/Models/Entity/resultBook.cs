/*
 * Result carrying one PetaPoco page of books, null when the query failed.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 图书分页查询结果
    /// </summary>
    public class resultBook : Result
    {
        public PetaPoco.Page<Book> data { get; set; }
    }
}
