/*
 * Forwards category reads to CategoryDAL: either all categories or those under a given parent id
 * pid, each wrapped in a resultCategory.
 */
using System.Web;
using IxbeVex.Models.Entity;
using IxbeVex.Models.DAL;

namespace IxbeVex.Models.BLL
{
    public class CategoryBLL
    {
        private CategoryDAL categoryDAL = new CategoryDAL();

        public resultCategory findCategory()
        {
            return categoryDAL.findCategory();
        }


        public resultCategory findCategoryByPid(string pid)
        {
            return categoryDAL.findCategoryByPid(pid);
        }
    }
}
