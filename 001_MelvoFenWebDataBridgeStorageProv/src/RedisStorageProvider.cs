using MelvoFen.WebDataBridge;
using ServiceStack.Redis;

namespace MelvoFen.WebDataBridge.StorageProviders
{
    public class RedisStorageProvider : IWebDataBridgeStorageProvider
    {
        /// <summary>
        /// One client per provider, opened with default settings, so every key lives on the local
        /// server's default database.
        /// </summary>
        private RedisClient redis = new RedisClient();

        public bool Exists(string endPoint)
        {
            return redis.ContainsKey(endPoint);
        }


        public T Read<T>(string endPoint)
            where T : class
        {
            return redis.Get<T>(endPoint);
        }

        public void Update(string endpoint, object obj)
        {
            // Stored with static type object, so the value is serialized by its runtime type; Read
            // must ask for a compatible T to get it back.
            redis.Set<object>(endpoint, obj);
        }
    }
}
