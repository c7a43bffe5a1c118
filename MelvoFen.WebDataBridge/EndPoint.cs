/*
 * Serves one endpoint's data from its storage provider under a bridgeId/endpoint key. It calls the
 * supplied data function only when the provider has nothing stored for that key. RetrieveData
 * reads the store or fills it, and Refresh overwrites it with a new result.
 */
using System;
using MelvoFen.WebDataBridge.StorageProviders;

namespace MelvoFen.WebDataBridge
{
    public class EndPoint
    {
        IWebDataBridgeStorageProvider storageProvider;

        string endPoint;

        public EndPoint(Bridge bridge, IWebDataBridgeStorageProvider storageProvider, Func<object> getDataFunc)
        {
            this.Bridge = bridge;
            this.StorageProvider = storageProvider;
            this.GetData = getDataFunc;
        }

        public IWebDataBridgeStorageProvider StorageProvider
        {
            get { return storageProvider; }
            set { storageProvider = value; }
        }

        Bridge bridge;
        public Bridge Bridge
        {
            get { return bridge; }
            set { bridge = value; }
        }

        public string EndPointName
        {
            get { return endPoint; }
            set { endPoint = value; }
        }

        string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        string BridgeKey
        {
            get
            {
                // For bridge "sales" and endpoint "totals" the key is "sales/totals". Endpoints
                // that share one provider instance stay apart through this key.
                return string.Format("{0}/{1}", Bridge.BridgeId, EndPointName);
            }
        }

        public object RetrieveData()
        {
            return RetrieveData<object>();
        }

        public T RetrieveData<T>() where T : class
        {
            if (StorageProvider.Exists(BridgeKey))
                return StorageProvider.Read<T>(BridgeKey);
            else
            {
                // On a miss the function runs, its result is stored and then cast. A result that
                // is not of type T comes back null, although it stays stored.
                var ourObject = GetData.Invoke();
                StorageProvider.Update(BridgeKey, ourObject);

                return ourObject as T;
            }
        }

        Func<object> getDataFunc;
        Func<object> GetData
        {
            get { return getDataFunc; }
            set { getDataFunc = value; }
        }

        internal void Refresh()
        {
            // Runs the data function unconditionally, so the next RetrieveData reads this new
            // value.
            StorageProvider.Update(BridgeKey, GetData.Invoke());
        }
    }
}
