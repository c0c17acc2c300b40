/*
 * One category row; pid is null at top level and otherwise holds the parent's cid.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 分类
    /// </summary>
    public class Category
    {
        public string cid { get; set; }
        public string cname { get; set; }
        public string pid { get; set; }
        public string desc { get; set; }
        public string orderBy { get; set; }
    }
}
