/*
 * Tests the SWQL-backed data-access classes by replacing the information service with a fake. The
 * fake records each query text and returns one canned table, so the tests check both the SWQL that
 * is built and how the result rows are read back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Orion.Core.Common;
using Xunit;

namespace ValteMex.Tests.NetflowWeb
{
    public class SwqlDalTests
    {
        /// <summary>
        /// Acts as its own proxy. Every Query call is recorded and returns the same Result table.
        /// </summary>
        private class FakeProvider : ISWISProxyProvider, IInformationServiceProxy
        {
            public readonly List<string> Queries = new List<string>();
            public DataTable Result = new DataTable();

            public IInformationServiceProxy GetProxy()
            {
                return this;
            }

            public DataTable Query(string query)
            {
                Queries.Add(query);
                return Result;
            }

            /// <summary>
            /// Parameters are ignored, so only the query text is recorded.
            /// </summary>
            public DataTable Query(string query, IDictionary<string, object> parameters)
            {
                return Query(query);
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Each column's type comes from the value in its position in the single row; a DBNull
        /// value makes that column an object column.
        /// </summary>
        private static DataTable Table(string[] columns, params object[] row)
        {
            var table = new DataTable();
            foreach (string column in columns)
                table.Columns.Add(column, row[table.Columns.Count] is DBNull ? typeof(object) : row[table.Columns.Count].GetType());
            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// Enabling both source kinds joins the two conditions with OR in parentheses, while one
        /// kind alone tests just its own flag. Disabling both throws ArgumentException before any
        /// query is sent.
        /// </summary>
        [Theory]
        [InlineData(true, true, "WHERE  (ns.Enabled=1 OR ns.cbQoSEnabled=1) ")]
        [InlineData(true, false, "WHERE  ns.Enabled=1 ")]
        [InlineData(false, true, "WHERE  ns.cbQoSEnabled=1 ")]
        public void GetTotalCountNumber_FiltersBySourceKind(bool netflow, bool cbqos, string where)
        {
            var provider = new FakeProvider { Result = Table(new[] { "Quantity" }, 12) };

            Assert.Equal(12, new AllNetflowSourcesDAL(provider).GetTotalCountNumber(netflow, cbqos));
            Assert.EndsWith(where, provider.Queries[0]);
            Assert.Contains("FROM Orion.NetFlow.Source ns", provider.Queries[0]);
            Assert.Throws<ArgumentException>(() => new AllNetflowSourcesDAL(provider).GetTotalCountNumber(false, false));
        }

        [Fact]
        public void GetLastReceivedTime_QueriesInterfaceAndReadsTimes()
        {
            var time = new DateTime(2020, 1, 2, 3, 4, 5);
            // The CBQoS time is DBNull, which is read back as DateTime.MinValue.
            var provider = new FakeProvider { Result = Table(new[] { "NetFlowLastTime", "CBQoSLastTime" }, time, DBNull.Value) };
            DateTime netflow, cbqos;

            Assert.True(new AllNetflowSourcesDAL(provider).GetLastReceivedTime(5, true, false, out netflow, out cbqos));
            Assert.True(new AllNetflowSourcesDAL(provider).GetLastReceivedTimeForNode(3, false, true, out netflow, out cbqos));

            // The interface query filters on ns.InterfaceID, while the node query filters on
            // NodeID. Each query adds only the flag for the source kind requested.
            Assert.Contains("WHERE ns.InterfaceID=5 AND  ns.Enabled=1 ", provider.Queries[0]);
            Assert.Contains("WHERE NodeID=3 AND  ns.cbQoSEnabled=1 ", provider.Queries[1]);
            Assert.Equal(time, netflow);
            Assert.Equal(DateTime.MinValue, cbqos);
        }

        [Fact]
        public void GetTopSources_PutsCountInTop()
        {
            var provider = new FakeProvider();

            new TopNetflowSourcesUtizationDAL(provider).GetTopSources(7);

            // The count goes straight into TOP.
            Assert.StartsWith("SELECT TOP 7 n.NodeID", provider.Queries[0].Trim());
        }

        [Fact]
        public void GetEvents_ListsEventTypesAndSwapsColourBytes()
        {
            // BackColor is stored as 0x112233.
            var provider = new FakeProvider { Result = Table(new[] { "EventTime", "BackColor" }, new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc), 0x112233) };

            DataTable events = new UnknownTrafficEventsDAL(provider).GetEvents();

            int unknownIp = (int)NetFlowEventType.UnknownIpDetectedFromFlows;
            // The query lists the event types in order and selects from the unknown-IP events
            // separately.
            Assert.Contains(string.Format("E.EventType IN ({0},{1},", (int)NetFlowEventType.ParsingOrSecurityError, (int)NetFlowEventType.SenderDisabled), provider.Queries[0]);
            Assert.Contains(string.Format(",{0})) ", unknownIp), provider.Queries[0]);
            Assert.Contains(string.Format("WHERE X.EventType = {0}))", unknownIp), provider.Queries[0]);
            // The first and third bytes are swapped on read, so 0x112233 comes back as 0x332211.
            Assert.Equal(0x332211, events.Rows[0]["BackColor"]);
        }
    }
}
