/*
 * One user; every member, status included, is a string. Fields such as reloginpass, verifyCode and
 * emailCode match the inputs that Error reports on.
 */
namespace IxbeVex.Models.Entity
{
    /// <summary>
    /// 用户
    /// </summary>
    public class User
    {
        public string uid { get; set; }
        public string loginname { get; set; }
        public string loginpass { get; set; }
        public string reloginpass { get; set; }
        public string email { get; set; }
        public string emailCode { get; set; }
        public string verifyCode { get; set; }
        public string status { get; set; }
        public string activationCode { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
    }
}
