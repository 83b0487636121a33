/*
 * Tests a shared cache of discovery results keyed by job id: adding and replacing, looking up,
 * removing, argument checks, and clearing items by age. Instance is shared across tests, so each
 * test calls Reset first to keep leftover items from affecting its assertions.
 */
using System;
using ValteMex.Orion.Core.Discovery;
using Xunit;

namespace ValteMex.Tests.OrionCoreDiscovery
{
    public class DiscoveryResultCacheTests
    {
        [Fact]
        public void AddGetReplaceRemove_ByJobId()
        {
            var cache = DiscoveryResultCache.Instance;
            cache.Reset();
            var jobId = Guid.NewGuid();
            var first = new DiscoveryResultItem(jobId, 5);
            DiscoveryResultItem found;

            Assert.False(cache.TryGetResultItem(jobId, out found));
            // AddOrReplaceResult returns false for a new job id and true when it replaced an
            // existing item. The lookup then sees node id 6 from the replacement.
            Assert.False(cache.AddOrReplaceResult(first));
            Assert.True(cache.AddOrReplaceResult(new DiscoveryResultItem(jobId, 6)));
            Assert.True(cache.TryGetResultItem(jobId, out found));
            Assert.Equal(6, found.nodeId);
            // RemoveResult reports true only the first time; a second removal of the same id
            // returns false.
            Assert.True(cache.RemoveResult(jobId));
            Assert.False(cache.RemoveResult(jobId));
            // An empty Guid is rejected with ArgumentException, and a null item with
            // ArgumentNullException.
            Assert.Throws<ArgumentException>(() => cache.TryGetResultItem(Guid.Empty, out found));
            Assert.Throws<ArgumentNullException>(() => cache.AddOrReplaceResult(null));
        }

        [Fact]
        public void CrearOldResults_RemovesOnlyItemsOlderThanTheAge()
        {
            var cache = DiscoveryResultCache.Instance;
            cache.Reset();
            var old = new DiscoveryResultItem(Guid.NewGuid(), null);
            // With a 5 minute age, only this item (created 10 minutes ago) is older than the
            // cutoff, so the fresh one survives.
            old.timeOfCreation = DateTime.Now.AddMinutes(-10);
            var fresh = new DiscoveryResultItem(Guid.NewGuid(), null);
            cache.AddOrReplaceResult(old);
            cache.AddOrReplaceResult(fresh);

            cache.CrearOldResults(TimeSpan.FromMinutes(5));

            DiscoveryResultItem found;
            Assert.False(cache.TryGetResultItem(old.JobId, out found));
            Assert.True(cache.TryGetResultItem(fresh.JobId, out found));
        }
    }
}
