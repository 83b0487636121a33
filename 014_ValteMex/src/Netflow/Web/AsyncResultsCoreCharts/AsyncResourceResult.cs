/*
 * Bundles one asynchronous chart query result with what a consumer needs to render it: a
 * description of the gathered data, an empty ReportingDS to fill, a new set of chart service
 * flags, the load details of the page that started the query, and an optional navigator series
 * key. Every member except NavigatorSeriesKey has a private setter, so it is fixed once the
 * constructor has run.
 */
using System;

using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Web.UI;

namespace ValteMex.Netflow.Web.AsyncResultsCoreCharts
{
    // Encapsulate all chart async timeout extraction possibilities at one place
    public class AsyncResourceResult
    {
        /// <summary>
        /// Holds the identity, URL, title and start time of one page load; each value is set once
        /// in the constructor and cannot be changed from outside.
        /// </summary>
        public class PageLoadStat
        {
            public PageLoadStat(Guid uniquePageId, string pageUrl, string pageTitle, DateTime loadStartTime)
            {
                UniquePageId = uniquePageId;

                PageUrl = pageUrl;

                PageTitle = pageTitle;

                LoadStartTime = loadStartTime;
            }

            public Guid UniquePageId { get; private set; }

            public string PageUrl { get; private set; }

            public string PageTitle { get; private set; }

            public DateTime LoadStartTime { get; private set; }
        }

        #region Public members

        /// <param name="asyncResult">Result of data gathering query</param>
        /// <param name="resourceDescriptor">Description of data gathered</param>
        /// <param name="parentPageLoadStat">Non null page load stat object holding details about pageLoading</param>
        public AsyncResourceResult(IAsyncNTAResultCoreCharts asyncResult, TopResourceDescriptor resourceDescriptor, PageLoadStat parentPageLoadStat)
        {
            // Only the async result is checked; a null descriptor or page load stat is stored as
            // given.
            if (asyncResult == null)
                throw new ArgumentNullException("asyncResult");

            // Each instance creates its own dataset and flags object, so two results do not start
            // out sharing them.
            this.Dataset = new ReportingDS();
            this.AsyncResult = asyncResult;
            this.ResourceDescriptor = resourceDescriptor;
            this.ChartServiceFlags = new AsyncResourceChartServiceFlags();
            this.ParentPageLoadStat = parentPageLoadStat;
            this.NavigatorSeriesKey = null;
        }
        public ReportingDS Dataset { get; private set; }
        public IAsyncNTAResultCoreCharts AsyncResult { get; private set; }
        public TopResourceDescriptor ResourceDescriptor { get; private set; }
        public AsyncResourceChartServiceFlags ChartServiceFlags { get; private set; }
        public PageLoadStat ParentPageLoadStat { get; private set; }

        // null if undefined
        public String NavigatorSeriesKey { get; set; }

        #endregion
    }
}
