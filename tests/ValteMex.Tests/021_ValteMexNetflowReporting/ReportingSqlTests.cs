/*
 * Checks the SQL text that the reporting layer builds from filter ID strings. It covers WHERE
 * clauses per filter kind and scope, directional endpoint conditions, the top and detail templates
 * of three DALs, and how TimePeriodCalculator aligns and splits a range across summary levels.
 * Small DAL subclasses expose the protected builders. Summary bounds are replaced through a
 * private static field, so these tests share state across the whole process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.DAL;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Netflow.Reporting.Filters.SQL;
using ValteMex.Netflow.Reporting.ReportingDAL;
using ValteMex.Tests.ReportingFilters;
using Xunit;

namespace ValteMex.Tests.Reporting
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other. This matters because
    /// SetSummaryBounds writes a static field.
    /// </summary>
    [Collection("GlobalSettings")]
    public class ReportingSqlTests
    {
        /// <summary>
        /// Uses fifteen-minute samples: the windows built below start one sample early, at 09:45,
        /// and end at 11:00.
        /// </summary>
        private const string Period = "TD:2020-01-01T10:00:00~2020-01-01T11:00:00,15,True,False";

        private static IFilterCollection Filters(string id)
        {
            return new UniversalFilterCollection(id, FiltersTests.NameProvider, FiltersParser.Instance);
        }

        [Theory]
        [InlineData("N:12;P:6", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND (NodeID=12) AND  (  Protocol  = N'6'  ) ")]
        [InlineData("I:42;L1:US", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND (NodeID=7)")]
        [InlineData("I:42;L1:US", WhichFilterApply.Join, " AND  (  (CountryCorrelationSource.CountryCode  =  'US' OR CountryCorrelationDest.CountryCode  =  'US') ) ")]
        [InlineData("A:~80.T", WhichFilterApply.Join, "")]
        [InlineData("A:~80.T", WhichFilterApply.Flow | WhichFilterApply.Join, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND  ( ((SourcePort  <>  80  AND  DestPort  <>  80 )) ) ")]
        [InlineData("A:80.U", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND  ( ((SourcePort  =  80  OR  DestPort  =  80 )AND (Protocol = 17)) ) ")]
        [InlineData("E:~10.0.0.1", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND  ( (SourceIPSort  <>  10000000001 AND  DestIPSort  <>  10000000001) ) ")]
        [InlineData("C:10.0.0.1-10.0.0.2", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND  ( ((SourceIPSort  =  10000000001 AND DestIPSort  =  10000000002) OR  (DestIPSort  =  10000000001 AND SourceIPSort  =  10000000002)) ) ")]
        [InlineData("C:~10.0.0.1-10.0.0.2", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND  ( ((SourceIPSort  <>  10000000001 OR DestIPSort  <>  10000000002) AND  (DestIPSort  <>  10000000001 OR SourceIPSort  <>  10000000002)) ) ")]
        [InlineData("A:~-1", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND  ( (NOT ((SourcePort<>0 AND NOT EXISTS(SELECT TOP 1 MapTo FROM NetFlowApps WHERE Enabled=1 AND MapTo=SourcePort AND ((TCP * 6=Protocol) OR (UDP*17=Protocol)) ))  OR (DestPort<>0 AND NOT EXISTS(SELECT TOP 1 MapTo FROM NetFlowApps WHERE Enabled=1 AND MapTo=DestPort AND ((TCP * 6=Protocol) OR (UDP*17=Protocol)) )) )) ) ")]
        [InlineData("TS:0,184", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND (  ToS  =  N'0'   OR  ToS  =  N'184' )")]
        [InlineData("G:3,7", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND  (EXISTS (SELECT * FROM IPAddressGroups AS Groups WHERE (Groups.Enabled=1) AND ( (SourceIPSort BETWEEN Groups.IPRangeStart AND Groups.IPRangeEnd) OR (DestIPSort BETWEEN Groups.IPRangeStart AND Groups.IPRangeEnd) ) AND ( (Groups.IPAddressGroupID = N'3') OR  (Groups.IPAddressGroupID = N'7')) )) ")]
        [InlineData("S:~100,200", WhichFilterApply.Join, " AND  ( (SourceAS  <>  100 AND  DestAS  <>  100) AND (SourceAS  <>  200 AND  DestAS  <>  200) ) ")]
        [InlineData("SC:100-200", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' ) AND  ( ((SourceAS  =  100 AND DestAS  =  200) OR  (DestAS  =  100 AND SourceAS  =  200)) ) ")]
        [InlineData("CM:17;FD:Egress", WhichFilterApply.Flow, "( StartTime >= '2020-01-01T09:45:00' AND StartTime < '2020-01-01T11:00:00' )")]
        public void WhereClause_PerFilterKindAndScope(string id, WhichFilterApply scope, string expected)
        {
            // With null native info, the scope alone decides which conditions appear.
            Assert.Equal(expected, new WhereClauseBuilder().BuildWhereClause(Filters(id + ";" + Period), null, scope));
        }

        [Fact]
        public void WhereClause_NativeFilter_OnlyInNativeScope()
        {
            var filters = Filters("G:3;P:6;" + Period);
            // Names the two columns the report filters on itself, together with the filter type
            // they stand for.
            var native = new NativeFilterInfo("Src.GroupID", "Dst.GroupID", typeof(IPAddressGroupFilter));
            var builder = new WhereClauseBuilder();

            // With native info, the group condition leaves the Flow clause. The Native scope then
            // holds only that filter, built over the Src and Dst columns, without the period or
            // the protocol.
            Assert.DoesNotContain("GroupID", builder.BuildWhereClause(filters, native, WhichFilterApply.Flow));
            Assert.Equal("( (Src.GroupID  =  N'3'  OR  Dst.GroupID  =  N'3'))",
                builder.BuildWhereClause(filters, native, WhichFilterApply.Native));
        }

        [Fact]
        public void DirectionalSql_ForEndpointView_AndRefusedOtherwise()
        {
            var builder = new WhereClauseBuilder();
            var endpoint = Filters("E:10.0.0.1;" + Period);

            Assert.True(builder.CanProvideBidirectionalFiltering(endpoint));
            // The transmitted SQL filters on the source column and the received SQL on the
            // destination column.
            Assert.Equal(" ( (SourceIPSort  =  10000000001) ) ", builder.GetTransmittedFilterSQL(endpoint));
            Assert.Equal(" ( (DestIPSort  =  10000000001) ) ", builder.GetReceivedFilterSQL(endpoint));
            // Without an endpoint view the call throws a plain Exception, which Assert.Throws
            // matches exactly.
            Assert.Throws<Exception>(() => builder.GetTransmittedFilterSQL(Filters("P:6;" + Period)));
            // The first filter enumerated is the endpoint, because the period is held apart; a
            // hostname endpoint has no SQL form here.
            Assert.Throws<NotImplementedException>(() => FilterSqlBuilder.GetSqlWhere(Filters("E:host.local;" + Period).First()));
        }

        /// <summary>
        /// Each wrapper fixes the arguments of a protected builder. For top: filters, top count,
        /// transmit, receive, argument dictionary, absolute and top key. For detail: a flag,
        /// transmit, receive, the key list and the arguments.
        /// </summary>
        private class Protocols : ProtocolsDAL
        {
            public string Top(IFilterCollection f, bool absolute, string key) { return BuildTopQuery(f, 5, true, true, null, absolute, key); }
            /// <summary>
            /// The "x" key is dropped from the IN list, which leaves 6 and 17.
            /// </summary>
            public string Detail(IFilterCollection f) { return BuildDetailQuery(f, false, true, true, new ArrayList { 6, "x", 17 }, null); }
        }

        private class Countries : CountriesDAL
        {
            public string Top(IFilterCollection f) { return BuildTopQuery(f, 10, true, false, null, false, null); }
            public string Detail(IFilterCollection f) { return BuildDetailQuery(f, true, true, true, new ArrayList { "US" }, null); }
        }

        private class Transferred : TransferredDataDAL
        {
            public string Top(IFilterCollection f, params string[] args) { return BuildTopQuery(f, 5, true, true, Args(args), false, null); }
            public string Detail(IFilterCollection f, params string[] args) { return BuildDetailQuery(f, false, true, true, new ArrayList(), Args(args)); }
            private static Dictionary<string, string> Args(string[] args) { return args.ToDictionary(a => a.Split('=')[0], a => a.Split('=')[1]); }
        }

        /// <summary>
        /// A bracketed run of four or more uppercase letters, digits or underscores is a template
        /// placeholder that was left unfilled. The assert message shows the first one found.
        /// </summary>
        private static readonly Regex Token = new Regex(@"\[[A-Z_0-9]{4,}\]");

        [Fact]
        public void ProtocolsTop_FillsEveryToken()
        {
            string sql = new Protocols().Top(Filters("I:42;FD:Ingress;D:example.com;" + Period), false, "6");

            Assert.False(Token.IsMatch(sql), Token.Match(sql).Value);
            Assert.Contains("SELECT TOP 5 Protocol", sql);
            Assert.Contains("@DateStart = '2020-01-01T09:45:00'", sql);
            Assert.Contains("@Nodes = '7'", sql);
            Assert.Contains("@Interfaces = '42'", sql);
            // The clause sits inside the quoted @cmd text, so its quotes appear doubled.
            Assert.Contains("WHERE (1=1) AND ( StartTime >= ''2020-01-01T09:45:00'' AND StartTime < ''2020-01-01T11:00:00'' ) AND (NodeID=7)", sql);
            // The top key "6" becomes a Protocol = 6 condition.
            Assert.Contains("WHERE (Protocol = 6)", sql);
            // The domain filter runs through a temporary correlation table joined once per side. A
            // row passes when either side matched.
            Assert.Contains("CREATE TABLE #FlowCorrelationPostDNSFilter", sql);
            Assert.Contains("LEFT JOIN #FlowCorrelationPostDNSFilter AS CorrelationSource", sql);
            Assert.Contains("WHERE (Domain  =  N'example.com')", sql);
            Assert.Contains("(CorrelationSource.Domain IS NOT NULL  OR  CorrelationDest.Domain IS NOT NULL)", sql);
            // With FD:Ingress, the transmit-side interface column is left out.
            Assert.DoesNotContain("InterfaceIDTx", sql);
            Assert.Contains("/*", sql);
        }

        [Fact]
        public void ProtocolsTop_Absolute_KeepsTheGrandTotal()
        {
            string sql = new Protocols().Top(Filters("N:12;" + Period), true, null);

            // The absolute build has no block comment at all and keeps ROLLUP, whose extra row
            // carries the grand total.
            Assert.DoesNotContain("/*", sql);
            Assert.Contains("GROUP BY Protocol WITH ROLLUP", sql);
        }

        [Fact]
        public void ProtocolsDetail_DumpsEachViewIntoTheDetailTable()
        {
            string sql = new Protocols().Detail(Filters("N:12;" + Period));

            Assert.False(Token.IsMatch(sql), Token.Match(sql).Value);
            Assert.Contains("CREATE TABLE #DetailDump (Protocol tinyint, StartTime datetime, TotalBytes bigint)", sql);
            Assert.Contains("WHERE Protocol IN (6,17)", sql);
            // Each start time rounds up to the next 15-minute mark. For 10:07, minute 607 of the
            // day: 607 / 15 + 1 = 41, and 41 * 15 = 615, so 10:15. A time already on a mark, such
            // as 10:15, moves on to 10:30.
            Assert.Contains("DATEADD(minute, (DATEDIFF(minute, 0, StartTime) / 15 + 1) * 15, 0) AS StartTime", sql);
            Assert.Contains("DROP TABLE #DetailDump", sql);
        }

        [Fact]
        public void CountriesTopAndDetail_UseTheCountryTablesOnEachSide()
        {
            var filters = Filters("N:12;L1:US;" + Period);
            string top = new Countries().Top(filters);
            string detail = new Countries().Detail(filters);

            Assert.False(Token.IsMatch(top), Token.Match(top).Value);
            Assert.False(Token.IsMatch(detail), Token.Match(detail).Value);
            // The build is transmit only: the source side is joined to the country ranges and the
            // destination side is not.
            Assert.Contains("WHERE c.Low  <= SourceIPSort", top);
            Assert.Contains("--NATIVE SOURCE JOIN", top);
            Assert.DoesNotContain("--NATIVE DEST JOIN", top);
            Assert.Contains("CREATE TABLE #DetailDump (CountryCode varchar(2), StartTime datetime, TotalBytes bigint)", detail);
            Assert.Contains("WITH ROLLUP", detail);
        }

        [Fact]
        public void TransferredDataTopAndDetail_SplitAnEndpointViewIntoTxAndRx()
        {
            var filters = Filters("E:10.0.0.1;" + Period);
            string top = new Transferred().Top(filters, "TransferredDataType=Bytes", "ReturnAsTransferred=false");
            string detail = new Transferred().Detail(filters, "TransferredDataType=Packets", "ReturnAsTransferred=false");

            Assert.False(Token.IsMatch(top), Token.Match(top).Value);
            Assert.False(Token.IsMatch(detail), Token.Match(detail).Value);
            // With ReturnAsTransferred=false, the endpoint view appears as both a destination and
            // a source condition; with true, the source condition is gone.
            Assert.Contains("AND  ( (DestIPSort  =  10000000001) ) ", top);
            Assert.Contains("AND  ( (SourceIPSort  =  10000000001) ) ", top);
            Assert.DoesNotContain("(SourceIPSort  =  10000000001) ) ", new Transferred().Top(filters, "TransferredDataType=Bytes", "ReturnAsTransferred=true"));
            Assert.Contains("TotalPackets", detail);
            // Leaving out ReturnAsTransferred throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => new Transferred().Top(filters, "TransferredDataType=Bytes"));
        }

        /// <summary>
        /// Start 10:00 lies within the 1-minute data. Start 09:07 lies before it but within the
        /// 15-minute data, so it aligns down to 09:00. Start 00:10 lies before both, so hourly
        /// samples apply: it aligns to 00:00, and threshold 120 gives two-hour pieces, with the
        /// last piece running to the shared end. In every row the end comes out as 10:48.
        /// </summary>
        [Theory]
        [InlineData("2020-01-01T10:00:00", "2020-01-01T10:50:00", 600, 1, new[] { "09:58-10:48/1" })]
        [InlineData("2020-01-01T09:07:00", "2020-01-01T10:50:00", 600, 15, new[] { "09:00-10:48/15" })]
        [InlineData("2020-01-01T00:10:00", "2020-01-01T10:50:00", 120, 60, new[] { "00:00-02:00/60", "02:00-04:00/60", "04:00-06:00/60", "06:00-08:00/60", "08:00-10:48/60" })]
        public void TimePeriodCalculator_AlignsAndSplits(string start, string end, int threshold, int expectedSample, string[] expected)
        {
            // Data: 1-minute samples from 09:50, 15-minute from 09:00, hourly from 2019-12-25.
            var now = new DateTime(2020, 1, 1, 11, 0, 30);
            SetSummaryBounds(now.AddMinutes(-70), now.AddMinutes(-120), now.AddDays(-7));
            // The clock and the settings come in as delegates, so the test can fix now at
            // 11:00:30.
            var calculator = new TimePeriodCalculator(() => now, () => threshold, () => 50, () => 60);

            var intervals = calculator.CalculateIntervals(DateTime.Parse(start), DateTime.Parse(end), true);

            Assert.Equal(expected, intervals.Select(i => string.Format("{0:HH:mm}-{1:HH:mm}/{2}", i.StartTime, i.EndTime, i.SampleMinutes)));
            Assert.All(intervals, i => Assert.Equal(expectedSample, i.SampleMinutes));
        }

        [Fact]
        public void TimePeriodCalculator_FutureStartIsEmpty_AndReversedRangeThrows()
        {
            var now = new DateTime(2020, 1, 1, 11, 0, 0);
            var calculator = new TimePeriodCalculator(() => now, () => 600, () => 50, () => 60);

            // A range that starts after now yields no intervals; an end before the start throws.
            Assert.Empty(calculator.CalculateIntervals(now.AddMinutes(5), now.AddMinutes(10), false));
            Assert.Throws<InvalidOperationException>(() => calculator.CalculateIntervals(now, now.AddMinutes(-1), false));
        }

        /// <summary>Summary level bounds without a database.</summary>
        private class Bounds : ISummaryTimeoutsDAL
        {
            /// <summary>
            /// The lower bounds for summary levels one to three, returned whatever now is passed.
            /// </summary>
            public DateTime S1, S2, S3;
            public DateTime NetflowSummary1LowerTimeBound(DateTime now) { return S1; }
            public DateTime NetflowSummary2LowerTimeBound(DateTime now) { return S2; }
            public DateTime NetflowSummary3LowerTimeBound(DateTime now) { return S3; }
        }

        internal static void SetSummaryBounds(DateTime s1, DateTime s2, DateTime s3)
        {
            // The field is looked up by its exact name. If it is absent, GetField returns null and
            // SetValue throws NullReferenceException. The swap lasts for the whole process.
            typeof(SummaryTimeoutsDAL).GetField("summaryTimeoutsDAL", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Bounds { S1 = s1, S2 = s2, S3 = s3 });
            SummaryTimeoutsDAL.Reset();
        }
    }
}
