/*
 * Stores endpoint values in the application-wide ASP.NET runtime cache, and each entry expires
 * five minutes after it was written. Once an entry expires or is removed, Exists turns false and
 * the endpoint regenerates its data.
 */
using System.Web;
using System.Web.Caching;

namespace MelvoFen.WebDataBridge.StorageProviders
{
    public class ASPNetCache : IWebDataBridgeStorageProvider
    {
        #region IWebDataBridgeStorageProvider Members

        public bool Exists(string endPoint)
        {
            // Update never stores null, so null here means absent.
            return this.Read<object>(endPoint) != null;
        }

        public T Read<T>(string endPoint) where T : class
        {
            return HttpRuntime.Cache.Get(endPoint) as T;
        }

        public void Update(string endpoint, object obj)
        {
            // The cache takes no null value: a null result removes the entry, so it reads as missing.
            if (obj == null)
            {
                HttpRuntime.Cache.Remove(endpoint);
                return;
            }

            HttpRuntime.Cache.Insert(
                endpoint,
                obj,
                null,
                System.DateTime.Now.AddMinutes(5),
                Cache.NoSlidingExpiration
            );
        }

        #endregion
    }
}
