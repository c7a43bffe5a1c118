/*
 * Maps URLs under Data/ in the WebDataBridge area onto WebDataBridgeController. The Cache and Lazy
 * routes both reach the Data action, and the Fresh route reaches Refresh. Each route limits
 * controller lookup to the MelvoFen.WebDataBridge.MVC namespace.
 */
using System;
using System.Web.Mvc;

namespace MelvoFen.WebDataBridge.MVC
{
    public class WebDataBridgeAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "WebDataBridge";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "WebDataBridge_Cache",
                "Data/Cache/{bridgeId}/{endPoint}",
                new { controller = "WebDataBridge", Action = "Data" },
                new string[] { "MelvoFen.WebDataBridge.MVC" }
            );

            // This is the only route that reaches the Refresh action.
            context.MapRoute(
                "WebDataBridge_Fresh",
                "Data/Fresh/{bridgeId}/{endPoint}/",
                new { controller = "WebDataBridge", Action = "Refresh" },
                new string[] { "MelvoFen.WebDataBridge.MVC" }
            );

            // This route has three segments, against four for Cache and Fresh, so those URLs never
            // match it. A URL such as Data/Cache/x lands here, with bridgeId "Cache" and endPoint
            // "x".
            context.MapRoute(
                "WebDataBridge_Lazy",
                "Data/{bridgeId}/{endPoint}",
                new { controller = "WebDataBridge", Action = "Data" },
                new string[] { "MelvoFen.WebDataBridge.MVC" }
            );
        }
    }
}
