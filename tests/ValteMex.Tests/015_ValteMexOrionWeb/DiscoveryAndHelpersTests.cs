/*
 * Checks small lookup helpers: discovery status texts, the entity type and id taken from SWIS
 * URIs, group rollup names, and the report format chosen from a request's DataFormat parameter.
 * Each maps a short input to a fixed output, so the cases are given as inline data.
 */
using System.IO;
using System.Web;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.Models.Reporting;
using ValteMex.Orion.Web.Dependencies;
using ValteMex.Orion.Web.Discovery;
using ValteMex.Orion.Web.Helpers;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class DiscoveryAndHelpersTests
    {
        [Fact]
        public void ScheduleDiscoveryHelper_EveryListedStatusHasText()
        {
            // Every listed status must have text. The list holds exactly six statuses, and
            // NotImported reads as New.
            foreach (DiscoveryNodeStatus status in ScheduleDiscoveryHelper.StatusList)
                Assert.False(string.IsNullOrEmpty(ScheduleDiscoveryHelper.GetStatusText(status)));
            Assert.Equal("New", ScheduleDiscoveryHelper.GetStatusText(DiscoveryNodeStatus.NotImported));
            Assert.Equal(6, System.Linq.Enumerable.Count(ScheduleDiscoveryHelper.StatusList));
        }

        [Theory]
        [InlineData("swis://srv/Orion/Orion.Nodes/NodeID=12", "Orion.Nodes", 12)]
        [InlineData("swis://srv/Orion/Orion.Nodes/NodeID=12/Interfaces/InterfaceID=7", "Orion.NPM.Interfaces", 7)]
        [InlineData("swis://srv/Orion/Orion.Groups/ContainerID=3", "Orion.Groups", 3)]
        [InlineData("swis://srv/Orion/Orion.Nodes/NodeID=1/Applications/ApplicationID=4", "Orion.APM.Applications", 4)]
        [InlineData("", null, 0)]
        public void DependencyUIItem_TypeAndIdFromUri(string uri, string type, int id)
        {
            // The last key=value segment decides the result. An interface nested under node 12
            // yields the interface type and id 7. An empty URI yields a null type and 0.
            var pair = DependencyUIItem.GetTypeAndIdFromUri(uri);
            Assert.Equal(type, pair.Key);
            Assert.Equal(id, pair.Value);
        }

        /// <summary>
        /// Matching ignores case and also accepts the numeric value, as "2" shows.
        /// </summary>
        [Theory]
        [InlineData("Best", "Best status")]
        [InlineData("2", "Worst status")]
        [InlineData("mixed", "Mixed status")]
        public void StringExtensions_GroupRollupTypeIsShownByName(string rollupType, string expected)
        {
            Assert.Equal(expected, rollupType.LocalizeEvaluationMethodFromString());
        }

        /// <summary>
        /// DataFormat is read from the query string. TXT shows that case does not matter, and the
        /// unrecognised pdf falls back to Html.
        /// </summary>
        [Theory]
        [InlineData("raw", ReportFormat.Csv)]
        [InlineData("TXT", ReportFormat.Text)]
        [InlineData("excell", ReportFormat.Xls)]
        [InlineData("Xml", ReportFormat.Xml)]
        [InlineData("pdf", ReportFormat.Html)]
        public void ReportHelper_RequestedFormat(string dataFormat, ReportFormat expected)
        {
            var request = new HttpRequest("", "http://127.0.0.1/report.aspx", "DataFormat=" + dataFormat);
            Assert.Equal(expected, ReportHelper.GetRequestedFormat(request));
        }
    }
}
