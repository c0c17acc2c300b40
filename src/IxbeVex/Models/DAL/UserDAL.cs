/*
 * Provides access to the t_user table through PetaPoco, each method opening and disposing its own
 * Database on the "ConnectionString" entry. The availability checks return true only when no row
 * has the given login name or email; a match or a failed query gives false, so an error reads as
 * taken. Lookups return the matching User or null. Inserts and password updates report true only
 * when a row changed. Exceptions are caught in every method.
 */
using System;
using System.Linq;
using System.Web;
using PetaPoco;
using IxbeVex.Models.Entity;

namespace IxbeVex.Models.DAL
{
    /// <summary>
    /// 用户持久层，数据库操作！
    /// </summary>
    public class UserDAL
    {
        private const string Config = "ConnectionString";

        /// <summary>
        /// 验证登录名是否注存在
        /// </summary>
        /// <returns>true表示可以，false表示不可以</returns>
        public bool validateLoginname(string loginname)
        {
            bool flag = false;
            string sql = "select * from t_user where loginname=@0";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // Fetch loads every matching row and FirstOrDefault takes the first; null
                    // means the name is free.
                    User user = db.Fetch<User>(sql, loginname).FirstOrDefault();
                    if (user == null)
                    {
                        //可用
                        flag = true;
                    }
                }
            }
            catch (Exception)
            {
                //查询出错返回false表示不可用
                flag = false;
            }
            return flag;
        }


        /// <summary>
        /// 验证邮箱是否可用
        /// </summary>
        /// <returns>true表示可以，false表示不可以</returns>
        public bool validateEmail(string email)
        {
            bool flag = false;

            string sql = "select * from t_user where email=@0";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    // null means no account uses this email, so it is available.
                    User user = db.Fetch<User>(sql, email).FirstOrDefault();
                    if (user == null)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception)
            {
                //查询出错返回false表示不可用
                flag = false;
            }
            return flag;
        }


        /// <summary>
        /// 接收用户pojo,向数据库中的用户表添加一条数据
        /// </summary>
        /// <returns>false表示添加失败，ture表示添加成功</returns>
        public bool insertUser(User user)
        {
            bool flag = false;

            // Nine values bind by position in t_user's column order: uid, loginname, loginpass,
            // email, status, activationCode, name, phone, address.
            string sql = "insert into t_user values(@0,@1,@2,@3,@4,@5,@6,@7,@8)";
            try 
            { 
            using (PetaPoco.Database db = new PetaPoco.Database(Config))
            {
                int add = db.Execute(sql, user.uid, user.loginname, user.loginpass, user.email, user.status, user.activationCode, user.name, user.phone, user.address);
                // Execute returns the number of rows inserted, so 0 leaves flag false.
                if (add != 0)
                {
                    flag = true;
                }
                    }
            } 
            catch(Exception)
            { return false; }
            return flag;
        }


        /// <summary>
        /// 接收用户的登录名和密码在数据库中查询
        /// </summary>
        /// <returns>查到的用户，找不到或出错时为null</returns>
        public User findByLoginnameAndLoginpass(string loginname,string loginpass)
        {
            // The new User is replaced by the query result, so a non-matching pair returns null
            // rather than an empty User.
            User user = new User();
            string sql = "select * from t_user where loginname=@0 and loginpass=@1";
            try 
            { 
            using (PetaPoco.Database db = new PetaPoco.Database(Config))
            {
                 // loginname and loginpass are compared in SQL exactly as passed, so the password
                 // must be in the same form as the stored one.
                 user = db.Query<User>(sql, loginname, loginpass).FirstOrDefault();  
                       }
            } 
            catch(Exception)
            {
                return null;
            }
            return user;
        }


        /// <summary>
        /// 修改用户的登录密码
        /// </summary>
        public bool updateUserPwd(string email, string loginpass)
        {
            bool flag = false;

            // Every row with this email gets the new password; returns false when none matches or
            // on error.
            string sql = "update t_user set loginpass=@0 where email=@1";
            try 
            { 
            using (PetaPoco.Database db = new PetaPoco.Database(Config))
            {
                int update=db.Execute(sql, loginpass, email);
                if (update != 0)
                {
                    flag = true;
                }
            }
            } 
            catch(Exception)
            { return false; }
            return flag;
        }


        /// <summary>
        /// 修改用户个人信息
        /// </summary>
        public int updateUserInfo(User user)
        {
            int update = 0;

            // Writes all five fields by uid, so callers must supply current values for any field
            // they keep; a null property is stored as NULL.
            string sql = "update t_user set loginname=@0,name=@1,phone=@2,address=@3,email=@4 where uid=@5";
            try 
            { 
            using (PetaPoco.Database db = new PetaPoco.Database(Config))
            {
                // Returns rows updated; 0 means an unknown uid or a thrown statement.
                update = db.Execute(sql, user.loginname, user.name, user.phone, user.address, user.email, user.uid);
            }
            }
            catch (Exception)
            {
                update=0;
            }
            return update;
        }


        /// <summary>
        /// Static, so UserBLL calls it without an instance. Returns the whole User row, or null
        /// when the name is unknown or the query fails.
        /// </summary>
        public static User findUidByLoginname(string loginname)
        {
            User user = new User();
            string sql = "select * from t_user where loginname=@0";
            try 
            { 
                using(PetaPoco.Database db=new PetaPoco.Database(Config))
                {
                   User found = db.Fetch<User>(sql, loginname).FirstOrDefault();
                    if(found!=null)
                    {
                        user = found;
                    }
                    else
                    {
                        user = null;
                    }
                } 
            } 
            catch(Exception)
            { 
                return null;
            }
            return user;
        }
        
    }
}
