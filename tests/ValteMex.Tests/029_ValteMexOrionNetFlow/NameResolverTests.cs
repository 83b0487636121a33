using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ValteMex.Orion.NetFlow;
using Xunit;

namespace ValteMex.Tests.OrionNetFlow
{
    public class NameResolverTests
    {
        [Fact]
        public void FetchThatFindsNothingLeavesTheLookupPermitsAsTheyWere()
        {
            var domain = Played.CreateDomain("NameResolverProbe", new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                var probe = (NameResolverProbe)domain.CreateInstanceAndUnwrap(typeof(NameResolverProbe).Assembly.FullName, typeof(NameResolverProbe).FullName);
                Assert.Null(probe.CompleteLookupAfterAnEmptyFetch());
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }

    /// <summary>
    /// Runs a NameResolver in a second AppDomain, whose global settings are seeded so that no database is asked; the
    /// address table and the name service are played here. One lookup is allowed at a time.
    /// </summary>
    public class NameResolverProbe : MarshalByRefObject
    {
        /// <summary>Null, or what went wrong (an exception's type does not always cross back to the test's domain).</summary>
        public string CompleteLookupAfterAnEmptyFetch()
        {
            ValteMex.Tests.NetflowWeb.Settings.Seed("NameResolver_NameResolverDelay", "0", "NameResolver_RowsToFetchForNameResolutionCount", "10");
            typeof(Settings).GetField("_lastUpdate", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.Now);
            var played = new PlayedResolverHosts();
            var resolver = new NameResolver(new NameResolverContext
            {
                NetFlowAddressToResolveDAL = played,
                FlowCorrelationDAL = new FakeLookups(),
                MaxConcurrentRequests = 1,
                NameResolutionService = played,
                IDNSObjectHelper = played,
                Enabled = true
            });
            var stop = new ManualResetEvent(false);
            var thread = new Thread(resolver.Run);
            thread.Start(stop);
            try
            {
                if (!played.ThirdFetch.WaitOne(TimeSpan.FromSeconds(10)))
                    return "no third fetch";
                // The one lookup in flight completes and returns its permit.
                played.Callback(played.Lookup);
                return null;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
            finally
            {
                stop.Set();
                played.Done.Set();
                thread.Join();
            }
        }
    }

    /// <summary>
    /// The first fetch gives one address, the second reports success with none, the third waits for the end of the test.
    /// Lookups stay in flight until the test completes them; none finds a name.
    /// </summary>
    internal class PlayedResolverHosts : INetFlowAddressToResolveDAL, INameResolutionService, IDNSObjectHelper
    {
        public readonly ManualResetEvent ThirdFetch = new ManualResetEvent(false);
        public readonly ManualResetEvent Done = new ManualResetEvent(false);
        public AsyncCallback Callback;
        public IAsyncResult Lookup;
        private int _fetches;

        private class PendingLookup : IAsyncResult
        {
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return null; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get { return true; } }
        }

        public void AddAddresses(IList<IPAddressToResolve> ipAddresses) { }
        public void AddUpdateAddresses(IList<IPAddressToResolve> ipAddresses) { }
        public bool TryGetNextAddressToResolve(out double ipAddress, out DNSFunction function) { throw new NotSupportedException(); }

        public bool TryGetNextXAddressesToResolve(Dictionary<double, DNSFunction> addressesToResolve, int rowsToFetchForNameResolutionCount)
        {
            addressesToResolve.Clear();
            switch (++_fetches)
            {
                case 1:
                    addressesToResolve.Add(167772161, DNSFunction.Check); // 10.0.0.1
                    return true;
                case 2:
                    return true;
                default:
                    ThirdFetch.Set();
                    Done.WaitOne();
                    return false;
            }
        }

        public IAsyncResult BeginResolveIpAddress(string ipAddress, AsyncCallback asyncCallback, object stateObject, bool useNetbios)
        {
            Callback = asyncCallback;
            Lookup = new PendingLookup { AsyncState = stateObject };
            return Lookup;
        }

        public string EndResolveIpAddress(IAsyncResult asyncResult) { return string.Empty; }
        public string ParseDomain(string hostName) { return hostName; }
    }
}
