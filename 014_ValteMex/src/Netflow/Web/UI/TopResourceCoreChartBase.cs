/*
 * Base for "top N" NetFlow chart resources. OnInit asks the subclass for a descriptor and fills
 * its parameters from the resource's stored properties. Title, subtitle, edit URL and chart
 * visibility are then derived from those parameters. On a non-postback request the report query is
 * started through the descriptor's DAL, and the result is registered with a singleton manager
 * under a per-instance Guid key, which is also passed to the chart as an element id. At prerender
 * the page's refresh meta tag is rewritten or removed to match the global auto-refresh setting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Orion.Web.UI;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Web.AsyncResults;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Logging;
using ValteMex.Orion.Web.Charting.v2;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Netflow.Web.AsyncResultsCoreCharts;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Web.UI
{
	public abstract class TopResourceCoreChartBase : StandardChartResource
	{
		private static readonly Log log = new Log();

		/// <summary>
		/// Assigned in OnInit only on non-postback requests, the same requests in which
		/// DataBindPrivate registers the result under it and GetElementIdsForChart emits it.
		/// </summary>
		private Guid asyncResultKey;

		#region Abstract Methods

		protected abstract TopResourceDescriptor GetDescriptor();
		protected abstract ITopCoreChartContainer ChartContainer { get; }

		#endregion

		#region Properties

		protected override string NetObjectPrefix
		{
			get { return "NTA"; }
		}

		public TopResourceDescriptor Descriptor
		{
			get;
			private set;
		}

	    public override string EditURL
        {
            get
            {
	            // EditURL can be read without OnInit having set Descriptor, so it initializes here
	            // without filling the net object and filters.
	            if (Descriptor == null)
	            	InitDescriptor(false);

                // Without a net-object provider on the page, the resource's own period filter is
                // not used and the global default detail period is parsed instead.
                var filter = (GetInterfaceInstance<INetObjectProvider>() == null)
	                             ? TimePeriodUiFilter.Parse(GlobalSettingsDALCached.DefaultDetailTimePeriod)
	                             : Descriptor.Parameters.Filters.PeriodFilter;


                // IsInterface and IsNode read Descriptor.Parameters.NetObject, so they are only
                // evaluated when a provider exists; otherwise both flags are false.
                bool isInterface, isNode;
                if (GetInterfaceInstance<INetObjectProvider>() == null)
                {
	                isInterface = false;
	                isNode = false;
                }
                else
	            {
		            isInterface = IsInterface;
		            isNode = IsNode;
                }

                string viewTimePeriodName =
                    new TimePeriodUiFilter(filter.FilterID).PeriodName;

                // Boolean values are appended with bool.ToString, so the query string carries
                // "True" or "False".
                string editUrl = base.EditURL + "&IsInterface=" + isInterface + "&IsNode=" + isNode
                                 + "&AllowEditItemCount=" + Descriptor.AllowEditItemCount
                                 + "&HelpLinkFragment=" + HelpLinkFragment
                                 + "&ViewTimePeriodName=" + viewTimePeriodName;
                return editUrl;
            }
        }

		public override String DisplayTitle
		{
			get
			{
				// With Title "Top XX Applications" and ItemCount 10 this yields "Top 10
				// Applications"; with an unlimited count "Top XX" is removed, leaving "
				// Applications" with its leading space.
				var title = (Descriptor.Parameters.IsUnlimitedItemCount) ? Title.Replace("Top XX", String.Empty) 
						: Title.Replace("XX", Descriptor.Parameters.ItemCount.ToString());

				return title;

			}
		}

		public override string SubTitle
		{
			get 
			{
				if (Resource == null)
					return string.Empty;

				string dataUnits = ChartDU.GetDataUnitsText(Descriptor.Parameters.ChartDataUnit, Descriptor.ChartDataUnitTexts);
				// Interface utilization needs an interface; for a net object without one, the
				// bit-rate unit text is shown instead.
				if (Descriptor.Parameters.NetObject != null && Descriptor.Parameters.NetObject.Interface == null &&
					Descriptor.Parameters.ChartDataUnit == ChartDU.ChartDataUnit.InterfaceUtilization)
				{
					dataUnits = ChartDU.GetDataUnitsText(ChartDU.ChartDataUnit.BitRate, Descriptor.ChartDataUnitTexts);
				}
				// The result is flow direction, a comma, and the period title, plus the data units
				// only for an area chart in Chart style.
				string subtitle = FlowDirectionFilter.GetFlowDirectionTitle(Descriptor.Parameters.Filters.Ingress, Descriptor.Parameters.Filters.Egress)
					+ Resources.Separator_Comma + FiltersHelper.PeriodFilterUi(Descriptor.Parameters.Filters).PeriodNameTitle
					+ ((Descriptor.Parameters.ChartType == ChartType.Area && Descriptor.Parameters.ChartStyle == ChartStyle.Chart) ? Resources.Separator_Comma + dataUnits : "");  // don't display for pie chart - no dataunits
				return subtitle;
			}
		}

		private bool IsInterface
		{
			get { return Descriptor.Parameters.NetObject.Interface != null; }
		}

	    public virtual bool DataSupported { get { return true; } }

		#endregion

		#region public methods

		protected override void OnInit(EventArgs e)
		{
			// Must come first: every later step here reads Descriptor.Parameters.
			InitDescriptor(true);

			// default values for old (v3.6 beta version) resources in database
			if (!Resource.Properties.ContainsKey("ChartType") || !Resource.Properties.ContainsKey("ChartName"))
				Resource.Properties["ChartName"] = Descriptor.Parameters.ChartType == ChartType.Area ? "NTA_AreaChart" : "NTA_PieChart";

			HandleInit(ChartContainer.ChartContainer);

            // For unsupported data the chart is hidden and the descriptor's message is shown in
            // its place, while the rest of initialization still runs.
            if (!DataSupported)
            {
                ChartContainer.ChartContainer.Visible = false;
                ChartContainer.MessageContainer.Controls.Add(new LiteralControl(Descriptor.NotSupportedMessage));
            }

			if (Descriptor.Parameters.ChartStyle == ChartStyle.NoChart)
			{
				// NoChart keeps the placeholder in the page but hides it with display:none.
				ChartPlaceHolder.Style.Add(HtmlTextWriterStyle.Display, "none");
			}

			if (!IsPostBack)
            {
                this.asyncResultKey = Guid.NewGuid();
            }

			// Set before base.OnInit so the base initialization sees this zoom value.
			InitialZoom = "thisYear";
			base.OnInit(e);


			ChartContainer.OwnerResource = this;
        }

		/// <summary>
		/// Each call replaces Descriptor with a fresh one from the subclass and rebuilds its
		/// parameters from the current resource properties.
		/// </summary>
		public void InitDescriptor(bool fillNetObjectAndFilters)
		{
			Descriptor = GetDescriptor();

			var properties = new TopResourceProperties(this.Resource.Properties);
			var parameters = GetResourceParameters(Descriptor, properties, fillNetObjectAndFilters);
			Descriptor.Parameters = parameters;
		}

		/// <summary>
		/// Subclasses override this to supply their own parameters type.
		/// </summary>
		protected virtual TopResourceParameters GetResourceParameters(TopResourceDescriptor descriptor,
			TopResourceProperties properties, bool fillNetObjectAndFilters)
		{
			return new TopResourceParameters(this, descriptor, properties, fillNetObjectAndFilters);
		}

		#endregion

		#region private methods

	    private bool IsNode { get { return Descriptor.Parameters.NetObject.Filters.NetflowSource is NodeFilter; } }

	    protected override void OnLoad(EventArgs e)
		{
			log.DebugFormat("OnLoad Enter. ResourceID={0}, IsPostBack={1}", Resource.ID, IsPostBack);

			base.OnLoad(e);

			// Hiding does not stop the method, so data binding still happens unless an upgrade is
			// running.
			if (!Descriptor.Parameters.IsAllowed)
			{
				log.Debug("Resource is not allowed, hiding.");
				Visible = false;
			}

			// While an upgrade runs no query is started, so nothing is registered under
			// asyncResultKey for this request.
			if (UpgradeDAL.IsUpgradeRunning)
			{
				log.Debug("Upgrade is running, no data will be loaded.");
				return;
			}

			if (!IsPostBack)
			{
				this.DataBindPrivate();
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			OverrideCoreDetachResourceAutoRefresh();
		}

	    private void OverrideCoreDetachResourceAutoRefresh()
	    {
			// Only pages that are resource containers get their refresh tag adjusted.
			if (!(Page is IResourceContainer))
				return;
			
			// look in header for meta tag
			HtmlMeta curRefreshMetaTag = null;
			foreach (var c in Page.Header.Controls)
			{
				if (c is HtmlMeta)
				{
					HtmlMeta meta = c as HtmlMeta;
					// Equals is case-sensitive, so only a tag whose HttpEquiv is exactly "REFRESH"
					// is found, and only the first such tag is used.
					if (meta.HttpEquiv.Equals("REFRESH"))
					{
						curRefreshMetaTag = meta;
						break;
					}
				}
			}

			// set refresh to GlobalSettingsDALCached.AutoRefreshSeconds
			if (curRefreshMetaTag != null)
			{
				// With AutoRefreshSeconds of 300 the content becomes "300; URL='<current request
				// URL>'".
				if (GlobalSettingsDALCached.AutoRefreshEnabled)
					curRefreshMetaTag.Content = String.Format("{0}; URL='{1}'", GlobalSettingsDALCached.AutoRefreshSeconds, Request.Url.ToString());
				else
					// autorefresh is disabled, so we clean-up the <meta refresh...
					Page.Header.Controls.Remove(curRefreshMetaTag);
			}
	    }

		/// <summary>
		/// The profile value is cast directly to bool.
		/// </summary>
		protected override bool AllowCustomization { get { return (bool)HttpContext.Current.Profile.GetPropertyValue("AllowCustomize"); } }

		protected override IEnumerable<string> GetElementIdsForChart()
		{
			var result = new List<string>();

			if (!IsPostBack)	// When LoadOnDemand code is triggering RefreshTimer, wee do not want to trigger LoadOnDemand logic in chart.
			{
				result.Add("AsyncResultKey:" + asyncResultKey);
			}

			return result;
		}

		private void DataBindPrivate()
		{
			if (!IsPostBack)
			{
				// The id is stored in Page.Items, so every resource on the same page request
				// shares one Guid while separate requests get different ones.
				var pageUniqueIDItemKeyName = @"NetFlowCoreChartsPageUniqueID";
				Guid pageID;
				if (Page.Items.Contains(pageUniqueIDItemKeyName))
				{
					pageID = (Guid)Page.Items[pageUniqueIDItemKeyName];
				}
				else
				{
					pageID = Guid.NewGuid();
					Page.Items.Add(pageUniqueIDItemKeyName, pageID);	// To distinguish different pages, we need Guid per page.
				}

				// DisableProgressiveLoading is passed here in addition to the arguments GetData
				// uses.
				var asyncResultFromDAL = Descriptor.DAL.BeginGetReportCoreCharts(
							Descriptor.Parameters.Filters,
							Descriptor.Parameters.ItemCount,
							Descriptor.Tx,
							Descriptor.Rx,
							Descriptor.Parameters.IncludeTotalTraffic,
							Descriptor.Parameters.IncludeChartArea,
							Descriptor.Parameters.DisableProgressiveLoading
						);
				var pageLoadStat = new AsyncResourceResult.PageLoadStat(pageID, Page.Request.Url.ToString(),
					 Page.Title, DateTime.Now);

				// The DAL handle is wrapped with the descriptor and page statistics, then stored
				// under this instance's key.
				var asyncResult = new AsyncResourceResult(asyncResultFromDAL, Descriptor, pageLoadStat);

		    	AsyncResultManagerCoreChart.Instance.AddResult(asyncResult, this.asyncResultKey);
			}
		}

        /// <summary>
        /// Runs the same report query as DataBindPrivate, but through GetReport, returning the
        /// ReportingDS directly with no progressive-loading flag and no registration.
        /// </summary>
        private ReportingDS GetData()
        {
            return Descriptor.DAL.GetReport(
					Descriptor.Parameters.Filters,
					Descriptor.Parameters.ItemCount,
					Descriptor.Tx,
					Descriptor.Rx,
					Descriptor.Parameters.IncludeTotalTraffic,
					Descriptor.Parameters.IncludeChartArea);
		}

		#endregion
	}
}
