/*
 * Returns bridge endpoint data as JSON, allowing GET requests. Both actions call
 * WebDataBridge.Instance.GetEndPointData and differ only in the boolean they pass: Data passes
 * false and Refresh passes true.
 */
using System.Web.Mvc;

namespace MelvoFen.WebDataBridge.MVC
{
    public class WebDataBridgeController : Controller
    {
        public JsonResult Data(string bridgeId, string endPoint)
        {
            object data = WebDataBridge.Instance.GetEndPointData(bridgeId, endPoint, false);

            // A null result sets status 403, yet the JSON body is still written, with null
            // serialized as the payload.
            if (data == null)
            {
                this.Response.StatusCode = 403;
            }

            return Json(data, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Refresh(string bridgeId, string endPoint)
        {
            object data = WebDataBridge.Instance.GetEndPointData(bridgeId, endPoint, true);

            if (data == null)
            {
                this.Response.StatusCode = 403;
            }

            return Json(data, JsonRequestBehavior.AllowGet);
        }
    }
}
