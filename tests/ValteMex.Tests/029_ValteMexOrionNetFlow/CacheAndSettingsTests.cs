/*
 * Exercises the flow collector's caches and helpers against in-memory fakes: the node cache, the
 * node-interface cache, the monitored-node cache with its license limit, config settings read in a
 * second AppDomain, duplication controllers, 15-minute interval arithmetic, application reload
 * retry and the query change notifier. The fakes count lookups, loads and updates, so each test
 * can tell whether an answer came from a cache or from a data-layer call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Netflow.Common.Licensing;
using ValteMex.Orion.NetFlow;
using Xunit;

namespace ValteMex.Tests.OrionNetFlow.Caches
{
    public class CacheAndSettingsTests
    {
        // Managed nodes are on their primary address, so no lookup of the global (SQL) settings happens.
        private static Node Managed(int id, string ip, int flowVersion = 0)
        {
            // FlowVersion defaults to 0 and is set per test to check which versions the cache
            // writes back.
            return new Node(id, false, ip, null, false, true) { FlowVersion = flowVersion };
        }

        [Fact]
        public void NodeCache_LoadsManagedNodes_FillsMissesFromDal_AndMakesUpUnknownAddressesAsUnmanaged()
        {
            var dal = new FakeNodesDAL();
            dal.Db["10.0.0.1"] = Managed(1, "10.0.0.1");
            var cache = new NodeCache(dal);
            // Node 2 is added to the fake only after the cache is built, so it is missing from the
            // initial load and must be fetched on demand.
            dal.Db["10.0.0.2"] = Managed(2, "10.0.0.2");

            Assert.Equal(1, cache.FindNode("10.0.0.1").Id);
            // The initial load answers node 1 without any single-node lookup.
            Assert.Equal(0, dal.Lookups);
            Assert.Equal(2, cache.FindNode("10.0.0.2").Id);
            // Removing node 2 from the store after it was fetched shows that the next lookup is
            // served from the cache, since Lookups stays at 1.
            dal.Db.Remove("10.0.0.2");
            Assert.Equal(2, cache.FindNode("10.0.0.2").Id);
            Assert.Equal(1, dal.Lookups);
            // An address unknown to the store still yields a node, marked unmanaged and with ID 0,
            // instead of a failure.
            var unknown = cache.FindNode("10.9.9.9");
            Assert.True(unknown.Unmanaged);
            Assert.Equal(0, unknown.Id);

            Node node;
            Assert.True(cache.FindNode(2, out node));
            dal.Db["10.0.0.3"] = Managed(3, "10.0.0.3");
            // Lookup by ID uses only cached nodes; node 3, added to the store afterwards, is not
            // found until a refresh is allowed.
            Assert.False(cache.FindNode(3, out node));
            Assert.True(cache.FindNodeAllowCacheRefresh(3, out node));
            Assert.Equal("10.0.0.3", node.IPAddress);
            // FindNodeAllowCacheRefresh reloaded all managed nodes, so Loads is 2: the
            // constructor's load and this one.
            Assert.Equal(2, dal.Loads);
        }

        [Fact]
        public void NodeCache_CountsRepeatedUnmanagedWarnings_UntilNotificationsAreReset()
        {
            var cache = new NodeCache(new FakeNodesDAL());
            var counts = new List<int>();
            // Each warning carries how many times the same unmanaged address was reported before:
            // 0, 1, 2, and 0 again after ResetNotifications clears the count.
            cache.UnmanagedNodeWarning += (s, e) => counts.Add(e.Count);

            for (int i = 0; i < 3; i++) cache.FindNode("10.9.9.9");
            cache.ResetNotifications();
            cache.FindNode("10.9.9.9");

            Assert.Equal(new[] { 0, 1, 2, 0 }, counts);
        }

        [Fact]
        public void NodeCache_WritesChangedFlowVersionsOnce()
        {
            var dal = new FakeNodesDAL();
            dal.Db["10.0.0.1"] = Managed(1, "10.0.0.1", 5);
            dal.Db["10.0.0.2"] = Managed(2, "10.0.0.2", 5);
            var cache = new NodeCache(dal);

            // Node 1 reports version 9 against its stored 5, while node 2 reports its stored 5
            // unchanged.
            cache.SetNodeFlowVersion("10.0.0.1", NetFlowType.NetFlow, 9, false);
            cache.SetNodeFlowVersion("10.0.0.2", NetFlowType.NetFlow, 5, false);
            cache.UpdateFlowVersions();
            // The second UpdateFlowVersions writes nothing, so node 1 is written just once and
            // node 2 never.
            cache.UpdateFlowVersions();

            Assert.Equal(new[] { 1 }, dal.Updated.Select(n => n.Id));
            Assert.Equal(9, dal.Updated[0].FlowVersion);
        }

        /// <summary>
        /// A zero age drops that kind of node at cleanup and 60 minutes keeps it; managed and
        /// unmanaged ages are applied separately.
        /// </summary>
        [Theory]
        [InlineData(60, 60, true, true)]
        [InlineData(0, 60, false, true)]
        [InlineData(60, 0, true, false)]
        public void NodeCache_ExpiresManagedAndUnmanagedNodesByTheirOwnAge(int managedMinutes, int unmanagedMinutes, bool managedKept, bool unmanagedKept)
        {
            var dal = new FakeNodesDAL();
            dal.Db["10.0.0.1"] = Managed(1, "10.0.0.1", 9);
            var cache = new NodeCache(dal);
            // Caches a made-up unmanaged node for an unknown address and notes the lookup count,
            // so a later lookup can show whether the entry was dropped.
            cache.FindNode("10.9.9.9");
            int lookups = dal.Lookups;

            cache.CleanupExpiredNodes(TimeSpan.FromMinutes(managedMinutes), TimeSpan.FromMinutes(unmanagedMinutes));

            Node node;
            Assert.Equal(managedKept, cache.FindNode(1, out node));
            // A node whose version was never seen again has its stored flow version reset to 0.
            Assert.Equal(managedKept ? 0 : 1, dal.Updated.Count(n => n.Id == 1 && n.FlowVersion == 0));
            cache.FindNode("10.9.9.9");
            // A dropped unmanaged node has to be looked up again, adding one to Lookups.
            Assert.Equal(unmanagedKept ? lookups : lookups + 1, dal.Lookups);
        }

        [Theory]
        [InlineData(1, 10, false, 0)]   // loaded at start
        [InlineData(2, 20, false, 1)]   // found by the DAL
        [InlineData(0, 0, false, 1)]    // index 0 is the node itself
        [InlineData(7, 0, true, 1)]     // unknown: made up as unmanaged
        public void NodeInterfaceCache_ResolvesIndexThroughCacheDalAndFallbacks(int ifIndex, int interfaceId, bool unmanaged, int dalFinds)
        {
            var dal = new FakeInterfacesDAL();
            dal.Add(new NodeInterfaceID(1, 10, 1));
            var cache = new NodeInterfaceCache(dal);
            // Index 2 is added after construction, so it can only be found through the data layer.
            dal.Add(new NodeInterfaceID(1, 20, 2));

            // Each case runs twice; the second pass shows that a found or made-up entry is cached,
            // since Finds does not grow.
            for (int i = 0; i < 2; i++)
            {
                var found = cache.FindNodeInterface(1, ifIndex, "10.0.0.1");
                Assert.Equal(interfaceId, found.InterfaceId);
                Assert.Equal(unmanaged, found.Unmanaged);
                // In every case the returned entry carries the requested index, even when it is
                // made up as unmanaged with ID 0.
                Assert.Equal(ifIndex, found.InterfaceIndex);
                Assert.Equal(dalFinds, dal.Finds);
            }
        }

        [Fact]
        public void NodeInterfaceCache_RefreshTakesDatabaseState_AndCleanupDropsManagedEntriesByTheirOwnAge()
        {
            var dal = new FakeInterfacesDAL();
            dal.Add(new NodeInterfaceID(1, 10, 1));
            dal.Add(new NodeInterfaceID(1, 20, 2));
            var cache = new NodeInterfaceCache(dal);
            // Caches a made-up unmanaged entry for index 7 before the refresh.
            cache.FindNodeInterface(1, 7, "10.0.0.1");

            dal.Add(new NodeInterfaceID(1, 11, 1));
            // The fake looks up and removes by node and index with interface ID 0, so
            // NodeInterfaceID equality is taken here to ignore the ID; this drops index 2 from the
            // store.
            dal.Db.Remove(new NodeInterfaceID(1, 0, 2));
            cache.UpdateInterfaceState();
            Assert.Equal(11, cache.FindNodeInterface(1, 1, "10.0.0.1").InterfaceId);
            Assert.True(cache.FindNodeInterface(1, 2, "10.0.0.1").Unmanaged);
            // UpdateInterfaceState takes the store's current entries without single lookups, so
            // Finds is 2: one for index 7 and one for index 2, which the refreshed state no longer
            // held.
            Assert.Equal(2, dal.Finds);

            cache.CleanupInterfaceIDExpired(TimeSpan.Zero, TimeSpan.FromHours(1));
            Assert.Equal(11, cache.FindNodeInterface(1, 1, "10.0.0.1").InterfaceId);
            cache.FindNodeInterface(1, 2, "10.0.0.1");
            // Finds is 3: index 1, dropped as managed by the zero age, was fetched again, while
            // index 2's unmanaged entry, kept for an hour, came from the cache.
            Assert.Equal(3, dal.Finds);
        }

        /// <summary>
        /// Of interfaces 101 to 104, three are monitored: a limit of 5 licenses all three without
        /// reaching it, while a limit of 3 or 2 licenses that many and counts as reached.
        /// </summary>
        [Theory]
        [InlineData(5, 3, false)]
        [InlineData(3, 3, true)]
        [InlineData(2, 2, true)]
        public void MonitoredNodeCache_LicensesInterfacesUpToTheLimit(int limit, int licensed, bool limitReached)
        {
            var dal = new FakeSourcesDAL();
            int events = 0;
            // The handler counts license-limit events, so any event means the limit was reported.
            var cache = new MonitoredNodeCache(dal, new FakeLicensing { LicenseLimit = limit }, (s, e) => events++);

            Assert.Equal(licensed, new[] { 101, 102, 103, 104 }.Count(id => !cache.IsInterfaceManualyUnmonitored(id)));
            Assert.Equal(limitReached, events > 0);
            Assert.Equal(limitReached, cache.IsLicenseLimitReached);
            // A new interface is admitted only below the limit; refused ones stay recorded as unmonitored.
            Assert.Equal(!limitReached, cache.AddToCache(200));
            Assert.Equal(limitReached, cache.IsInterfaceManualyUnmonitored(200));
            // A second add of the same interface is refused in every case, whether it was admitted
            // or recorded as unmonitored.
            Assert.False(cache.AddToCache(200));
        }

        [Fact]
        public void MonitoredNodeCache_UpdateTimeRaisesInterfaceAddedOnlyForNewInterfaces_AndAnswersCbqosLookups()
        {
            var dal = new FakeSourcesDAL();
            var cache = new MonitoredNodeCache(dal, new FakeLicensing { LicenseLimit = 10 });
            var added = new List<int>();
            cache.InterfaceAdded += (s, e) => added.Add(e.InterfaceIndex);
            // The fake UpdateTime returns these as changed interfaces: 101 is already known, and
            // 105 with index 5 is new.
            dal.Changed.Add(new NodeInterfaceID(1, 101, 1));
            dal.Changed.Add(new NodeInterfaceID(1, 105, 5));

            cache.UpdateTime(new[] { new NodeInterfaceID(1, 101, 1) });

            // Only index 5 raises InterfaceAdded; the known interface 101 does not.
            Assert.Equal(new[] { 5 }, added);
            Assert.True(cache.IsNodeMonitored(1));
            Assert.False(cache.IsNodeMonitored(2));
            int interfaceId, engineId;
            // Node 1 index 3 maps to interface 103 through the fake's index table; an unknown
            // index gives false and -1.
            Assert.True(cache.TryGetCbqosInterfaceId(1, 3, out interfaceId));
            Assert.Equal(103, interfaceId);
            Assert.True(cache.IsInterfaceIndexCbqosMonitored(1, 3));
            Assert.False(cache.TryGetCbqosInterfaceId(1, 9, out interfaceId));
            Assert.Equal(-1, interfaceId);
            // Node 2 has no engine entry in the fake, so no engine ID is returned.
            Assert.False(cache.TryGetNodeEngineID(2, out engineId));
        }

        /// <summary>
        /// Values come from the probe's config file: key 42 reads as 42, while unreadable text, a
        /// missing key, a missing section and a section of another handler type all give the
        /// default 7.
        /// </summary>
        [Theory]
        [InlineData("netflowTest", "42", 42)]
        [InlineData("netflowTest", "abc", 7)]
        [InlineData("netflowTest", "missing", 7)]
        [InlineData("nosection", "42", 7)]
        [InlineData("wrongtype", "int", 7)]
        public void Settings_GetInt_FallsBackToDefaultOnMissingOrBadValues(string section, string key, int expected)
        {
            Assert.Equal(expected, ConfigProbe.Instance.GetInt(section, key, 7));
        }

        [Theory]
        [InlineData("True", false, true)]
        [InlineData("false", true, false)]
        [InlineData("1", false, true)]
        [InlineData("0", true, false)]
        [InlineData("yes", true, false)]   // unreadable text reads as false, not as the default
        [InlineData(null, true, true)]
        public void Settings_GetBool_ReadsWordsAndDigits(string value, bool defaultValue, bool expected)
        {
            // Test keys are named b_ plus their value, and null selects an absent key so the
            // default is returned.
            string key = value == null ? "missing" : "b_" + value;
            Assert.Equal(expected, ConfigProbe.Instance.GetBool("netflowTest", key, defaultValue));
        }

        /// <summary>
        /// A zero period lets a repeat through at once; a 60-minute period blocks it.
        /// </summary>
        [Theory]
        [InlineData(0, true)]
        [InlineData(60, false)]
        public void DuplicationControllers_AllowOncePerPeriod_PerWorkId_AndAgainAfterReset(int periodMinutes, bool repeatAllowed)
        {
            var events = new EventDuplicationController(TimeSpan.FromMinutes(periodMinutes));
            Assert.True(events.CanRaise());
            Assert.Equal(repeatAllowed, events.CanRaise());
            events.Reset();
            Assert.True(events.CanRaise());

            var work = new WorkDuplicationController(TimeSpan.FromMinutes(periodMinutes));
            Assert.True(work.CanWork(1));
            Assert.Equal(repeatAllowed, work.CanWork(1));
            // Work IDs are tracked separately, so ID 2 is allowed after ID 1 was used.
            Assert.True(work.CanWork(2));
            work.Reset(1);
            // Reset clears only the ID given: resetting the unused 3 changes nothing, and ID 2
            // stays blocked under the long period.
            work.Reset(3);
            Assert.True(work.CanWork(1));
            Assert.Equal(repeatAllowed, work.CanWork(2));
        }

        /// <summary>
        /// Slots are 15 minutes each, counted from the first case's base time: 31 minutes in gives
        /// 31 / 15 = 2, a slot starting at minute 30 with 1 minute into it; a full day is 1440 / 15
        /// = 96, right on a boundary; seconds are dropped, so 12:44:59 is 14 minutes into the slot
        /// from 12:30.
        /// </summary>
        [Theory]
        [InlineData("1970-01-01 00:31", 2, "1970-01-01 00:30", 1)]
        [InlineData("1970-01-02 00:00", 96, "1970-01-02 00:00", 0)]
        [InlineData("2026-01-01 12:44:59", 1963634, "2026-01-01 12:30", 14)]
        public void Interval_MapsTimesToFifteenMinuteSlots(string time, int interval, string start, int minutesInto)
        {
            var t = DateTime.Parse(time, System.Globalization.CultureInfo.InvariantCulture);
            Assert.Equal(interval, Interval.FromDateTime(t));
            Assert.Equal(DateTime.Parse(start, System.Globalization.CultureInfo.InvariantCulture), Interval.FromInterval(interval));
            Assert.Equal(minutesInto, Interval.MinutesIntoInterval(t));
            // FromTimeSpan counts whole slots in a span, so 44 minutes hold 2.
            Assert.Equal(2, Interval.FromTimeSpan(TimeSpan.FromMinutes(44)));
        }

        [Fact]
        public void ApplicationManager_RefreshRetriesALoadThatFailed()
        {
            // The first load throws as the fake is set to; the second Refresh has to try again
            // rather than treat the data as current, so Loads reaches 2.
            var dal = new FakeApplicationsDAL { LastDataUpdated = new DateTime(2026, 1, 1), FailingLoads = 1 };
            var manager = new ApplicationManager(dal, new FakeGroupCollection());
            Assert.Throws<InvalidOperationException>(() => manager.Refresh());
            manager.Refresh();
            Assert.Equal(2, dal.Loads);
        }

        [Fact]
        public void QueryChangeNotifier_PollsAgainAfterStopAndStart()
        {
            var provider = new CountingQueryProvider();
            // The provider signals Polled on each query, so each WaitOne proves one poll within
            // five seconds.
            var notifier = new ValteMex.Orion.NetFlow.Cbqos.QueryChangeNotifier(provider) { SqlQuery = "SELECT 1" };
            notifier.Start();
            Assert.True(provider.Polled.WaitOne(5000));
            notifier.Stop();
            // Start after Stop has to resume polling.
            notifier.Start();
            Assert.True(provider.Polled.WaitOne(5000));
            notifier.QueryNow();
            // The result is kept and asserted only after Stop, so the notifier is stopped whether
            // or not the requested poll came.
            bool polledOnRequest = provider.Polled.WaitOne(5000);
            notifier.Stop();
            Assert.True(polledOnRequest);
        }
    }

    /// <summary>
    /// Signals an AutoResetEvent on each query and answers with an empty reader; the event resets
    /// after each successful wait, so every wait needs a fresh poll.
    /// </summary>
    internal class CountingQueryProvider : ValteMex.Orion.NetFlow.Cbqos.IQueryChangeDataProvider
    {
        public readonly System.Threading.AutoResetEvent Polled = new System.Threading.AutoResetEvent(false);
        public System.Data.IDataReader GetDataReader(string sqlQuery) { Polled.Set(); return new System.Data.DataTable().CreateDataReader(); }
    }

    /// <summary>The first <see cref="FailingLoads"/> reads of the application ports throw, as a lost database connection does.</summary>
    internal class FakeApplicationsDAL : IApplicationsDAL
    {
        /// <summary>
        /// Loads counts every attempt, failed ones included.
        /// </summary>
        public int FailingLoads, Loads;
        public DateTime LastDataUpdated { get; set; }
        public ApplicationsInfoBag GetApplicationPortsCollection(bool enabledOnly)
        {
            // With FailingLoads 1, the first call sees 0 < 1 and throws, and the second sees 1 <
            // 1, which is false, and returns empty collections.
            if (Loads++ < FailingLoads) throw new InvalidOperationException("database unreachable");
            return new ApplicationsInfoBag(new ApplicationPortsCollection(), new ApplicationIDmappingCollection());
        }
        public ApplicationGroupsCollection GetApplicationGroupsCollection(bool enabledOnly) { return new ApplicationGroupsCollection(); }
        /// <summary>
        /// These members throw NotSupportedException, so any call to them fails the test.
        /// </summary>
        public bool GetApplication(int appID, out Application app) { throw new NotSupportedException(); }
        public bool GetApplication(int mapTo, bool TCP, bool UDP, out Application app) { throw new NotSupportedException(); }
        public void DeleteApplication(int appID) { throw new NotSupportedException(); }
        public int EnabledCount() { throw new NotSupportedException(); }
        public int EnabledPortsCount() { throw new NotSupportedException(); }
        public void SinglePortAppInfo(out int appCount, out int portsMonitored) { throw new NotSupportedException(); }
        public void MultiPortAppInfo(out int appCount, out int portsMonitored) { throw new NotSupportedException(); }
        public void SinglePortAppInfo(out int appCount, out int portsMonitored, bool onlyEnabled) { throw new NotSupportedException(); }
        public void MultiPortAppInfo(out int appCount, out int portsMonitored, bool onlyEnabled) { throw new NotSupportedException(); }
        public void Enable(int appID, bool enableState) { throw new NotSupportedException(); }
        public void EnableAll(bool enableState) { throw new NotSupportedException(); }
        public void RestoreToDefault() { throw new NotSupportedException(); }
        public bool VerifyApplication(int appID, out ApplicationCollisionsCollection collisions) { throw new NotSupportedException(); }
        public bool VerifyApplication(int appID, out ApplicationCollisionsCollection collisions, System.Data.SqlClient.SqlConnection connection, System.Data.SqlClient.SqlTransaction transaction) { throw new NotSupportedException(); }
        public void UpdateApplication(Application app) { throw new NotSupportedException(); }
        public void ResolveCollision(ApplicationCollisionException ex) { throw new NotSupportedException(); }
        public int GetRawData(ApplicationDALCriteria crits, int itemCount, int startIndex, out System.Data.DataTable result) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// A group collection with no groups: Load and Refresh do nothing and every lookup fails.
    /// </summary>
    internal class FakeGroupCollection : IIPAddressGroupCollection
    {
        public void Load() { }
        public void Refresh() { }
        public bool TryGetGroupByID(int groupID, out IPAddressGroup group) { group = null; return false; }
    }

    /// <summary>
    /// An in-memory node store: Db is keyed by address, Updated records each node passed to
    /// UpdateNodeFlowVersions, and the counters tell single lookups apart from full loads.
    /// </summary>
    internal class FakeNodesDAL : INodesDAL
    {
        public readonly Dictionary<string, Node> Db = new Dictionary<string, Node>();
        public readonly List<Node> Updated = new List<Node>();
        public int Loads, Lookups;
        public Node InsertNode(string ipAddress, bool unmanaged) { throw new NotSupportedException(); }
        public bool TryFindNode(string ipAddress, out Node node) { Lookups++; return Db.TryGetValue(ipAddress, out node); }
        /// <summary>
        /// The full load returns only nodes not marked unmanaged, as a new dictionary.
        /// </summary>
        public IDictionary<string, Node> GetAllNTAManagedNodes() { Loads++; return Db.Where(kv => !kv.Value.Unmanaged).ToDictionary(kv => kv.Key, kv => kv.Value); }
        public void UpdateNodeFlowVersions(IEnumerable<Node> nodes) { Updated.AddRange(nodes); }
    }

    /// <summary>
    /// An in-memory interface store keyed by NodeInterfaceID; Finds counts single lookups only, not
    /// full loads.
    /// </summary>
    internal class FakeInterfacesDAL : IInterfacesDAL
    {
        public readonly Dictionary<NodeInterfaceID, NodeInterfaceID> Db = new Dictionary<NodeInterfaceID, NodeInterfaceID>();
        public int Finds;
        public void Add(NodeInterfaceID id) { Db[id] = id; }
        public NodeInterfaceID InsertNodeInterface(int nodeID, int interfaceIndex, string interfaceName) { throw new NotSupportedException(); }
        /// <summary>
        /// Looks up with interface ID 0, relying on the key matching by node and index.
        /// </summary>
        public bool TryFindNodeInterface(int nodeId, int interfaceIndex, out NodeInterfaceID id) { Finds++; return Db.TryGetValue(new NodeInterfaceID(nodeId, 0, interfaceIndex), out id); }
        /// <summary>
        /// Returns a copy so later changes to Db do not reach what the cache was given.
        /// </summary>
        public IDictionary<NodeInterfaceID, NodeInterfaceID> GetAllInterfaces() { return new Dictionary<NodeInterfaceID, NodeInterfaceID>(Db); }
    }

    /// <summary>Node 1 with interfaces 101-103 monitored and 104 not; CBQoS on interface index 3 (ID 103).</summary>
    internal class FakeSourcesDAL : INetFlowSourcesDAL
    {
        /// <summary>
        /// Returned as it is by UpdateTime, whatever IDs are passed in.
        /// </summary>
        public readonly List<NodeInterfaceID> Changed = new List<NodeInterfaceID>();
        public void GetAllMonitoredInterfaces(out IDictionary<int, bool> nodes, out IDictionary<int, bool> interfaces, out IDictionary<int, bool> cbqosNodes,
            out IDictionary<int, bool> cbqosInterfaces, out IDictionary<int, int> engines, out IDictionary<Tuple<int, int>, int> indexes)
        {
            // Node 2 is present but false, which the tests read as not monitored.
            nodes = new Dictionary<int, bool> { { 1, true }, { 2, false } };
            interfaces = new Dictionary<int, bool> { { 101, true }, { 102, true }, { 103, true }, { 104, false } };
            cbqosNodes = new Dictionary<int, bool> { { 1, true } };
            cbqosInterfaces = new Dictionary<int, bool> { { 103, true } };
            engines = new Dictionary<int, int> { { 1, 1 } };
            indexes = new Dictionary<Tuple<int, int>, int> { { Tuple.Create(1, 3), 103 } };
        }
        public List<NodeInterfaceID> UpdateTime(IList<NodeInterfaceID> interfaceIds) { return Changed; }
    }

    /// <summary>
    /// Only LicenseLimit varies; the other members report a valid, unexpired license.
    /// </summary>
    internal class FakeLicensing : ILicensing
    {
        public int LicenseLimit { get; set; }
        public ulong GetFeature(string featureName) { return 0; }
        public bool IsEvaluationOrTempKey { get { return false; } }
        public bool HasValidLicense { get { return true; } }
        public DateTime Expiration { get { return DateTime.MaxValue; } }
        public bool Expired { get { return false; } }
        public int TimeRemaining { get { return 0; } }
        public InstallTypes InstallType { get { return default(InstallTypes); } }
    }

    /// <summary>Reads Settings in a second AppDomain whose configuration file holds the test sections.</summary>
    public class ConfigProbe : MarshalByRefObject
    {
        /// <summary>
        /// Lazy builds the probe domain once, on first use, and every test shares it.
        /// </summary>
        private static readonly Lazy<ConfigProbe> _instance = new Lazy<ConfigProbe>(Create);
        internal static ConfigProbe Instance { get { return _instance.Value; } }

        private static ConfigProbe Create()
        {
            const string handler = "System.Configuration.{0}, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
            string file = Path.Combine(Path.GetTempPath(), "ValteMex.Tests.Settings.config");
            // Writes a config file with a netflowTest dictionary section of test keys and a
            // wrongtype section read by a different handler.
            File.WriteAllText(file, "<configuration><configSections>"
                + "<section name='netflowTest' type='" + string.Format(handler, "DictionarySectionHandler") + "'/>"
                + "<section name='wrongtype' type='" + string.Format(handler, "NameValueSectionHandler") + "'/>"
                + "</configSections><netflowTest><add key='42' value='42'/><add key='abc' value='abc'/>"
                + "<add key='b_True' value='True'/><add key='b_false' value='false'/><add key='b_1' value='1'/>"
                + "<add key='b_0' value='0'/><add key='b_yes' value='yes'/></netflowTest>"
                + "<wrongtype><add key='int' value='5'/></wrongtype></configuration>");
            // The probe domain loads assemblies from the test's base directory but takes its
            // configuration from the written file, since a domain's config file is fixed when the
            // domain is created.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file };
            var domain = Played.CreateDomain("SettingsProbe", setup);
            // Creates the probe inside the new domain and returns a proxy; deriving from
            // MarshalByRefObject makes the calls run there.
            return (ConfigProbe)domain.CreateInstanceAndUnwrap(typeof(ConfigProbe).Assembly.FullName, typeof(ConfigProbe).FullName);
        }

        /// <summary>
        /// Settings is called inside the probe domain, so it reads the written file.
        /// </summary>
        public int GetInt(string section, string key, int defaultValue) { return Settings.GetInt(section, key, defaultValue); }
        public bool GetBool(string section, string key, bool defaultValue) { return Settings.GetBool(section, key, defaultValue); }
    }
}
