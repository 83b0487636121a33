/*
 * Shows scheduled discovery results as a paged grid of DiscoveryNodeUI rows, built on the generic
 * DiscoveryGridView. The base constructor and the static Clear both pass the same key string, so
 * Clear acts on the state this grid uses. The ControlStateColumns attribute names the row fields
 * it lists, such as profile id and node and volume counts. CreateRow and AddAttributesToRender
 * only call the base class.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ValteMex.Orion.Web.Discovery
{
    [ToolboxData("<{0}:ScheduleDiscoveryResultsGridView runat=server></{0}:ScheduleDiscoveryResultsGridView>")]
    [ControlStateColumns("Id", "ProfileId", "DiscoveredNodesCount",
                "ImportedNodesCount", "DiscoveredVolumesCount",
                "ImportedVolumesCount", "CoreNodeId", "DiscoveryPluginResultCount")]
    public class ScheduleDiscoveryResultsGridView : DiscoveryGridView<List<DiscoveryNodeUI>, DiscoveryNodeUI>
    {
        public ScheduleDiscoveryResultsGridView() : base("ScheduleDiscoveryResultGridView") {}

        /// <summary>
        /// Uses the same key as the constructor, so callers can reset the grid's state without
        /// having an instance.
        /// </summary>
        public static void Clear()
        {
            DiscoveryGridView<List<DiscoveryNodeUI>, DiscoveryNodeUI>.Clear(
                "ScheduleDiscoveryResultGridView");
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The base pre-render runs first, so the pager row's visibility is forced only after
            // the base has set it, and the bottom pager shows whenever it exists.
            base.OnPreRender(e);
            GridViewRow row = BottomPagerRow;
            if (row != null)
            {
                row.Visible = true;
            }
        }

        protected override GridViewRow CreateRow(int rowIndex, int dataSourceIndex,
                                                 DataControlRowType rowType,
                                                 DataControlRowState rowState)
        {
            return base.CreateRow(rowIndex, dataSourceIndex, rowType, rowState);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
        }
    }
}
