/*
 * Serves the simple and advanced book search pages as views, with no model or data of their own.
 */
using System.Web;
using System.Web.Mvc;
using IxbeVex.Models.Entity;
using IxbeVex.Models.BLL;
using IxbeVex.Models.DAL;

namespace IxbeVex.Controllers
{
    public class SearchController : Controller
    {
        public ActionResult searchBook()
        {
            return View();
        }  
        public ActionResult gjSearch()
        {
            return View();
        }
    }
}
