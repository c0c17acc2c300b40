/*
 * Looks up an administrator row by name and password with one parameterized query.
 */
using System;
using System.Linq;
using PetaPoco;
using IxbeVex.Models.Entity;

namespace IxbeVex.Models.DAL
{
    /// <summary>
    /// 管理员持久层
    /// </summary>
    public class AdminDAL
    {
        /// <summary>
        /// Name of a connectionStrings entry in the configuration, not the connection string
        /// itself.
        /// </summary>
        private const string Config = "ConnectionString";

        /// <summary>
        /// 按管理员名和密码查询管理员，找不到或出错时为null
        /// </summary>
        public Admin findByAdminnameAndAdminpwd(string adminname, string adminpwd)
        {
            Admin admin = null;
            string sql = "select * from t_admin where adminname=@0 and adminpwd=@1";
            try
            {
                using (PetaPoco.Database db = new PetaPoco.Database(Config))
                {
                    admin = db.Fetch<Admin>(sql, adminname, adminpwd).FirstOrDefault();
                }
            }
            catch (Exception)
            {
                // Any database error is swallowed, so callers cannot tell a failure from a wrong
                // name or password.
                admin = null;
            }
            return admin;
        }
    }
}
