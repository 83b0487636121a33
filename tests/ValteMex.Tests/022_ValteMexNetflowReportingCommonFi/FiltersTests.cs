/*
 * Checks filter ID parsing in the common reporting filters. Each prefix maps to its filter type,
 * IDs round-trip and are rebuilt after Include or Exclude, and endpoint, conversation, application
 * and time period values parse into typed forms. Bad strings throw. A parser subclass adds the TD
 * prefix, and a name provider derives every display name from the ID, so no database is needed.
 * The reporting SQL tests share both.
 */
using System;
using System.Linq;
using System.Net;
using ValteMex.Netflow.Common.LocalizedExceptions;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using Xunit;

namespace ValteMex.Tests.ReportingFilters
{
    public class FiltersTests
    {
        /// <summary>Names from the ID itself; interface 42 is on node 7.</summary>
        internal class Names : IFiltersNameProvider
        {
            public string GetApplicationName(string appID) { return "app " + appID; }
            public string GetCountryName(string countryCode) { return countryCode; }
            public string GetHostname(string ipSort) { return "host " + ipSort; }
            public string GetIPAddressGroupName(int groupID) { return "group " + groupID; }
            public string GetProtocolName(int protocol) { return "protocol " + protocol; }
            public string GetTypeOfServiceName(int tosID) { return "tos " + tosID; }
            public string GetAutonomousSystemName(int asID) { return "as " + asID; }
            public string LookupNodeName(long NodeID) { return "node " + NodeID; }
            public string LookupInterfaceName(long interfaceID) { return "interface " + interfaceID; }
            /// <summary>
            /// Any interface other than 42 maps to node 0.
            /// </summary>
            public long LookupNodeIDFromInterfaceID(long interfaceID) { return interfaceID == 42 ? 7 : 0; }
            /// <summary>
            /// Every hostname lookup fails and returns IPAddress.None.
            /// </summary>
            public bool TryGetIPAddress(string hostname, out IPAddress ipAddr) { ipAddr = IPAddress.None; return false; }
        }

        /// <summary>The base parser with the time period prefix, as the reporting assembly adds it.</summary>
        internal class Parser : FiltersParserBase
        {
            protected override INetflowFilter GetFilterInstance(string prefix, string filterString)
            {
                // Only TD is handled here; other prefixes return null. An unknown prefix such as Q
                // then ends in ArgumentException, as CreateFilter_BadString_Throws checks.
                return prefix == "TD" ? new TimePeriodDbFilter(filterString) : null;
            }
        }

        /// <summary>
        /// The name provider holds no state, so one instance serves every test here and in the
        /// reporting SQL tests.
        /// </summary>
        internal static readonly Names NameProvider = new Names();

        [Theory]
        [InlineData("A:~80.T,443", typeof(ApplicationFilter))]
        [InlineData("D:example.com", typeof(DomainFilter))]
        [InlineData("P:6,17", typeof(ProtocolFilter))]
        [InlineData("E:10.0.0.1,10.0.1.0-10.0.1.255", typeof(EndpointFilter))]
        [InlineData("G:3,7", typeof(IPAddressGroupFilter))]
        [InlineData("L1:US,DE", typeof(CountryFilter))]
        [InlineData("N:12", typeof(NodeFilter))]
        [InlineData("TS:~0,184", typeof(TypeOfServiceFilter))]
        [InlineData("I:42", typeof(InterfaceFilter))]
        [InlineData("FD:Egress", typeof(FlowDirectionFilter))]
        [InlineData("CM:17", typeof(CBQoSClassMapFilter))]
        [InlineData("C:10.0.0.1-10.0.0.2", typeof(ConversationFilter))]
        [InlineData("S:100,200", typeof(AutonomousSystemFilter))]
        [InlineData("SC:100-200", typeof(AutonomousSystemConversationFilter))]
        public void CreateFilter_EachPrefix_GivesItsFilterWithTheSameId(string id, Type type)
        {
            INetflowFilter filter = new Parser().CreateFilter(id, NameProvider);

            Assert.IsType(type, filter);
            // The ID comes back unchanged, with negation (~), ranges and pairs kept.
            Assert.Equal(id, filter.FilterID);
        }

        [Fact]
        public void ParseFilterString_SkipsSfAndKeepsOrder()
        {
            var filters = new Parser().ParseFilterString("I:42;SF:1;P:6", NameProvider).ToList();

            // The SF entry is dropped and the rest keep their order; the interface filter gets
            // node 7 from the name provider.
            Assert.Equal(new[] { "I:42", "P:6" }, filters.Select(f => f.FilterID));
            Assert.Equal(7, ((InterfaceFilter)filters[0]).NodeID);
        }

        /// <summary>
        /// An unknown prefix gives ArgumentException. A known prefix with a bad value gives the
        /// localized exception, as with a non-numeric node, a second class map, or a conversation
        /// with one address. A string with no colon gives ArgumentOutOfRangeException.
        /// Assert.Throws requires the exact type.
        /// </summary>
        [Theory]
        [InlineData("Q:1", typeof(ArgumentException))]
        [InlineData("A:abc", typeof(ArgumentExceptionLocalized))]
        [InlineData("N:x", typeof(ArgumentExceptionLocalized))]
        [InlineData("CM:1,2", typeof(ArgumentExceptionLocalized))]
        [InlineData("C:10.0.0.1", typeof(ArgumentExceptionLocalized))]
        [InlineData("X", typeof(ArgumentOutOfRangeException))]
        public void CreateFilter_BadString_Throws(string id, Type exceptionType)
        {
            Assert.Throws(exceptionType, () => new Parser().CreateFilter(id, NameProvider));
        }

        [Fact]
        public void BareList_GetsThePrefix()
        {
            // A bare value list gets its G: prefix added.
            Assert.Equal("G:3,7", new IPAddressGroupFilter("3,7", NameProvider).FilterID);
        }

        /// <summary>
        /// Including a value held in a negated list removes it: P:~6,17 plus 6 gives P:~17.
        /// Excluding into a negated list appends: G:~3 gives G:~3,7. A value already present is not
        /// added twice, as with TS:0.
        /// </summary>
        [Theory]
        [InlineData("P:6", true, "17", "P:6,17")]
        [InlineData("P:~6,17", true, "6", "P:~17")]
        [InlineData("G:3,7", false, "3", "G:7")]
        [InlineData("G:~3", false, "7", "G:~3,7")]
        [InlineData("TS:0", true, "0", "TS:0")]
        [InlineData("E:~10.0.0.1", false, "10.0.0.2", "E:~10.0.0.1,10.0.0.2")]
        public void IncludeExclude_RebuildTheId(string id, bool include, string value, string expected)
        {
            INetflowFilter filter = new Parser().CreateFilter(id, NameProvider);

            if (include)
                filter.Include(new[] { value });
            else
                filter.Exclude(new[] { value });

            Assert.Equal(expected, filter.FilterID);
        }

        [Fact]
        public void Endpoints_AreTypedAndSortable()
        {
            var endpoints = new EndpointFilter("E:10.0.0.1,10.0.1.0-10.0.1.255,host.local", NameProvider).Endpoints;

            Assert.Equal(new[] { EndpointFilter.EndpointType.IP, EndpointFilter.EndpointType.IPRange, EndpointFilter.EndpointType.HostName },
                endpoints.Select(e => e.EndpointType).ToArray());
            Assert.Equal("10000000001", endpoints[0].ToString());
            Assert.Equal("10000001000", endpoints[1].RangeFrom);
            Assert.Equal("10000001255", endpoints[1].RangeTo);
        }

        [Fact]
        public void Conversation_PairsInSortableForm_AndNamesFromHostnames()
        {
            // The pair mixes dotted and sortable forms; both come out sortable, and the display
            // name uses each side's hostname.
            var filter = new ConversationFilter("C:10.0.0.1-10000000002", NameProvider);

            Assert.Equal("10000000001", filter.Conversations[0].Key);
            Assert.Equal("10000000002", filter.Conversations[0].Value);
            Assert.Equal("host 10000000001 - host 10000000002", filter.FilterNames[0]);
        }

        /// <summary>
        /// A .T or .u suffix picks one protocol, in either letter case. With no suffix both
        /// protocols apply, and -1 or a non-numeric ID gives port -1 with both.
        /// </summary>
        [Theory]
        [InlineData("80.T", 80, true, false)]
        [InlineData("53.u", 53, false, true)]
        [InlineData("443", 443, true, true)]
        [InlineData("-1", -1, true, true)]
        [InlineData("http", -1, true, true)]
        public void ApplicationID_ParsesPortAndProtocols(string id, int port, bool tcp, bool udp)
        {
            var appID = new ApplicationID(id);

            Assert.Equal(new object[] { port, tcp, udp }, new object[] { appID.Port, appID.TCP, appID.UDP });
        }

        [Fact]
        public void TimePeriod_RoundTripsAndMovesTheWindowBackOneSample()
        {
            const string id = "TD:2020-01-01T10:00:00~2020-01-01T11:00:00,15,False,True";
            var filter = new TimePeriodDbFilter(id);

            // The ID round-trips exactly, while both bounds move back one 15-minute sample when
            // compared in UTC.
            Assert.Equal(id, filter.FilterID);
            Assert.Equal(new DateTime(2020, 1, 1, 9, 45, 0), filter.StartTime.ToUniversalTime());
            Assert.Equal(new DateTime(2020, 1, 1, 10, 45, 0), filter.EndTime.ToUniversalTime());
            Assert.True(filter.CanUseAggregated);
        }

        /// <summary>
        /// Malformed text throws ArgumentException: an empty string, a wrong prefix, three fields
        /// instead of four, no '~' range, or a time without the T form. Well-formed but invalid
        /// values throw InvalidOperationException: start after end, a zero sample, or a non-boolean
        /// flag.
        /// </summary>
        [Theory]
        [InlineData("", typeof(ArgumentException))]
        [InlineData("XX:2020-01-01T10:00:00~2020-01-01T11:00:00,15,True,True", typeof(ArgumentException))]
        [InlineData("TD:2020-01-01T10:00:00~2020-01-01T11:00:00,15,True", typeof(ArgumentException))]
        [InlineData("TD:2020-01-01T10:00:00,15,True,True", typeof(ArgumentException))]
        [InlineData("TD:2020-01-01 10:00~2020-01-01T11:00:00,15,True,True", typeof(ArgumentException))]
        [InlineData("TD:2020-01-01T12:00:00~2020-01-01T11:00:00,15,True,True", typeof(InvalidOperationException))]
        [InlineData("TD:2020-01-01T10:00:00~2020-01-01T11:00:00,0,True,True", typeof(InvalidOperationException))]
        [InlineData("TD:2020-01-01T10:00:00~2020-01-01T11:00:00,15,yes,True", typeof(InvalidOperationException))]
        public void TimePeriod_BadString_Throws(string id, Type exceptionType)
        {
            Assert.Throws(exceptionType, () => new TimePeriodDbFilter(id));
        }

        [Fact]
        public void Collection_HoldsSourceAndPeriodApart_ListsTheDirection()
        {
            var filters = new UniversalFilterCollection(
                "A:80;I:42;TD:2020-01-01T10:00:00~2020-01-01T11:00:00,15,True,False;FD:Egress;P:6", NameProvider, new Parser());

            // The interface filter becomes the source and the TD filter the period. Neither is
            // enumerated, and the rest keep their order.
            Assert.Equal(42, ((InterfaceFilter)filters.NetflowSource).InterfaceID);
            Assert.IsType<TimePeriodDbFilter>(filters.PeriodFilterDb());
            Assert.Equal(new[] { "A:80", "FD:Egress", "P:6" }, filters.Select(f => f.FilterID));
            Assert.Equal("A:80", filters.ViewDefinitionFilter.FilterID);
            Assert.True(filters.Egress && !filters.Ingress && filters.FlowDirectionIsSetManually);
            Assert.True(filters.Contains(typeof(INetflowSourceFilter)));
            // FilterID is rebuilt in this order: the source first, then the enumerated filters
            // except FD, then the period, then FD.
            Assert.Equal("I:42;A:80;P:6;TD:2020-01-01T10:00:00~2020-01-01T11:00:00,15,True,False;FD:Egress", filters.FilterID);
        }

        [Fact]
        public void Collection_WithoutFiltersOrDbPeriod()
        {
            var filters = new UniversalFilterCollection("N:12", NameProvider, new Parser());

            // Without FD, both directions are on and not set manually; with only a source, the
            // source is the view definition.
            Assert.True(filters.Ingress && filters.Egress && !filters.FlowDirectionIsSetManually);
            Assert.IsType<NodeFilter>(filters.ViewDefinitionFilter);
            Assert.Null(filters.GetFilter<ProtocolFilter>());
            // The flag turns an absent filter from null into InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => filters.GetFilter<ProtocolFilter>(true));
            Assert.Throws<InvalidOperationException>(() => filters.PeriodFilterDb());
        }

        [Theory]
        [InlineData("10.0.0.1", "10000000001")]
        [InlineData("192.168.1.20", "192168001020")]
        [InlineData("0.0.0.0", "0")]
        public void IPSort_RoundTrips(string ip, string ipSort)
        {
            Assert.Equal(ipSort, Utils.IPSortFromIP(ip));
            // The reverse is checked only for forms of four or more digits, which skips "0".
            if (ipSort.Length >= 4)
                Assert.Equal(ip, Utils.IPFromIPSort(ipSort));
            Assert.Equal(ipSort, Utils.ParseIPString(ip));
        }
    }
}
