/*
 * Tests the web reporting layer against the shared reporting library. Filter IDs parse into
 * universal filter collections, and report requests go as far as query building. In the second
 * test, a query goes to a fake SQL server in a separate AppDomain, which captures the detail query
 * made for the top rows.
 */
using System;
using System.Collections.Generic;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Tests.OrionWeb;
using ValteMex.Tests.Reporting;
using Xunit;
using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;

namespace ValteMex.Tests.NetflowWeb
{
    [Collection("GlobalSettings")]
    public class ReportingTests
    {
        [Fact]
        public void FilterCollection_IsAUniversalOne_AndListsTheDirectionAlike()
        {
            // A time-range filter with its interval arguments, plus an egress direction.
            const string id = "TD:2020-01-01T10:00:00~2020-01-01T11:00:00,15,True,False;FD:Egress";
            var web = new FilterCollection(id);
            var entities = new UniversalFilterCollection(id, FiltersNameProvider.Instance, ValteMex.Netflow.Reporting.Filters.FiltersParser.Instance);

            // The web collection and the library's collection built from the same ID must agree
            // here.
            Assert.True(AggregationHelper.IsTopXXTablesCapableFilters(entities));
            Assert.True(AggregationHelper.IsTopXXTablesCapableFilters(web));
            // The clone of the web collection is a UniversalFilterCollection and keeps the exact
            // ID.
            Assert.Equal(id, ((UniversalFilterCollection)web.Clone()).FilterID);
        }

        /// <summary>Builds the reporting library's query, then stops before the database.</summary>
        private class Protocols : ProtocolsDAL
        {
            /// <summary>
            /// The base build runs in full, so any error in it fails the test. The
            /// OperationCanceledException then ends the report before any database call and marks
            /// that point as reached.
            /// </summary>
            protected override string BuildTopQuery(IFilterCollection filters, int count, bool tx, bool rx, Dictionary<string, string> customArguments, bool isAbsolute, string topKey)
            {
                base.BuildTopQuery(filters, count, tx, rx, customArguments, isAbsolute, topKey);
                throw new OperationCanceledException();
            }
        }

        [Fact]
        public void Report_WithThePagePeriod_ReachesTheQueryBuild()
        {
            // The chart and retention settings and the summary bounds the report reads are
            // supplied up front, so no database is asked for them.
            Settings.Seed("WebProgressiveChartTimeThreshold", "600", "WebMaxChartIntervals", "50", "RetainUncompressedDataIn15MinuteIncrements", "4");
            ReportingSqlTests.SetSummaryBounds(DateTime.Now.AddHours(-1), DateTime.Now.AddDays(-1), DateTime.Now.AddDays(-30));
            var report = new ValteMex.Netflow.Web.Reporting.ReportingDAL.ReportingDALBase(new Protocols(), "Protocol");

            Assert.Throws<OperationCanceledException>(() => report.GetReport(new FilterCollection("N:12;T:Last 24 Hours"), 5, true, true, false, false));
        }

        [Fact]
        public void Report_WithItsChart_ReadsTheDetailOfTheTopRows()
        {
            string detail = null;
            using (var server = new FakeSqlServer(query =>
            {
                // The TOP query returns one row, whose IPSort is 10000000001. The DETAIL query is
                // captured and returns no rows. Any other query gets null.
                if (query.Contains("TOP Query"))
                    return new[] { new[] { "IPSort", "TotalBytes" }, new[] { "10000000001", "100" } };
                if (!query.Contains("DETAIL Query"))
                    return null;
                detail = query;
                return new string[0][];
            }))
            {
                // The domain's connection string points at the fake server. It is unloaded even
                // when the callback throws.
                AppDomain domain = server.Domain("EndpointsChart");
                try
                {
                    domain.DoCallBack(ReadEndpointsWithChart);
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
            // The detail query is limited to the IPSort values of the top rows.
            Assert.Contains("IPSort IN (10000000001)", detail);
        }

        /// <summary>In the domain whose connection string is the played SQL Server.</summary>
        private static void ReadEndpointsWithChart()
        {
            // Static settings are per AppDomain, so they are seeded again inside this domain.
            Settings.Seed("WebProgressiveChartTimeThreshold", "600", "WebMaxChartIntervals", "50", "RetainUncompressedDataIn15MinuteIncrements", "4");
            ReportingSqlTests.SetSummaryBounds(DateTime.Now.AddHours(-1), DateTime.Now.AddDays(-1), DateTime.Now.AddDays(-30));
            new ValteMex.Netflow.Web.Reporting.ReportingDAL.ReportingDALBase(new HostsDAL(), "IPSort")
                .GetReport(new FilterCollection("N:12;T:Last 24 Hours"), 5, true, true, false, true);
        }
    }
}
