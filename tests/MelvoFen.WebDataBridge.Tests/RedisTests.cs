/*
 * Integration test of the Redis storage provider. It needs a Redis server at localhost:6379, the
 * address the Redis client connects to. It checks that the first read stores a value, later reads
 * reuse it, and a forced read replaces it.
 */
using System;
using MelvoFen.WebDataBridge.StorageProviders;
using Xunit;

namespace MelvoFen.WebDataBridge.Tests
{
    public class RedisTests
    {
        /// <summary>
        /// A public settable property lets the JSON serializer write and read Reading back.
        /// </summary>
        public class Reading
        {
            public int Count { get; set; }
        }

        [Fact]
        public void RedisEndPointIsStoredOnFirstReadAndReplacedByAFreshRead()
        {
            // Redis keeps data between runs, so a random group stops keys from earlier runs being
            // read.
            var group = "redis" + Guid.NewGuid().ToString("N");
            int calls = 0;
            var bridge = BridgeTests.NewBridge()
                .AddEndPoint<Reading, RedisStorageProvider>(group, "e", "", () => new Reading { Count = ++calls });

            Assert.Equal(1, bridge.GetEndPointData<Reading>(group, "e").Count);
            // A separate provider reads key group + "/e" directly, which shows the value is stored
            // under that key and survives serialization.
            Assert.Equal(1, new RedisStorageProvider().Read<Reading>(group + "/e").Count);
            Assert.Equal(1, bridge.GetEndPointData<Reading>(group, "e").Count);
            Assert.Equal(1, calls);
            // A forced read fetches Count 2, and the next plain read returns the replaced value.
            Assert.Equal(2, bridge.GetEndPointData<Reading>(group, "e", true).Count);
            Assert.Equal(2, bridge.GetEndPointData<Reading>(group, "e").Count);
        }
    }
}
