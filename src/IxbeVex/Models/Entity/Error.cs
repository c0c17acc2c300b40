/*
 * Validation messages for forms, one string per checked input; a property left null means that
 * input has no message.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 表单校验的错误信息
    /// </summary>
    public class Error
    {
        public string loginError { get; set; }
        public string loginnameError { get; set; }
        public string loginpassError { get; set; }
        public string reloginpassError { get; set; }
        public string verifyError { get; set; }
        public string emailError { get; set; }
        public string emailCodeError { get; set; }
    }
}
