/*
 * Holds an administrator's name and password as two plain string properties.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 管理员
    /// </summary>
    public class Admin
    {
        public string adminname { get; set; }
        public string adminpwd { get; set; }
    }
}
