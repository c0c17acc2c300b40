/*
 * Result whose data is a list of cart lines joined with book details.
 */
using System.Collections.Generic;

namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 购物车查询结果
    /// </summary>
    public class CartitemResult : Result
    {
        public List<cartItemBook> data { get; set; }
    }
}
