/*
 * Registers the "WebDataBridge" MVC area and maps three URL patterns onto the WebDataBridge
 * controller. Data/Cache and plain Data URLs both reach the Data action, while Data/Fresh URLs
 * reach Refresh. Each route searches only the MelvoFen.WebDataBridge.MVC namespace for its
 * controller.
 */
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
                new { controller = "WebDataBridge", action = "Data" },
                new[] { "MelvoFen.WebDataBridge.MVC" }
            );

            context.MapRoute(
                "WebDataBridge_Fresh",
                "Data/Fresh/{bridgeId}/{endPoint}/",
                new { controller = "WebDataBridge", action = "Refresh" },
                new[] { "MelvoFen.WebDataBridge.MVC" }
            );

            // This pattern takes exactly three segments, so a URL such as Data/Cache/abc lands
            // here with bridgeId "Cache" and endPoint "abc".
            context.MapRoute(
                "WebDataBridge_Lazy",
                "Data/{bridgeId}/{endPoint}",
                new { controller = "WebDataBridge", action = "Data" },
                new[] { "MelvoFen.WebDataBridge.MVC" }
            );
        }
    }
}
