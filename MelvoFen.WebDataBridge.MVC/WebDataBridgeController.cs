/*
 * Returns bridge endpoint data as JSON, allowing GET. Both actions call the shared
 * WebDataBridge.Instance and differ only in the boolean they pass.
 */
using System.Web.Mvc;

namespace MelvoFen.WebDataBridge.MVC
{
    public class WebDataBridgeController : Controller
    {
        public JsonResult Data(string bridgeId, string endPoint)
        {
            object data = WebDataBridge.Instance.GetEndPointData(bridgeId, endPoint, false);
            // A null result sets status 403, but the JSON response is still returned with a null
            // body.
            if (data == null)
                Response.StatusCode = 403;
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Refresh(string bridgeId, string endPoint)
        {
            object data = WebDataBridge.Instance.GetEndPointData(bridgeId, endPoint, true);
            if (data == null)
                Response.StatusCode = 403;
            return Json(data, JsonRequestBehavior.AllowGet);
        }
    }
}
