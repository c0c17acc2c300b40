/*
 * Holds one query condition for BookDAL.findByCriteria: a column name, an operator text, and a
 * value bound as a SQL parameter.
 */
namespace IxbeVex.CommonUtils
{
    /// <summary>
    /// 查询条件：列名、运算符、值
    /// </summary>
    public class Expressions
    {
        public string name { get; set; }
        public string operate { get; set; }
        public object value { get; set; }

        public Expressions(string name, string operate, object value)
        {
            this.name = name;
            this.operate = operate;
            this.value = value;
        }
    }
}
