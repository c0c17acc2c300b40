/*
 * Serves the category page and two JSON lookups for a two-level category tree: CategoryFirst
 * returns the top-level categories, and CategorySecond returns the children of the category whose
 * id is passed as pid.
 */
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using IxbeVex.Models.Entity;
using IxbeVex.Models.BLL;

namespace IxbeVex.Controllers
{
    public class CategoryController : Controller
    {
        CategoryBLL categoryBLL = new CategoryBLL();

        public ActionResult CategoryList()
        {
            return View();
        }

        //查询所有的一级分类
        public JsonResult CategoryFirst()
        {
            resultCategory result = categoryBLL.findCategory();

            return Json(result);
        }
        //根据一级分类获取属于它的二级分类
        public JsonResult CategorySecond(string pid)
        {
            resultCategory result = categoryBLL.findCategoryByPid(pid);
            return Json(result);
        }
    }
}
