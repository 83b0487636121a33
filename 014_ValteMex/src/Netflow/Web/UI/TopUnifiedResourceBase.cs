/*
 * Shared base for NetFlow "top" resources. Subclasses supply the filter prefix, captions, icons
 * and a TopReportContainer that holds the error, report and loading controls; OnInit sets this
 * resource as the container's Owner. The base builds the editor URL and a drill-down link for each
 * item, choosing the link by resource type first and view type second. It decides visibility from
 * whether the node or interface has carried NetFlow traffic, restores the flow direction from
 * session, and serves top, detail and pie data from DAL over DataSource. Link builders work on
 * copies of the current filters so the resource's own filters stay unchanged.
 */
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Web.Chart2;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Web.Reporting.Filters;
using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.Charting;
using ValteMex.Orion.Web.DAL;
using ValteMex.Orion.Web.UI;
using System;
using System.Data;
using System.Linq;
using System.Net.Sockets;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace ValteMex.Netflow.Web.UI
{
    public abstract class TopUnifiedResourceBase : TopResourceBase
	{
		private static readonly Log log = new Log();

		private const string RESOURCE_EDIT_PATH = "/Orion/TrafficAnalysis/Editors/ReportEdit.aspx";

		#region interfaceies

		// Unified interface

		public abstract string KeyName { get; }

		/// <summary>
		/// Filter prefix used both to build an item filter as Prefix:key and to name the filter
		/// that AdjustFilter strips.
		/// </summary>
		public abstract string Prefix { get; }

        // Top type specific interface

		public abstract string ItemDisplayName { get; }

		public abstract string ReportViewType { get;}

		public abstract string GetItemCaption(object key);

        public abstract string GetItemIconPath(object key);

		public abstract string SummaryViewKey { get; }

        protected abstract ITopReportContainer TopReportContainer { get; }

		#endregion

		#region virtual properties

		public virtual bool HideLinks { get { return false; } }

		public virtual string CustomColumnCaption { get { return ""; } }

		public virtual string CustomColumnDataName { get { return ""; } }

		public virtual Chart.DataTypes AxeYDataType { get { return Chart.DataTypes.Bytes; } }

		/// <summary>
		/// Overridden by subclasses that cannot show their data, for example the endpoint-centric
		/// base on IPv6 nodes.
		/// </summary>
		public virtual bool DataSupported { get { return true; } }

		public virtual string NotSupportedMessage { get { return "Data not supported."; } }

        public virtual bool AppendPercents { get { return true; } }

        public virtual bool HidePercentOfTotalTrafficOption { get { return false; } }

        public virtual bool HidePercentOfInterfaceSpeedOption { get { return false; } }

		#endregion

		/// <summary>
		/// Default keeps the key as it is.
		/// </summary>
		public virtual object ModifyKeyForItemLink(object key)
		{
			return key;
		}

        public override string EditURL
        {
            get
            {
                string url = UIHelper.FormatEditUrl(RESOURCE_EDIT_PATH, Resource.ID, DefaultAreaType);
                // HideMaxMessages is the inverse of AllowEditItemCount. ViewTimePeriod is the
                // global default detail period when no INetObjectProvider is present, and the
                // current filter's period otherwise.
                url += String.Format("&HideMaxMessages={0}&HelpLinkFragment={1}&ViewTimePeriod={2}",
                    (!AllowEditItemCount).ToString(),
                    HelpLinkFragment,
                    ((GetInterfaceInstance<INetObjectProvider>() == null) ? TimePeriodUiFilter.Parse(GlobalSettingsDALCached.DefaultDetailTimePeriod) : GetFilters.PeriodFilter).FilterID);
                
                return url;
            }
        }

        public string GetLinkTarget(object key, object summaryViewKey)
        {
            TopResourceBase.ResourceType resourceType = GetResourceType();

            TopResourceBase.ViewType viewType = GetViewType();

            // Resource type is checked before view type, so endpoint-centric and CBQoS resources
            // use their own link whatever the view type.
            if (resourceType == TopResourceBase.ResourceType.EndpointCentric)
            {
                // The filters are re-parsed from the current filter ID, so adding the item filter
                // in GetSummaryLink leaves GetFilters untouched.
                UniversalFilterCollection collection = FiltersHelper.CreateUniversalFilterCollection(GetFilters.FilterID);
                return GetSummaryLink(collection, key, summaryViewKey);
            }
            else if (resourceType == TopResourceBase.ResourceType.CBQoS)
            {
                // AdjustFilter removes this resource's own prefix filter, so the key sits before
                // the semicolon and the remaining filters after it, e.g. Prefix "P" and key 80
                // give NetObject=P:80;<other filters>.
                return String.Format("/Orion/TrafficAnalysis/NetflowCBQoSDetails.aspx?NetObject={0}:{1};{2}", Prefix, key, this.AdjustFilter(this.GetFilters as FilterCollection, this.Prefix));
            }
            else if (viewType == TopResourceBase.ViewType.NetFlowInterface || viewType == TopResourceBase.ViewType.OrionInterface)
            {
                // Interface and node details prepend "N" to the prefix, so Prefix "P" gives
                // NetObject=NP:80;<other filters>.
                return String.Format( "/Orion/TrafficAnalysis/NetflowInterfaceDetails.aspx?NetObject=N{0}:{1};{2}", Prefix, key, this.AdjustFilter(this.GetFilters as FilterCollection, this.Prefix));
            }
            else if (viewType == TopResourceBase.ViewType.NetFlowNode || viewType == TopResourceBase.ViewType.OrionNode)
            {
                return String.Format("/Orion/TrafficAnalysis/NetflowNodeDetails.aspx?NetObject=N{0}:{1};{2}", Prefix, key, AdjustFilter(this.GetFilters as FilterCollection, this.Prefix));
            }
            else if (viewType == TopResourceBase.ViewType.Summary)
            {
                // Cloned because GetSummaryLink modifies the collection it receives; the cast
                // requires the summary view's filters to be a UniversalFilterCollection.
                UniversalFilterCollection collection = (UniversalFilterCollection)((ICloneable)this.GetFilters).Clone();
                return GetSummaryLink(collection, key, summaryViewKey);
            }
            else
            {
                log.WarnFormat("Unknown resource/view type. ResourceType='{0}', ViewType='{1}'.", resourceType, viewType);
                // A null target makes GetRootLink render the description as plain text.
                return null;
            }

        }

        private string GetSummaryLink(UniversalFilterCollection filters, object key, object summaryViewKey)
        {
            // If the collection already holds a filter of the same type, the new key's ID is
            // included into it unless already present; otherwise the new filter is added. For
            // example, an existing filter for key 5 plus key 80 yields one filter covering both.
            INetflowFilter prefixFilter = FiltersParser.Instance.CreateFilter(Prefix + ":" + key, FiltersNameProvider.Instance);
            INetflowFilter existedPrefixFilter = filters.FirstOrDefault(f => f.GetType() == prefixFilter.GetType());
            if (existedPrefixFilter != null)
            {
                if (!existedPrefixFilter.FilterIDs.Contains(prefixFilter.FilterIDs[0]))
                    existedPrefixFilter.Include(prefixFilter.FilterIDs);
            }
            else
            {
                filters.Add(prefixFilter);
            }
            // The summary link carries the serialized ID of the changed collection after NSF:.
            return string.Format("/Orion/View.aspx?ViewKey={0}&NetObject=NSF:{1}", summaryViewKey, filters.FilterID);
        }

        private string AdjustFilter(FilterCollection filterCollection, string filterPrefix)
        {
            if (filterCollection == null)
                throw new ArgumentNullException("filterCollection");

            // Remove expects the prefix in its colon form; working on a clone keeps the caller's
            // collection unchanged.
            string filterPrefixWithColon = FiltersParser.Instance.AddColon(filterPrefix);
            FilterCollection collection = filterCollection.Clone() as FilterCollection;
            collection.Remove(filterPrefixWithColon);
            return collection.FilterID;                        
        }

		public virtual string GetRootLink(object description, object key, object summaryViewKey)
        {
            string target = GetLinkTarget(key, summaryViewKey);

            string tag;
            if (string.IsNullOrEmpty(target))
            {
                tag = string.Format("{0}", description);
            }
            else
            {
                // With a target the description becomes the text of an anchor, e.g. <a
                // href='/Orion/...'>name</a>.
                tag = string.Format("<a href='{0}'>{1}</a>", target, description);
            }

            return tag;

        }

        protected override bool ContainsData()
        {
            DAL.GetDetailReportTable(DataSource);
            DataTable tb = DAL.GetDetailTable(DataSource);
            // Data exists when the detail table for the current DataSource has at least one row.
            return tb.Rows.Count > 0;
        }

		protected override bool IsAllowed()
		{
            // With no object or only summary filters the resource is always shown. The interface
            // is checked before the node, so an interface object is judged only by its own
            // traffic.
            if (((NetObject == null) || (NetObject is NetflowSummaryFilters)))
                return true;

            if (NetObject.Interface != null)
                return (new AllNetflowSourcesDAL().HasInterfaceHadNetFlowTraffic(NetObject.Interface.InterfaceID));

            if (NetObject.Node != null)
                return (new AllNetflowSourcesDAL().HasNodeHadNetFlowTraffic(NetObject.Node.NodeID));

            return base.IsAllowed();
		}

		#region session

		protected override void ReadSession(HttpSessionState session)
		{
			// The session key is built through GetSessionStr; when it is missing the direction
			// becomes NotSet and nothing else is read.
			if (session[GetSessionStr("FlowDirection")] == null)
			{
				FlowDirection = ChartFD.ChartFlowDirection.NotSet;
				log.DebugFormat("FlowDirection key not present in session. Setting FD to NotSet.");
				return;
			}

			string fd = session[GetSessionStr("FlowDirection")].ToString();
			log.DebugFormat("GetSessionStr for FlowDirection  = '{0}'.", GetSessionStr("FlowDirection"));
			log.DebugFormat("Reading from Session FlowDirection value = '{0}'.", fd);

			// An unknown name is only logged; ChartFD.Parse still runs on it, and its result sets
			// FlowDirection.
			if (!Enum.GetNames(typeof (ChartFD.ChartFlowDirection)).Contains(fd))
				log.ErrorFormat("Unknown flow direction session setting key: {0}", fd);

			FlowDirection = ChartFD.Parse(fd);
		}

		#endregion

		protected override Control ErrorControl
		{
			get { return this.TopReportContainer.ErrorControl;}
		}

		protected override Control ReportControl
		{
			get { return TopReportContainer.ReportControl; }
		}

		protected override Control LoadingControl
		{
			get { return TopReportContainer.LoadingControl; }
		}

		public DataTable GetTopTable(ReportingDS ds)
		{
			return DAL.GetTopTable(ds);
		}

		public DataTable GetDetailTable(ReportingDS ds)
		{
			return DAL.GetDetailTable(ds);
		}

        public object GetPieData()
        {
            if (DataSource != null)
            {
                // Works on a copy so the table returned by DAL keeps its rows and columns.
                DataTable table = this.GetTopTable(DataSource).Copy();
                
                // Strip out node IDs, because we want Interface data only.
                foreach (DataRow row in table.Select("NodeID IS NOT NULL"))
                    table.Rows.Remove(row);

                // Both columns must be present, or Remove throws ArgumentException.
                table.Columns.Remove("NodeID");
                table.Columns.Remove("InterfaceID");

                // A new table of the same runtime type is loaded from the trimmed rows and then
                // accepted, so every row it holds ends in the Unchanged state.
                DataTable clone = (DataTable)Activator.CreateInstance(table.GetType());
                using (DataTableReader reader = new DataTableReader(table))
                {
                    clone.Load(reader, LoadOption.Upsert);
                    clone.AcceptChanges();
                }

                return clone;
            }
            
            return null;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The container gets its owner only after base initialization has finished.
            TopReportContainer.Owner = this;
        }
	}
}
