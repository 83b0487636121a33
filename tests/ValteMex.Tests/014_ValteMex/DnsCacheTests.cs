/*
 * Tests DnsCache over a resolver that counts its calls and over a small CacheBlock. The
 * GlobalSettings collection keeps these tests from running at the same time as the others that
 * seed the shared settings.
 */
using ValteMex.Netflow.Web.DNS;
using Xunit;

namespace ValteMex.Tests.NetflowWeb
{
    [Collection("GlobalSettings")]
    public class DnsCacheTests
    {
        /// <summary>
        /// Each call returns a new host name, host1 then host2, so the name shows whether the cache
        /// answered.
        /// </summary>
        private class CountingResolver : IDnsResolver
        {
            public int Calls;

            public bool Resolve(string ipAddress, out IDnsResult result)
            {
                Calls++;
                // The name shows which call produced the result.
                result = new DnsResult(ipAddress, "host" + Calls);
                return true;
            }
        }

        private class TestDnsCache : DnsCache
        {
            public TestDnsCache(IDnsResolver resolver)
                : base(resolver, new CacheBlock<string, IDnsResult>("test", new CacheBlockSetting { MaxSize = 10, BlockInitialSize = 10, MaxBlocks = 2, RotationInterval = 4 }))
            {
            }
        }

        [Theory]
        [InlineData("1", 1, "host1", true)]
        [InlineData("0", 2, "host2", false)]
        public void Resolve_CachesOnlyWhenEnabled(string enabled, int calls, string host, bool cached)
        {
            // With "1", the second Resolve is answered from the cache: one resolver call, host1,
            // and the entry exists. With "0", both calls reach the resolver (host2) and nothing is
            // stored.
            Settings.Seed("DnsOnDemandServerCacheEnabled", enabled);
            var resolver = new CountingResolver();
            var cache = new TestDnsCache(resolver);
            IDnsResult result;

            cache.Resolve("10.0.0.1", out result);
            cache.Resolve("10.0.0.1", out result);

            Assert.Equal(calls, resolver.Calls);
            Assert.Equal(host, result.Host);
            Assert.Equal(cached, cache.Exist("10.0.0.1"));
            cache.Remove("10.0.0.1");
            Assert.False(cache.Exist("10.0.0.1"));
        }

        /// <summary>
        /// Only the dotted address needs resolving. A host name, an empty string and null do not.
        /// </summary>
        [Theory]
        [InlineData("10.0.0.1", true)]
        [InlineData("host.example.org", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void NeedResolve_OnlyForAddresses(string hostname, bool expected)
        {
            Assert.Equal(expected, DnsCache.NeedResolve(hostname));
        }
    }
}
