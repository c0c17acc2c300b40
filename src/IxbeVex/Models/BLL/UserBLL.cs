/*
 * Wraps UserDAL for account work. The two availability checks answer false (not available) for
 * null or empty input without running a query. Every other method forwards directly. login uses
 * only the User's loginname and loginpass and returns the stored row or null.
 */
using System;
using System.Web;
using IxbeVex.Models.DAL;
using IxbeVex.Models.Entity;

namespace IxbeVex.Models.BLL
{
    /// <summary>
    /// 用户业务处理
    /// </summary>
    public class UserBLL
    {
        private UserDAL userDAL = new UserDAL();
        /// <summary>
        /// 验证登录名是否可用
        /// </summary>
        /// <param name="loginname">登录名</param>
        /// <returns>true表示可用，false表示不可用</returns>
        public bool validateLoginname(string loginname)
        {
            bool flag = false;

            // Null or empty names skip the database and keep flag false, so callers read them as
            // already taken.
            if (!String.IsNullOrEmpty(loginname))
            {
                flag = userDAL.validateLoginname(loginname);
            }

            return flag;
        }


        /// <summary>
        /// 验证Email是否被使用
        /// </summary>
        /// <param name="email">email</param>
        /// <returns>true表示可用，false表示不可用</returns>
        public bool validateEmail(string email)
        {
            bool flag = false;

            // Same rule as validateLoginname: null or empty email yields false without a query.
            if (!String.IsNullOrEmpty(email))
            {
                flag = userDAL.validateEmail(email);
            }

            return flag;
        }


        /// <summary>
        /// 保存新会员
        /// </summary>
        /// <param name="user">user对象</param>
        /// <returns>true表示注册成功</returns>
        public bool insertUser(User user)
        {
            bool flag = userDAL.insertUser(user);
            return flag;
        }


        /// <summary>
        /// 修改用户的信息
        /// </summary>
        public int updateUserInfo(User user)
        {
            // Returns the number of rows updated; 0 means no row had that uid or the update threw.
            return userDAL.updateUserInfo(user);
        }


        /// <summary>
        /// 用户登录功能
        /// </summary>
        /// <param name="user">User对象</param>
        /// <returns>User对象</returns>
        public User login(User user)
        {
            // Returns null when no row matches both values or the query fails.
            return userDAL.findByLoginnameAndLoginpass(user.loginname,user.loginpass);
        }


        /// <summary>
        /// 忘记密码，通过email修改密码
        /// </summary>
        public bool updateUserPwd(string email,string loginpass)
        {
            // true only when at least one row with this email had its password changed.
            return userDAL.updateUserPwd(email,loginpass);
        }


        /// <summary>
        /// 通过用户名获得uid
        /// </summary>
        public static User findUidByLoginname(string loginname)
        {
            // Static, so it can be called without a UserBLL; returns the whole User row, or null
            // when the name is unknown or the query fails.
            return UserDAL.findUidByLoginname(loginname);
        }
    }
}
