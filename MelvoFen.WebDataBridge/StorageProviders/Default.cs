using System.Collections.Generic;
using System.Linq;

namespace MelvoFen.WebDataBridge.StorageProviders
{
    /// <summary>
    /// Keeps values in a per-instance dictionary with no expiry; the one shared instance serves
    /// concurrent requests, so each call holds a lock on the dictionary.
    /// </summary>
    public class Default : IWebDataBridgeStorageProvider
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        #region IWebDataBridgeStorageProvider Members

        public bool Exists(string endPoint)
        {
            // Unlike the cache provider, a key stored with a null value still counts as existing.
            lock (data)
                return data.Keys.Contains(endPoint);
        }

        public T Read<T>(string endPoint) where T : class
        {
            // Throws KeyNotFoundException for an unknown key; returns null when the value is not a
            // T.
            lock (data)
                return data[endPoint] as T;
        }

        public void Update(string endpoint, object obj)
        {
            lock (data)
            {
                if (!Exists(endpoint))
                    data.Add(endpoint, obj);
                else
                    data[endpoint] = obj;
            }
        }

        #endregion
    }
}
