/*
 * Base result: the DAL classes set code 200 on success and 001 on failure.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 返回结果
    /// </summary>
    public class Result
    {
        public string code { get; set; }
        public string msg { get; set; }
    }
}
