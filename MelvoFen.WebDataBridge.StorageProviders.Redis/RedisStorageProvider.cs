using MelvoFen.WebDataBridge;
using ServiceStack.Redis;

namespace MelvoFen.WebDataBridge.StorageProviders
{
    public class RedisStorageProvider : IWebDataBridgeStorageProvider
    {
        /// <summary>
        /// One client per provider, opened with default settings, so every key lives on the local
        /// server's default database. The client is not thread-safe and the provider is shared by all
        /// requests, so each call holds a lock on it.
        /// </summary>
        private RedisClient redis = new RedisClient();

        public bool Exists(string endPoint)
        {
            lock (redis)
                return redis.ContainsKey(endPoint);
        }


        public T Read<T>(string endPoint)
            where T : class
        {
            lock (redis)
                return redis.Get<T>(endPoint);
        }

        public void Update(string endpoint, object obj)
        {
            // Stored with static type object, so the value is serialized by its runtime type; Read
            // must ask for a compatible T to get it back.
            lock (redis)
                redis.Set<object>(endpoint, obj);
        }
    }
}
