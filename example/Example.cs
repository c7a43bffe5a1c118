/*
 * Connects the data bridge to an ASP.NET MVC app. At start-up it registers the MVC areas and then
 * calls WebDataBridge.Initialize. ExampleEndPoints has a registration method that adds three
 * endpoints, each kept by a different storage provider.
 */
using System;
using System.Web;
using System.Web.Mvc;
using MelvoFen.WebDataBridge;
using MelvoFen.WebDataBridge.StorageProviders;

namespace Example
{
    public class ExampleApplication : HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            WebDataBridge.Initialize();
        }
    }

    public class ExampleEndPoints
    {
        /// <summary>
        /// Static, so the count is shared by every ExampleEndPoints instance; each run of the
        /// Counter/Visits lambda returns the next number, as in "Visit 1" and then "Visit 2".
        /// </summary>
        static int visits;

        [WebDataBridgeRegistration]
        public void Register()
        {
            WebDataBridge.Instance
                .AddEndPoint("Clock", "Now", "The time, kept in memory", () => new { Time = DateTime.Now.ToString("HH:mm:ss.fff") })
                .AddEndPoint<ASPNetCache>("Clock", "Cached", "The time, kept in the ASP.NET cache", () => new { Time = DateTime.Now.ToString("HH:mm:ss.fff") })
                .AddEndPoint<RedisStorageProvider>("Counter", "Visits", "A counter, kept in Redis", () => "Visit " + ++visits);
        }
    }
}
