/*
 * Checks that a report's first load builds its buttons with the flow direction from its report
 * parameters, not with one left in session.
 */
using System;
using System.Web;
using System.Web.UI;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.UI;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Orion.Web;
using Xunit;

namespace ValteMex.Tests.NetflowWeb
{
    public class TopXXReportBaseTests
    {
        /// <summary>Notes the flow direction that the button script is built with.</summary>
        private sealed class Report : TopXXReportBase
        {
            public ChartFD.ChartFlowDirection ScriptDirection;

            protected override string NetObjectPrefix
            {
                get { return "NI"; }
            }

            protected override void RegisterButtonScript()
            {
                // Records the direction the report holds at the moment RegisterButtonScript is
                // called, instead of emitting any script.
                ScriptDirection = FlowDirection;
            }

            public void Load()
            {
                OnLoad(EventArgs.Empty);
            }
        }

        [Fact]
        public void FirstLoad_BuildsTheButtonsWithTheFilterDirection()
        {
            var report = new Report
            {
                Resources = new ResourceInfo(12, null),
                NetObjectReportParameters = new NetObjectReportParameters(null, FlowDirectionFilter.FlowDirectionType.Egress)
            };
            new Page().Controls.Add(report);
            HttpContext.Current = Sessions.NewContext();
            try
            {
                // Stores Ingress under the session key for resource 12, the ID given in
                // ResourceInfo, so the test can tell which of the two sources wins.
                HttpContext.Current.Session[TopXXReportBase.GetSessionStr(12, "FlowDirection")] = ChartFD.ChartFlowDirection.Ingress.ToString();

                report.Load();

                // Egress comes from the parameters, so the session value is expected to be ignored
                // on this load.
                Assert.Equal(ChartFD.ChartFlowDirection.Egress, report.ScriptDirection);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
