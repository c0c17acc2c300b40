/*
 * Pairs the shared Result fields with one PetaPoco page of User rows.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 用户分页查询结果
    /// </summary>
    public class UserResult : Result
    {
        public PetaPoco.Page<User> data { get; set; }
    }
}
