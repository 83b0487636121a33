/*
 * Web control that registers the stylesheet and client scripts the charts need at pre-render, in
 * dependency order, so each script follows the files it builds on.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using ValteMex.Orion.Web;

namespace ValteMex.Orion.Web.Charting.v2
{
    public class IncludeCharts : WebControl
    {
        public bool Debug { get; set; }
        public string Version { get; set; }

        public IncludeCharts()
        {
            Version = String.Empty;
            Debug = false;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            OrionInclude.CoreFile("Charts/Charts.css");

            // Debug selects the unminified .src builds of the charting library and its exporting
            // module.
            if (Debug)
            {
                OrionInclude.CoreFile("Charts/js/highstock.src.js");
                OrionInclude.CoreFile("Charts/js/modules/exporting.src.js");
            }
            else
            {
                OrionInclude.CoreFile("Charts/js/highstock.js");
                OrionInclude.CoreFile("Charts/js/modules/exporting.js");
            }

            OrionInclude.CoreFile("Charts/js/themes/orion.js");
            OrionInclude.CoreFile("Charts/js/json2.js");
            OrionInclude.CoreFile("Charts/js/Charts.Lang.js");

            OrionInclude.CoreFile("Charts/js/Charts.js");

            OrionInclude.CoreFile("Charts/js/Charts.Legend.js");
            // The server's current offset from UTC in milliseconds is passed to the client with
            // the zoom script; a server at UTC+2 gives 7200000.
            var currentDateTime = DateTime.UtcNow;
            var timezoneOffsetInMs = (currentDateTime.ToLocalTime() - currentDateTime).TotalMilliseconds;
            OrionInclude.CoreFile("Charts/js/Charts.Zoom.js").AddJsInit(string.Format("SW.Core.Charts.serverTimeOffset = {0};", timezoneOffsetInMs));
            OrionInclude.CoreFile("Charts/js/Charts.Colors.js");
            // The export script is registered in the bottom section instead of the default one.
            OrionInclude.CoreFile("Charts/js/Charts.Export.js", OrionInclude.Section.Bottom);
        }
    }
}
