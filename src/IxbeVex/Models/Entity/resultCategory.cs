/*
 * Result carrying a list of categories, null when the query failed.
 */
using System.Collections.Generic;

namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 分类查询结果
    /// </summary>
    public class resultCategory : Result
    {
        public List<Category> data { get; set; }
    }
}
