/*
 * Unit tests for the WebDataBridge registry. Each test starts from a new bridge made by NewBridge.
 * The tests check case-insensitive grouping, that a duplicate group/key keeps its first
 * registration, stored and forced reads, how a null result behaves under each storage provider,
 * concurrent first reads, and the running of [WebDataBridgeRegistration] methods. Parallel test
 * runs are turned off for the assembly because every test resets and uses the static Instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MelvoFen.WebDataBridge.StorageProviders;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelvoFen.WebDataBridge.Tests
{
    public class BridgeTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so this counter starts at 0 in every
        /// test.
        /// </summary>
        int calls;

        /// <summary>
        /// Each call returns a different value ("v1", then "v2"), so an assert can tell which fetch
        /// produced a stored value.
        /// </summary>
        List<string> Fetch()
        {
            calls++;
            return new List<string> { "v" + calls };
        }

        internal static WebDataBridge NewBridge()
        {
            // Relies on the Instance getter to make a new bridge after null is assigned, so no
            // endpoints carry over from other tests.
            WebDataBridge.Instance = null;
            return WebDataBridge.Instance;
        }

        [Fact]
        public void AddEndPointRegistersInCaseInsensitiveGroupsAndKeepsTheFirst()
        {
            // "Sales", "SALES" and "sales" should land in one group. The last call repeats
            // Sales/Totals in other casing, and the asserts expect it to be ignored in favour of
            // the "first" registration.
            var bridge = NewBridge()
                .AddEndPoint("Sales", "Totals", "first", Fetch)
                .AddEndPoint<List<string>, ASPNetCache>("SALES", "Cached", "typed", Fetch)
                .AddEndPoint<Default>("Stock", "Levels", "untyped", () => "level")
                .AddEndPoint("sales", "TOTALS", "second", () => new List<string> { "second" });

            Assert.Equal(2, bridge.Count);
            Assert.Equal(2, bridge["sales"].Count);
            // An AddEndPoint call with no provider type is expected to get the Default provider.
            Assert.IsType<Default>(bridge["SALES"]["totals"].StorageProvider);
            Assert.IsType<ASPNetCache>(bridge["sales"]["cached"].StorageProvider);
            // "v1" shows that Totals kept Fetch rather than the "second" lambda, and that this
            // read was the first Fetch call.
            Assert.Equal(new[] { "v1" }, bridge.GetEndPointData<List<string>>("sales", "totals"));
            Assert.Equal("level", bridge.GetEndPointData("stock", "levels"));
        }

        [Fact]
        public void CachedReadsFetchOnlyOnTheFirstRead()
        {
            var bridge = NewBridge().AddEndPoint("g", "e", "", Fetch);

            var first = bridge.GetEndPointData<List<string>>("G", "E");
            // The stored object comes back as the same instance, read without a type argument, and
            // Fetch has not run again, so calls stays 1.
            Assert.Same(first, bridge.GetEndPointData("g", "e"));
            Assert.Equal(1, calls);
            // An unknown key or group gives null rather than an exception.
            Assert.Null(bridge.GetEndPointData("g", "unknown"));
            Assert.Null(bridge.GetEndPointData("unknown", "e"));
        }

        [Fact]
        public void FreshReadsFetchAgainAndReplaceTheStoredValue()
        {
            var bridge = NewBridge().AddEndPoint("g", "e", "", Fetch);
            bridge.GetEndPointData("g", "e");

            // The true flag forces a new fetch ("v2"), and the result replaces the stored value,
            // as the same-instance check on the next plain read shows.
            var fresh = bridge.GetEndPointData<List<string>>("g", "e", true);
            Assert.Equal(new[] { "v2" }, fresh);
            Assert.Same(fresh, bridge.GetEndPointData("g", "e"));
            Assert.Equal(2, calls);
        }

        [Fact]
        public void DefaultKeepsAStoredNullButASPNetCacheFetchesAgain()
        {
            // A random group name keeps these cache keys apart from entries already in the ASP.NET
            // cache.
            var group = Guid.NewGuid().ToString("N");
            var bridge = NewBridge()
                .AddEndPoint<object>(group, "default", "", () => { calls++; return null; })
                .AddEndPoint<ASPNetCache>(group, "cached", "", () => { calls += 10; return (object)null; })
                .AddEndPoint<List<string>, ASPNetCache>(group, "value", "", Fetch);

            for (int i = 0; i < 2; i++)
            {
                bridge.GetEndPointData(group, "default");
                bridge.GetEndPointData(group, "cached");
            }
            // Trace: the Default endpoint adds 1 and keeps its stored null, so it fetches once;
            // the ASPNetCache endpoint adds 10 on each of its two reads, because a null is not
            // kept. 1 + 20 = 21.
            Assert.Equal(21, calls);
            Assert.Same(bridge.GetEndPointData(group, "value"), bridge.GetEndPointData(group, "value"));
            // A non-null value in ASPNetCache is kept: two reads, one Fetch, so the total goes
            // from 21 to 22.
            Assert.Equal(22, calls);
        }

        [Fact]
        public void ConcurrentFirstReadsStoreEveryEndPoint()
        {
            // Over 100 rounds, each of 100 endpoints should fetch exactly once during the parallel
            // first reads. If a store were lost, the sequential pass would fetch again and push
            // calls past 10000.
            for (int round = 0; round < 100; round++)
            {
                var bridge = NewBridge();
                for (int i = 0; i < 100; i++)
                    bridge.AddEndPoint<object>("g", "e" + i, "", () => Interlocked.Increment(ref calls));

                Parallel.For(0, 100, i => bridge.GetEndPointData("g", "e" + i));
                for (int i = 0; i < 100; i++)
                    bridge.GetEndPointData("g", "e" + i);
            }
            Assert.Equal(10000, calls);
        }

        /// <summary>
        /// Both an instance method and a static method carry the attribute, and Initialize is
        /// expected to run both.
        /// </summary>
        public class Registration
        {
            [WebDataBridgeRegistration]
            public void Register()
            {
                WebDataBridge.Instance.AddEndPoint("Init", "Hello", "", () => "world");
            }
        }

        public static class StaticRegistration
        {
            [WebDataBridgeRegistration]
            public static void Register()
            {
                WebDataBridge.Instance.AddEndPoint("Init", "Static", "", () => "static");
            }
        }

        [Fact]
        public void InitializeRunsRegistrationMethods()
        {
            // Resets first, so only Initialize fills the "Init" group.
            NewBridge();
            WebDataBridge.Initialize();

            Assert.Equal("world", WebDataBridge.Instance.GetEndPointData("init", "hello"));
            Assert.Equal("static", WebDataBridge.Instance.GetEndPointData("init", "static"));
        }
    }
}
