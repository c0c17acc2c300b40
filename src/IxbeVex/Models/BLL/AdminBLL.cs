/*
 * Looks up an administrator by name and password through AdminDAL; AdminController treats a null
 * result as a failed login.
 */
using System.Web;
using IxbeVex.Models.Entity;
using IxbeVex.Models.DAL;

namespace IxbeVex.Models.BLL
{
    public class AdminBLL
    {
        private AdminDAL adminDAL = new AdminDAL();

        public Admin login(Admin admin)
        {
            return adminDAL.findByAdminnameAndAdminpwd(admin.adminname, admin.adminpwd);
        }
    }
}
