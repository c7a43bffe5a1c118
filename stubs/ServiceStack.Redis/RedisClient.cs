// Stand-in for ServiceStack.Redis, which no registry here serves: only the members that
// RedisStorageProvider calls. It talks to a real Redis server through StackExchange.Redis and keeps
// values as JSON written by ServiceStack.Text.
using ServiceStack.Text;
using StackExchange.Redis;

namespace ServiceStack.Redis
{
    public class RedisClient
    {
        private readonly IDatabase db;

        /// <summary>
        /// Connects to the Redis server on this machine, localhost:6379.
        /// </summary>
        public RedisClient()
        {
            db = ConnectionMultiplexer.Connect("localhost:6379").GetDatabase();
        }

        public bool ContainsKey(string key)
        {
            return db.KeyExists(key);
        }

        public T Get<T>(string key)
        {
            var value = db.StringGet(key);
            return value.IsNull ? default(T) : JsonSerializer.DeserializeFromString<T>(value);
        }

        public bool Set<T>(string key, T value)
        {
            return db.StringSet(key, JsonSerializer.SerializeToString(value));
        }
    }
}
