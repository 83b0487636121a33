/*
 * Groups data access objects, a name resolution service, a request limit, cache expiry and delete
 * spans, and an enabled flag into public fields with no behaviour of their own.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal class NameResolverContext
    {
        public INetFlowAddressToResolveDAL NetFlowAddressToResolveDAL;
        public IFlowCorrelationDAL FlowCorrelationDAL;
        public int MaxConcurrentRequests;
        public INameResolutionService NameResolutionService;
        public IDNSObjectHelper IDNSObjectHelper;
        public TimeSpan CacheExpirationDaysNotResolved;
        public TimeSpan CacheExpirationDays;
        public TimeSpan CacheDeleteDays;
        public bool Enabled;
    }
}
