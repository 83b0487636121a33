/*
 * Base class for NetFlow pages, which must expose their NetflowObject and map a filter ID to a
 * URL. It also times pages that are rendered inline: OnPreInit records the start time, the inline
 * flag and the request URL, and OnUnload passes the elapsed milliseconds to
 * NetFlowPageLoadStatsDAL. These fields are captured before base.OnPreInit runs, so the measured
 * time includes it.
 */
using System;
using System.Reflection;

using ValteMex.Orion.Web.UI;

using ValteMex.Logging;
using ValteMex.Orion.Web;
using ValteMex.Netflow.Common;


namespace ValteMex.Netflow.Web.UI
{
    public abstract class NetflowView : OrionView
    {
        protected static readonly Log myLog = new Log();
                
        public abstract NetflowObject NetflowObject { get; }

        public abstract string GetURLForFilterID(string filterID);

        #region inline rendering perf stats

        private DateTime initStarted;
        private bool inlineRendering;
        private string pageUrl;

        protected override void OnPreInit(EventArgs e)
        {
            initStarted = DateTime.Now;

            inlineRendering = OrionWebHelper.IsInlineRendering(Page.Request);
            pageUrl = Page.Request.Url.ToString();

            try // Wrapper around basic functionality needed to unwrap exceptions thrown by dynamic calls from ASP.net parser.
            {
                base.OnPreInit(e);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        protected override void OnUnload(EventArgs e)
        {
            // Only inline-rendered pages are logged; for other pages the values captured in
            // OnPreInit go unused.
            if (inlineRendering)
            {
                DateTime endTime = DateTime.Now;

                // Measured from PreInit to Unload with the local clock, e.g. a start at
                // 10:00:00.000 and an end at 10:00:01.250 give 1250 ms.
                double loadTimeMs = (endTime - initStarted).TotalMilliseconds;

                NetFlowPageLoadStatsDAL.LogPageLoadStatisticAsync(endTime, pageUrl, this.Title, NetFlowPageLoadStatsDAL.StatType.Inline, loadTimeMs);
            }

            base.OnUnload(e);
        }

        #endregion
    }
}
