using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI;
using ValteMex.Orion.NPM.Web;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Strings;
using Valtemex.NetFlow.Common.Extensions;

namespace ValteMex.Netflow.Web.UI
{
    /// <summary>
    /// Subclasses supply the error, report and loading controls, the edit URL and the DAL. This
    /// class switches the visibility of those three controls as binding moves through its states.
    /// </summary>
    public abstract class TopResourceBase : BaseResourceControl
    {
        /// <summary>
        /// GetViewType returns one of these values. ChartType uses the result to choose between the
        /// summary and the detail default chart style.
        /// </summary>
        public enum ViewType
        {
            Unknown,
            NetFlowNode,
            NetFlowInterface,
            OrionInterface,
            OrionNode,
            Summary
        }

        /// <summary>
        /// Subclasses report their kind through GetResourceType. EndpointCentric makes GetViewType
        /// return NetFlowNode without looking at any provider.
        /// </summary>
        public enum ResourceType
        {
            Unknown,
            CBQoS,
            EndpointCentric
        }

        private static readonly Log _log = new Log();
        /// <summary>
        /// When ItemCount equals -1, DisplayTitle removes "Top XX" from the title instead of
        /// putting a number in its place.
        /// </summary>
        protected const int UNLIMITED_ITEM_COUNT = -1;

        /// <summary>
        /// Passed as the fallback to GetIntProperty("MaxMessages") in ItemCount. Subclasses can
        /// change it through DefaultItemCount.
        /// </summary>
        private int _defaultItemCount = 5;
        private bool _allowEditItemCount = true;
        /// <summary>
        /// NetObject fills this field on first access. A null result is not remembered, so every
        /// later access tries the whole lookup again.
        /// </summary>
        private NetflowObject _cachedObject;
        /// <summary>
        /// Built lazily the first time NetObjectReportParameters is read, from the NetObject's
        /// interface and flow direction. It is not rebuilt afterwards.
        /// </summary>
        private NetObjectReportParameters _netObjectReportParameters;
        /// <summary>
        /// OnInit sets this from IsAllowed. OnLoad reads it and hides the control before any
        /// binding when it is false.
        /// </summary>
        private bool _isAllowed;
        /// <summary>
        /// Set only when OnInit creates its own UpdatePanel. DoUpdate calls Update on it directly
        /// instead of searching the parent chain.
        /// </summary>
        private UpdatePanel _pnl;
        /// <summary>
        /// Backing field for FlowDirection. The setter compares against it, so assigning the
        /// current value again has no effect.
        /// </summary>
        private ChartFD.ChartFlowDirection _flowDirection;

        protected abstract System.Web.UI.Control ErrorControl { get; }
        protected abstract System.Web.UI.Control ReportControl { get; }
        protected abstract System.Web.UI.Control LoadingControl { get; }

        public abstract override string EditURL { get; }
        protected abstract Reporting.ReportingDAL.ReportingDALBase DAL { get; }
        protected TopResourceBase()
        {
        }

        #region Progress Bar Event Handling

        /// <summary>
        /// Handler for the loading UI's CancelAll event, wired in OnInit. It asks the host to
        /// cancel every resource, not only this one.
        /// </summary>
        private void OnCancelAll(object sender, EventArgs e)
        {
            AjaxHost.CancelAll();
        }

        /// <summary>
        /// Handler for the loading UI's Cancel event. It cancels this resource on the host and then
        /// runs FinishDataBinding, which sees the cancelled state and shows the loading control in
        /// cancelled mode. Any failure is only logged at debug level.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {
            try
            {
                AjaxHost.Cancel(Resource.ID);
                FinishDataBinding();
            }
            catch (Exception ex)
            {
                _log.DebugFormat("Caught exception during Cancel event: {0}", ex);
            }
        }
        #endregion

        /// <summary>
        /// Used when async binding is off or inline rendering is requested. The report is shown and
        /// the error hidden before the fetch, so a successful fetch leaves the report visible. A
        /// no-data InvalidOperationException hides the whole resource, and any other exception
        /// shows the error control.
        /// </summary>
        private void DoSynchronousDataBind()
        {
            try
            {
                ErrorControl.Visible = false;
                ReportControl.Visible = true;
                DataSource = GetData();
                base.DataBind();
            }
            catch (InvalidOperationException ex)
            {
                ResolveInvalidOperationExpcetionDuringBind(ex);
            }
            catch (Exception e)
            {
                ShowError(e);
            }
        }

        /// <summary>
        /// Runs a report with the caller's filters and count, without total traffic or chart area,
        /// and narrowed by topKey and viewID. It returns only the top table and leaves DataSource
        /// and control visibility untouched.
        /// </summary>
        public DataTable GetTopDataForTopKey(IFilterCollection filters, string topKey, int? viewID, int topCount)
        {
            return DAL.GetTopTable(DAL.GetReport(filters, topCount, Tx, Rx, false, false, topKey, viewID));
        }

        /// <summary>
        /// Synchronous counterpart of BeginGetDataResult, built from the same instance settings:
        /// filters, ItemCount, Tx, Rx, total traffic and chart area.
        /// </summary>
        private ReportingDS GetData()
        {
            return DAL.GetReport(GetFilters, ItemCount, Tx, Rx, IncludeTotalTraffic, IncludeChartArea);
        }

        /// <summary>
        /// Records the start time on the host before starting the asynchronous report. The
        /// arguments are the same ones GetData uses, so async and sync binding request the same
        /// report.
        /// </summary>
        private IAsyncNTAResult BeginGetDataResult()
        {
            AjaxResourceHost.GetCurrent(Page).RenderStarted = DateTime.Now; //Sets time stamp when asynchronious call is 
            return DAL.BeginGetReport(GetFilters, ItemCount, Tx, Rx, IncludeTotalTraffic, IncludeChartArea);
        }

        /// <summary>
        /// Detects the no-data case from the exception's message text alone. If that message
        /// changes, those errors show the error control instead of hiding the resource.
        /// </summary>
        private bool IsNoDataForNodeException(InvalidOperationException e)
        {
            return e.Message.Contains("No information found for NodeID");
        }

        #region Error handling

        /// <summary>
        /// A node without data hides the whole resource instead of showing an error. Every other
        /// InvalidOperationException goes to ShowError.
        /// </summary>
        private void ResolveInvalidOperationExpcetionDuringBind(InvalidOperationException e)
        {
            if (IsNoDataForNodeException(e))
            {
                // Don't spam the user with errors for resources which don't have data
                Visible = false;
            }
            else
            {
                ShowError(e);
            }
        }

        /// <summary>
        /// Logs at Info level and swaps the report for the error control. It leaves LoadingControl
        /// and HasError unchanged.
        /// </summary>
        private void ShowError(Exception e)
        {
            _log.InfoFormat("Error in DataBind: {0}", e);
            ErrorControl.Visible = true;
            ReportControl.Visible = false;
        }
        #endregion

        #region Request/Session handling

        /// <summary>
        /// Reads the postback target and argument and acts only when the target is the host update
        /// panel or contains this resource's ID. An argument that names a chart type, data unit or
        /// flow direction is written to this resource's session keys. OnInit calls this with
        /// removeRequest false and OnLoad with true. In the second call any non-empty argument for
        /// this resource drops the pending async request and unregisters the resource, so
        /// DataBindPrivate starts a fresh query with the new settings.
        /// </summary>
        private void UpdateFromJS(bool removeRequest)
        {
            string eventArgument = Request["__EVENTARGUMENT"];
            string eventTarget = Request["__EVENTTARGET"];
            if (eventTarget == null || eventTarget == string.Empty)
            {
                return;
            }

            bool isCorrectHost = false;
            // A case-insensitive exact match on the host panel name, or a substring match of the
            // resource ID anywhere in the target.
            if (String.Compare("AjaxHostUpdatePanel", eventTarget, StringComparison.InvariantCultureIgnoreCase) == 0 ||
                eventTarget.Contains(Resource.ID.ToString()))
            {
                isCorrectHost = true;
            }

            if (!string.IsNullOrEmpty(eventArgument))
            {
                if (isCorrectHost)
                {
                    // The session stores the Description() text, not the enum name. The ChartType
                    // getter reads it back by comparing it against fixed descriptive strings.
                    if (String.Compare(eventArgument, ChartType.Pie2D.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        Session[GetSessionStr("ChartType")] = ChartType.Pie2D.Description();
                    }
                    else if (String.Compare(eventArgument, ChartType.Pie3D.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        Session[GetSessionStr("ChartType")] = ChartType.Pie3D.Description();
                    }
                    else if (String.Compare(eventArgument, ChartType.Area.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        Session[GetSessionStr("ChartType")] = ChartType.Area.Description();
                    }
                    else if (Enum.GetNames(typeof(ChartDU.ChartDataUnit)).Contains(eventArgument))
                    {
                        Session[GetSessionStr("DataUnits")] = eventArgument;
                        Session[GetSessionStr("ChartType")] = ChartType.Area.Description();
                    }
                    else if (Enum.GetNames(typeof(ChartFD.ChartFlowDirection)).Contains(eventArgument))
                    {
                        // The flow direction is stored as its enum name. Nothing in this class
                        // reads it back, so a subclass's ReadSession can pick it up.
                        _log.DebugFormat("Writing to session FlowDirection = '{0}'.", eventArgument);
                        Session[GetSessionStr("FlowDirection")] = eventArgument;
                    }

                    // Only when a matching argument was present. An argument that hit none of the
                    // branches still triggers the removal.
                    if (removeRequest)
                    {
                        AsyncResultManager.RemoveRequest(GetAsyncKey());
                        AjaxHost.UnregisterResource(Resource.ID);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Client ID of the UpdatePanel that AjaxPanel finds among this control and its ancestors.
        /// </summary>
        public string AjaxPanelClientID { get { return AjaxPanel.ClientID; } }

        /// <summary>
        /// Calls AjaxResourceHost.GetCurrent on every access and turns any exception into null.
        /// Every user of this property checks for null or relies on the host having been added in
        /// OnInit.
        /// </summary>
        private AjaxResourceHost AjaxHost
        {
            get
            {
                try
                {
                    return AjaxResourceHost.GetCurrent(Page);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The key that links this resource to its entry in AsyncResultManager comes from the host,
        /// so without a host no key can exist and the method throws instead.
        /// </summary>
        private object GetAsyncKey()
        {
            if (AjaxHost == null)
            {
                throw new InvalidOperationException
                    ("Async key unavailable when page does not contain an AjaxResourceHost.");
            }
            return AjaxHost.GetKey(Resource.ID);
        }

        /// <summary>
        /// Walks from this control up through its parents and matches on the exact full type name,
        /// ignoring case. Subclasses of UpdatePanel are therefore not matched, and a panel that
        /// OnInit added as a child is never found here.
        /// </summary>
        private UpdatePanel AjaxPanel
        {
            get
            {
                for (Control ctl = this; ctl != null; ctl = ctl.Parent)
                {
                    if (ctl.GetType().FullName.Equals("System.Web.UI.UpdatePanel", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return ctl as UpdatePanel;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Refreshes the conditional panel so asynchronous postbacks redraw this resource. It
        /// prefers the panel created in OnInit; otherwise it finds an enclosing UpdatePanel and
        /// calls its Update through reflection. Without either it only logs.
        /// </summary>
        private void DoUpdate()
        {
            if (_pnl != null)
            {
                _pnl.Update();
                return;
            }
            for (Control ctl = this; ctl != null; ctl = ctl.Parent)
            {
                if (ctl.GetType().FullName.Equals("System.Web.UI.UpdatePanel", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    Type type = ctl.GetType();
                    // Takes the first public method named Update and calls it with no arguments,
                    // so the method found has to be parameterless.
                    MethodInfo mi = type.GetMethods().Where(method => method.Name == "Update").FirstOrDefault();
                    mi.Invoke(ctl, null);
                    return;
                }
            }
            _log.DebugFormat("Resource {0} is not in UpdatePanel", Resource.ID);
        }

        /// <summary>
        /// Parsed from the request value "InlineRendering". A missing or unparsable value counts as
        /// false, which leaves async binding available.
        /// </summary>
        private bool InlineRendering
        {
            get
            {
                bool inlineRendering = false;
                if (bool.TryParse(Page.Request["InlineRendering"], out inlineRendering))
                {
                    return inlineRendering;
                }
                return false;
            }
        }

        /// <summary>
        /// The setter does nothing while NetObject is null or when the value has not changed.
        /// </summary>
        protected ChartFD.ChartFlowDirection FlowDirection
        {
            get { return _flowDirection; }

            set
            {
                if (NetObject != null)
                {
                    if (_flowDirection != value)
                    {
                        _flowDirection = value;
                        // Only a direction other than Both reaches the filters, so setting Both
                        // later leaves the earlier ingress/egress flags in place. The filters also
                        // change only on an Orion master page or a detached view URL, while
                        // _flowDirection is updated in every case.
                        if (_flowDirection != ChartFD.ChartFlowDirection.Both)
                        {
                            if (UIHelper.IsOrionMasterPage(Page.MasterPageFile) || UIHelper.IsDetached(Request.Url.AbsoluteUri))
                            {
                                bool ingress, egress;
                                ChartFD.SetNetObjectFilter(_flowDirection, out ingress, out egress);
                                NetObject.Filters.SetFlowDirection(ingress, egress);
                            }
                        }
                        _log.DebugFormat(
                            "NetObject flow direction setup. filters.Ingress={0}, filters.Egress={1}",
                            NetObject.Filters.Ingress,
                            NetObject.Filters.Egress);
                    }
                }
            }
        }

        #region FinishDataBinding

        /// <summary>
        /// Takes the async result for this resource and decides what the UI shows. It returns true
        /// only when the query has completed, or when an exception occurred. DataBindPrivate marks
        /// the resource finished on the host when this returns true, so an exception also ends the
        /// resource's async cycle.
        /// </summary>
        public bool FinishDataBinding()
        {
            _log.DebugFormat("FinishDataBinding Enter, ResourceID={0}", Resource.ID);

            bool cancelled = false;
            bool completed = false;
            bool resultExists = false;
            try
            {
                KeyValuePair<ReportingDS, int> result = new KeyValuePair<ReportingDS, int>();
                IAsyncNTAResult ntaResult = null;
                try
                {
                    // A cancelled result is not removed here. It only marks the host so later
                    // calls see Cancelled.
                    ntaResult = AsyncResultManager.GetResult(GetAsyncKey());
                    if (!ntaResult.IsCancelled)
                    {
                        completed = ntaResult.IsCompleted;
                        // RemoveResult takes the result out of the manager, and resultExists
                        // reports whether one was there, which can be a partial result from a
                        // query still running.
                        result = AsyncResultManager.RemoveResult(GetAsyncKey(), Resource.Name, out resultExists);
                    }
                    else
                    {
                        AjaxHost.SetCancelled(Resource.ID);
                        cancelled = true;
                    }
                }
                catch (KeyNotFoundException)
                {
                    AjaxHost.SetCancelled(Resource.ID);
                    cancelled = true;
                }

                // set cancel mode for status and report UI
                if (cancelled || Cancelled)
                {
                    ILoadingUI lui = LoadingControl as ILoadingUI;
                    if (lui != null)
                    {
                        lui.SetCancelled();
                    }
                    ReportControl.Visible = false;
                    ErrorControl.Visible = false;
                    LoadingControl.Visible = true;
                }
                else if (HasError)
                {
                    LoadingControl.Visible = false;
                    ReportControl.Visible = false;
                    ErrorControl.Visible = true;
                }
                else if (result.Key != null)
                {
                    if (resultExists || completed)
                    {
                        DataSource = result.Key;
                        ReportControl.Visible = true;
                        base.DataBind(true);
                    }
                }
                // set progress bar UI
                if (!completed && !cancelled && resultExists != false)
                {
                    ILoadingUI lui = LoadingControl as ILoadingUI;
                    if (lui != null)
                    {
                        lui.EnableProgressbar(ntaResult.IsProgressive, ntaResult.PercentageComplete);
                    }

                    LoadingControl.Visible = true;
                    ReportControl.Visible = false;
                    if (DataSource != null && ContainsData() && ReportControl is TopXXReportBase
                        && ChartStyle == ChartStyle.Chart)
                    {
                        ReportControl.Visible = true;
                        if (lui != null)
                        {
                            lui.AddStyle("top", "180px");
                            lui.AddStyle("margin-top", "-70px");
                            lui.AddStyle("z-index", "101");
                        }
                    }
                }
                else if (completed)
                {
                    LoadingControl.Visible = false;
                }

            }
            catch (Exception ex)
            {
                _log.Error("Caught exception in FinishDataBinding.", ex);
                HasError = true;
                ErrorControl.Visible = true;
                LoadingControl.Visible = false;
                ReportControl.Visible = false;
                DoUpdate();
                return true;
            }

            // Refreshes the panel only when something visible changed. A query still pending with
            // no result skips the refresh.
            if (resultExists || completed || cancelled || HasError)
            {
                DoUpdate();
            }
            return completed;
        }

        #endregion //FinishDataBinding

        #region Binding

        /// <summary>
        /// Set by synchronous binding or by FinishDataBinding. The progress stage checks it before
        /// showing a partial chart.
        /// </summary>
        public ReportingDS DataSource { get; set; }

        /// <summary>
        /// Set true only in FinishDataBinding's catch block, and nothing in this class clears it.
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Async binding needs both a host on the page and the global web setting. DataBindPrivate
        /// also requires that inline rendering is not requested.
        /// </summary>
        public bool UseAsyncBinding
        {
            get
            {
                return AjaxHost != null && GlobalSettingsDALCached.WebUseAsync;
            }
        }

        /// <summary>
        /// Finished, Pending and Cancelled all ask the host about this resource's ID and are false
        /// when there is no host.
        /// </summary>
        public bool Finished
        {
            get
            {
                return AjaxHost != null && AjaxHost.Finished(Resource.ID);
            }
        }

        public bool Pending
        {
            get
            {
                return AjaxHost != null && AjaxHost.Pending(Resource.ID);
            }
        }

        public bool Cancelled
        {
            get
            {
                return AjaxHost != null && AjaxHost.Cancelled(Resource.ID);
            }
        }
        #endregion //Binding

        #region Resource Customization

        /// <summary>
        /// Fills in the item count. For example "Top XX Endpoints" with ItemCount 10 becomes "Top
        /// 10 Endpoints". With ItemCount -1 it becomes " Endpoints", keeping the leading space.
        /// </summary>
        public sealed override string DisplayTitle
        {
            get
            {
                if (ItemCount == UNLIMITED_ITEM_COUNT)
                {
                    return base.Title.Replace("Top XX", "");
                }
                return base.Title.Replace("XX", ItemCount.ToString());
            }
        }

        /// <summary>
        /// Label set handed to ChartDU when turning the data unit into text. Overrides can supply
        /// their own wording.
        /// </summary>
        public virtual ChartDU.ChartDataUnitText ChartDataUnitTexts 
        { 
            get 
            { 
                return ChartDU.DefaultText; 
            } 
        }

        /// <summary>
        /// Builds "direction, period" and appends ", unit" only for an area chart in chart style.
        /// Interface utilization has no meaning without an interface, so a node-level object shows
        /// bit-rate units instead.
        /// </summary>
        public override string SubTitle
        {
            get
            {
                if (Resource == null) return string.Empty;

                string chartUnit = ChartDU.GetDataUnitsText(ChartDataUnit, ChartDataUnitTexts);
                if ((NetObject != null) && (NetObject.Interface == null) && ChartDataUnit == ChartDU.ChartDataUnit.InterfaceUtilization)
                    chartUnit = ChartDU.GetDataUnitsText(ChartDU.ChartDataUnit.BitRate, ChartDataUnitTexts);

                // Reads GetFilters, which throws when NetObject is null. A resource without a
                // NetObject therefore fails here, even though a null Resource is handled above.
                string flowDirectionTitle = FlowDirectionFilter.GetFlowDirectionTitle(GetFilters.Ingress, GetFilters.Egress);
                string reportDate = FiltersHelper.PeriodFilterUi(GetFilters).PeriodNameTitle;

                string subTitle = string.Format("{0}{1}{2}{3}", flowDirectionTitle, Resources.Separator_Comma, reportDate,
                    ChartStyle == ChartStyle.Chart && ChartType == ChartType.Area ? Resources.Separator_Comma + chartUnit : "");
                
                return subTitle;
            }
        }

        /// <summary>
        /// Passes the page's NetObject query value through unchanged, so the detached page resolves
        /// the same object.
        /// </summary>
        public override string DetachURL
        {
            get
            {
                return
                    string.Format("/Orion/TrafficAnalysis/DetachResource.aspx?ResourceID={0}&NetObject={1}",
                                  Resource.ID,
                                  Page.Request.QueryString["NetObject"]);
            }
        }

        #region NetObject

        /// <summary>
        /// Checks in order: endpoint-centric resources, a NetflowObject provider, then an
        /// INetObjectProvider. For the latter it looks first at a NetflowObject, then at Orion
        /// interface or node providers, then at a resource host. If none of them decides, the
        /// result is Unknown.
        /// </summary>
        public ViewType GetViewType()
        {
            if (GetResourceType() == ResourceType.EndpointCentric)
            {
                return ViewType.NetFlowNode;
            }
            else
            {
                INetflowObjectProvider netflowObjectProvider = GetInterfaceInstance<INetflowObjectProvider>();
                if (netflowObjectProvider != null)
                {
                    // A NetflowObject provider whose object has neither interface nor node returns
                    // Unknown without trying the other providers.
                    if (netflowObjectProvider.NetflowObject.Interface != null)
                        return ViewType.NetFlowInterface;
                    else
                        if (netflowObjectProvider.NetflowObject.Node != null)
                            return ViewType.NetFlowNode;
                }
                else
                {
                    INetObjectProvider netObjectProvider = GetInterfaceInstance<INetObjectProvider>();

                    if (netObjectProvider != null)
                    {
                        if (netObjectProvider.NetObject is NetflowObject)
                        {
                            // A filter set with no NetFlow source counts as Summary even when an
                            // interface or node is set. This test runs only when Filters is
                            // non-null.
                            if (((NetflowObject)netObjectProvider.NetObject).Filters != null
                                && ((NetflowObject)netObjectProvider.NetObject).Filters.NetflowSource == null)
                            {
                                return ViewType.Summary;
                            }
                            if (((NetflowObject)netObjectProvider.NetObject).Interface != null)
                                return ViewType.NetFlowInterface;
                            if (((NetflowObject)netObjectProvider.NetObject).Node != null)
                                return ViewType.NetFlowNode;
                        }

                        if (netObjectProvider is IInterfaceProvider)
                            return ViewType.OrionInterface;

                        if (netObjectProvider is INodeProvider)
                            return ViewType.OrionNode;

                        // On a resource host the object's type decides, and a missing object means
                        // the summary page.
                        if (netObjectProvider is ResourceHostControl)
                        {
                            if (netObjectProvider.NetObject is Interface)
                                return ViewType.OrionInterface;
                            if (netObjectProvider.NetObject is Node)
                                return ViewType.OrionNode;
                            if (netObjectProvider.NetObject == null)
                                return ViewType.Summary;
                        }
                    }
                }
            }
            return ViewType.Unknown;
        }

        /// <summary>
        /// The resource's stored "Period" value, falling back to the name of the summary or detail
        /// default period.
        /// </summary>
        protected string ResourceTimePeriod
        {
            get
            {
                string period = GetStringValue("Period", DefaultPeriodFilter.PeriodName);
                return period;
            }
        }

        /// <summary>
        /// When no explicit UsePeriodFromView value is stored, the fallback is the boolean that
        /// CompareTo returns for the resource period against the default period. Convert.ToBoolean
        /// throws FormatException for any stored string other than true or false.
        /// </summary>
        protected bool UsePeriodFromView
        {
            get
            {
                TimePeriodUiFilter period = TimePeriodUiFilter.Parse(ResourceTimePeriod);
                bool differentFromDefault = period.CompareTo(DefaultPeriodFilter);
                return Convert.ToBoolean(GetStringValue("UsePeriodFromView", differentFromDefault ? "true" : "false"));
            }
        }

        /// <summary>
        /// Reads NetObject. This does not recurse during NetObject's first resolution, because
        /// _cachedObject is already set by the time the period check there runs.
        /// </summary>
        private TimePeriodUiFilter DefaultPeriodFilter
        {
            get
            {
                if ((NetObject is NetflowSummaryFilters))
                {
                    return TimePeriodUiFilter.Parse(GlobalSettingsDALCached.DefaultSummaryTimePeriod);
                }
                return TimePeriodUiFilter.Parse(GlobalSettingsDALCached.DefaultDetailTimePeriod);
            }
        }

        /// <summary>
        /// Every report query and the SubTitle go through this property, so a missing NetObject
        /// surfaces as an InvalidOperationException. In the binding paths that exception is handled
        /// by ResolveInvalidOperationExpcetionDuringBind.
        /// </summary>
        public virtual IFilterCollection GetFilters
        {
            get
            {
                if (NetObject == null)
                {
                    throw new InvalidOperationException("NetObject can't be null in GetFilters method");
                }
                _log.DebugFormat("Getting filters. NetObject='{0}'", NetObject);
                return NetObject.Filters;
            }
        }

        /// <summary>
        /// The default Unknown lets GetViewType inspect the providers. Returning EndpointCentric
        /// skips them.
        /// </summary>
        protected virtual ResourceType GetResourceType()
        {
            return ResourceType.Unknown;
        }

        /// <summary>
        /// Decides whether to wait for a running query, start a new one or bind synchronously.
        /// GetAsyncKey throws when the page has no host.
        /// </summary>
        protected virtual void DataBindPrivate()
        {
            _log.DebugFormat("DataBindPrivate Enter, ResourceID={0}, Pending={1}, Finished={2}, Cancelled={3}", Resource.ID, Pending, Finished, Cancelled);

            object key = GetAsyncKey();
            _log.DebugFormat("ResourceID={0}, AsyncKey={1}", Resource.ID, key);
            // The host says finished but the manager no longer holds the result, so it was already
            // consumed and nothing is rebound.
            if (key != null && !AsyncResultManager.ExistResult(key) && Finished)
            {
                _log.WarnFormat("Unknown async key encoutered, exiting. ResourceID={0}", Resource.ID);
                return;
            }

            // A query is still running or its result is waiting. The report stays hidden and the
            // work is left to a later FinishDataBinding call.
            if (Pending || Finished || Cancelled)
            {
                if (AsyncResultManager.ExistResult(key))
                {
                    _log.DebugFormat("DataBindPrivate short exit, waiting on query to finish or have been already finished. ResourceID={0}", Resource.ID);
                    ReportControl.Visible = false;
                    return;
                }
            }

            if (UseAsyncBinding && !InlineRendering)
            {
                try
                {
                    var resourceID = Resource.ID;
                    IAsyncNTAResult ntaResult = BeginGetDataResult();
                    // The result is stored under a new Guid together with its interval count. The
                    // key the manager returns is what the host keeps for this resource.
                    object mkey = AsyncResultManager.AddResult(ntaResult, Guid.NewGuid(), ntaResult.IntervalsCount);
                    _log.DebugFormat("Registering async result, key={0}, ResourceID={1}", mkey, resourceID);
                    AjaxHost.RegisterResource(resourceID, mkey);
                    LoadingControl.Visible = true;
                    ReportControl.Visible = false;

                    // Checks right away in case the query has already finished or failed.
                    // Otherwise the resource stays in the loading state.
                    if (FinishDataBinding())
                    {
                        AjaxHost.SetFinished(resourceID);
                    }
                }
                catch (InvalidOperationException e)
                {
                    _log.DebugFormat("DataBindPrivate caught exception, ResourceID={0}, Exception: {1}", Resource.ID, e);
                    // Stale results are cleaned up for real failures but not for the no-data case.
                    // Both cases are then resolved exactly as in synchronous binding.
                    if (!IsNoDataForNodeException(e))
                    {
                        AsyncResultManager.CleanUp(AsyncResultManager.ActivityTimeout, false);
                    }
                    ResolveInvalidOperationExpcetionDuringBind(e);
                }
            }
            else
            {
                DoSynchronousDataBind();
            }
        }

        /// <summary>
        /// Returning false hides the resource and skips panel and host setup in OnInit.
        /// </summary>
        protected virtual bool IsAllowed()
        {
            return true;
        }

        /// <summary>
        /// Called in OnInit and OnLoad right after UpdateFromJS, so overrides see the session
        /// values that were just written.
        /// </summary>
        protected virtual void ReadSession(System.Web.SessionState.HttpSessionState session)
        {
            // we do not implement
        }

        /// <summary>
        /// Resolved once per instance. The order is: a NetflowView page, then an INetObjectProvider
        /// holding a NetflowObject, then an interface, node or resource-host provider.
        /// FlowDirection and the period override below change the filters of the stored object.
        /// </summary>
        public virtual NetflowObject NetObject
        {
            get
            {
                if (_cachedObject == null)
                {
                    NetflowView netflowView = this.Page as NetflowView;
                    if (netflowView != null)
                    {
                        this._cachedObject = netflowView.NetflowObject.Clone() as NetflowObject;
                    }
                    else
                    {
                        INetObjectProvider netObjectProvider = GetInterfaceInstance<INetObjectProvider>();
                        if (netObjectProvider != null)
                        {
                            if (netObjectProvider.NetObject is NetflowObject)
                            {
                                this._cachedObject = (netObjectProvider.NetObject as NetflowObject).Clone() as NetflowObject;
                            }
                            // Interface Details page (/Orion/Interfaces/InterfaceDetails.aspx?NetObject=I:7189)
                            else if (netObjectProvider is IInterfaceProvider)
                            {
                                try
                                {
                                    // Builds the identifier by putting "N" in front of the
                                    // provider's NetObjectID. Factory errors are logged and leave
                                    // the field null, so the next access tries again.
                                    this._cachedObject = NetObjectFactory.Create(string.Format("N{0}", (netObjectProvider as IInterfaceProvider).Interface.NetObjectID)) as NetflowObject;
                                    this._cachedObject = this._cachedObject.Clone() as NetflowObject;
                                }
                                catch (Exception ex)
                                {
                                    _log.ErrorFormat("NetObject exception: {0}.", ex);
                                    this._cachedObject = null;
                                }
                            }
                            // Node Details page (/Orion/NetPerfMon/NodeDetails.aspx?NetObject=N:123)
                            else if (netObjectProvider is INodeProvider)
                            {
                                try
                                {
                                    this._cachedObject = NetObjectFactory.Create(string.Format("N{0}", (netObjectProvider as INodeProvider).Node.NetObjectID)) as NetflowObject;
                                    this._cachedObject = this._cachedObject.Clone() as NetflowObject;
                                }
                                catch (Exception ex)
                                {
                                    _log.ErrorFormat("NetObject exception: {0}.", ex);
                                    this._cachedObject = null;
                                }
                            }
                            // This case is really Netflow Home Page (/Orion/Summary.aspx) 
                            else if (netObjectProvider is ResourceHostControl)
                            {
                                try
                                {
                                    if ((netObjectProvider as ResourceHostControl).NetObject != null)
                                    {
                                        this._cachedObject = NetObjectFactory.Create(string.Format("N{0}", (netObjectProvider as ResourceHostControl).NetObject.NetObjectID)) as NetflowObject;
                                        this._cachedObject = this._cachedObject.Clone() as NetflowObject;
                                    }
                                    else
                                    {
                                        this._cachedObject = NetflowSummaryView.GetDefaultSummaryFilter();
                                        this._cachedObject = this._cachedObject.Clone() as NetflowObject;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.DebugFormat("NetObject exception: {0}.", ex);
                                    this._cachedObject = NetflowSummaryView.GetDefaultSummaryFilter();
                                    this._cachedObject = this._cachedObject.Clone() as NetflowObject;
                                }
                            }
                        }
                    }

                    // Unless the resource follows the view's period, its own stored period
                    // replaces the period filter on the resolved object.
                    if (this._cachedObject != null && !this.UsePeriodFromView)
                    {
                        TimePeriodUiFilter period = TimePeriodUiFilter.Parse(ResourceTimePeriod);
                        this._cachedObject.Filters.PeriodFilter = period;
                        _log.DebugFormat("Get NetObject set custom resource time period, ResourceID={1}, FilterID={0}", this._cachedObject.Filters.FilterID, Resource.ID);
                    }
                }
                return this._cachedObject;
            }
        }

        /// <summary>
        /// First read in OnInit, which is also where NetObject is usually resolved for the first
        /// time.
        /// </summary>
        public NetObjectReportParameters NetObjectReportParameters
        {
            get
            {
                if (_netObjectReportParameters == null && NetObject != null)
                {
                    _netObjectReportParameters = new NetObjectReportParameters(NetObject.Interface, NetObject.Filters.FlowDirection);
                }
                return _netObjectReportParameters;
            }
        }

        /// <summary>
        /// Total traffic is also needed when the data unit is a percentage of total bytes.
        /// </summary>
        protected bool IncludeTotalTraffic
        {
            get
            {
                return DisplayTotalTraffic
                    || ChartDataUnit == ChartDU.ChartDataUnit.PercentOfTotalBytes;
            }
        }

        /// <summary>
        /// Chart area data is requested only for area charts shown in chart style.
        /// </summary>
        protected bool IncludeChartArea
        {
            get
            {
                return this.ChartStyle == ChartStyle.Chart && this.ChartType == ChartType.Area;
            }
        }

        /// <summary>
        /// Both directions default to true and are passed to every report request. Subclasses
        /// override Tx and Rx to limit direction.
        /// </summary>
        protected virtual bool Tx
        {
            get
            {
                return true;
            }
        }

        protected virtual bool Rx
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Read from the "MaxMessages" property with DefaultItemCount as fallback. The value -1
        /// means unlimited.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return this.GetIntProperty("MaxMessages", this.DefaultItemCount);
            }
        }

        /// <summary>
        /// Session text is checked first. If there is none, the stored "ChartType" property is
        /// used, defaulting to the summary or detail global style by view type, and matched by enum
        /// name. Anything else becomes Area. The choice is written back to session, so later reads
        /// take the first branch. For example, with no session entry on a summary view and a stored
        /// "Pie3D", the getter saves Pie3D's description and returns Pie3D.
        /// </summary>
        public virtual ChartType ChartType
        {
            get
            {
                string stringValue = string.Empty;
                if (Session[GetSessionStr("ChartType")] != null)
                {
                    stringValue = Session[GetSessionStr("ChartType")].ToString();
                    if (stringValue.Equals("2D Pie Chart", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return ChartType.Pie2D;
                    }
                    if (stringValue.Equals("3D Pie Chart", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return ChartType.Pie3D;
                    }
                    if (stringValue.Equals("Area Chart", StringComparison.InvariantCultureIgnoreCase))
                    {
                        return ChartType.Area;
                    }
                }

                ViewType viewType = GetViewType();
                string defaultChartStyle = GlobalSettingsDALCached.ChartStyleOnDetailView;
                if (viewType == ViewType.Summary)
                    defaultChartStyle = GlobalSettingsDALCached.ChartStyleOnSummaryView;

                stringValue = GetStringValue("ChartType", defaultChartStyle);
                if (stringValue.Equals(ChartType.Pie2D.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    Session[GetSessionStr("ChartType")] = ChartType.Pie2D.Description();
                    return ChartType.Pie2D;
                }

                if (stringValue.Equals(ChartType.Pie3D.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    Session[GetSessionStr("ChartType")] = ChartType.Pie3D.Description();
                    return ChartType.Pie3D;
                }

                Session[GetSessionStr("ChartType")] = ChartType.Area.Description();
                return ChartType.Area;
            }
        }

        /// <summary>
        /// A request "ChartStyle" value wins only when it exactly matches an enum name, since
        /// Contains on the names array is case-sensitive. Otherwise only a stored "No Chart" turns
        /// the chart off.
        /// </summary>
        public virtual ChartStyle ChartStyle
        {
            get
            {
                if (Enum.GetNames(typeof(ChartStyle)).Contains(Page.Request["ChartStyle"]))
                {
                    return (ChartStyle)Enum.Parse(typeof(ChartStyle), Page.Request["ChartStyle"]);
                }

                string stringValue = this.GetStringValue("ResourceStyle", "Chart");
                if (stringValue.Equals("No Chart", StringComparison.InvariantCultureIgnoreCase))
                {
                    return Utility.ChartStyle.NoChart;
                }
                return Utility.ChartStyle.Chart;
            }
        }

        /// <summary>
        /// The session value set from the client takes priority over the stored property. The text,
        /// "Unknown" included, is resolved by ChartDU.CheckOrGetFromDAL.
        /// </summary>
        public virtual ChartDU.ChartDataUnit ChartDataUnit
        {
            get
            {
                string stringValue = string.Empty;
                if (Session[GetSessionStr("DataUnits")] != null)
                {
                    stringValue = Session[GetSessionStr("DataUnits")].ToString();
                }
                else
                    stringValue = this.GetStringValue("DataUnits", "Unknown");

                var res = ChartDU.CheckOrGetFromDAL(stringValue);
                return res;
            }
        }

        /// <summary>
        /// Enum.Parse here is case-sensitive and throws ArgumentException when the stored name is
        /// not an AreaChartType member.
        /// </summary>
        public virtual AreaChartType AreaType
        {
            get
            {
                string stringValue = this.GetStringValue("AreaType", DefaultAreaType.ToString());
                AreaChartType type = (AreaChartType)Enum.Parse(typeof(AreaChartType), stringValue);
                return type;
            }
        }

        public virtual AreaChartType DefaultAreaType
        {
            get
            {
                return AreaChartType.StackAreaChart;
            }
        }

        /// <summary>
        /// Only a stored value of exactly 1 turns the total-traffic display on.
        /// </summary>
        public virtual bool DisplayTotalTraffic
        {
            get
            {
                int totalTraffic = this.GetIntProperty("DisplayTotalTraffic", 0);
                return totalTraffic == 1;
            }
        }

        /// <summary>
        /// With the default false, FinishDataBinding never shows a partial chart under the progress
        /// bar unless a subclass overrides this.
        /// </summary>
        protected virtual bool ContainsData()
        {
            return false;
        }

        protected bool AllowedUnlimitedItemCount { get; set; }

        protected int DefaultItemCount
        {
            get
            {
                return this._defaultItemCount;
            }
            set
            {
                this._defaultItemCount = value;
            }
        }

        protected bool AllowEditItemCount
        {
            get
            {
                return this._allowEditItemCount;
            }
            set
            {
                this._allowEditItemCount = value;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Session keys come from TopXXReportBase's builder with this resource's ID, so this class
        /// and the report control use the same keys.
        /// </summary>
        protected string GetSessionStr(string pIndexStr)
        {
            return TopXXReportBase.GetSessionStr(Resource.ID, pIndexStr);
        }

        /// <summary>
        /// Order matters: session values from the postback are applied and read before
        /// DataBindPrivate picks the chart type and units for the query.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _log.DebugFormat("OnLoad Enter, ResourceID={0}, IsPostback={1}", Resource.ID, IsPostBack);
            if (!_isAllowed)
            {
                this.Visible = false;
                return;
            }

            base.OnLoad(e);
            // dont do nothing if upgrade is running
            if (ValteMex.Netflow.Web.DAL.UpgradeDAL.IsUpgradeRunning) return;
            UpdateFromJS(true);
            ReadSession(Session);
            DataBindPrivate();
        }

        /// <summary>
        /// Runs before OnLoad and sets up everything the async path needs: the UpdatePanel, the
        /// host, the stylesheets and the cancel handlers.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            _log.DebugFormat("OnInit Enter, ResourceID={0}, IsPostBack={1}", Resource.ID, IsPostBack);

            UpdateFromJS(false);
            ReadSession(Session);

            // The report control gets the resource and report parameters before any binding. This
            // read of NetObjectReportParameters resolves NetObject.
            if (ReportControl != null && ReportControl is TopXXReportBase)
            {
                (ReportControl as TopXXReportBase).Resources = this.Resource;
                (ReportControl as TopXXReportBase).NetObjectReportParameters = this.NetObjectReportParameters;
            }

            // A disallowed resource still runs the base OnInit, but gets no panel, host or event
            // wiring.
            this._isAllowed = IsAllowed();
            if (!_isAllowed)
            {
                base.OnInit(e);
                return;
            }

            // With no enclosing UpdatePanel, the existing children are moved into a new
            // conditional panel that refreshes only when DoUpdate calls Update. The children are
            // copied to a list first because the Controls collection cannot change while it is
            // being enumerated.
            if (AjaxPanel == null)
            {
                // move controls into content template
                _pnl = new UpdatePanel();
                _pnl.ID = string.Format("ntaUpdatePanel_{0}", Resource.ID);
                _pnl.UpdateMode = UpdatePanelUpdateMode.Conditional;
                
                List<Control> controls = new List<Control>();
                foreach (Control control in Controls)
                {
                    controls.Add(control);
                }
                Controls.Clear();
                controls.ForEach(n => _pnl.ContentTemplateContainer.Controls.Add(n));
                Controls.Add(_pnl);
            }
            // Adds a host only when none can be found, so several resources on one page do not
            // each add one when a host is already reachable.
            if (AjaxHost == null)
            {
                this.Controls.Add(new AjaxResourceHost());
            }
            ValteMex.Orion.Web.ControlHelper.AddStylesheet(this.Page, "/Orion/TrafficAnalysis/styles/Chart.css");
            ValteMex.Orion.Web.ControlHelper.AddStylesheet(this.Page, "/Orion/TrafficAnalysis/styles/NetFlow.css");
            ValteMex.Orion.Web.ControlHelper.AddStylesheet(this.Page, "/Orion/TrafficAnalysis/styles/TrafficAnalysis.css");

            // Only a loading control that implements ILoadingUI gets the cancel handlers and the
            // report width.
            ILoadingUI lui = LoadingControl as ILoadingUI;
            if (lui != null)
            {
                lui.Cancel += OnCancel;
                lui.CancelAll += OnCancelAll;
                lui.ReportWidth = Resource.Width;
            }
            
            base.OnInit(e);
        }

        /// <summary>
        /// Sealed as a no-op, so page-level DataBind calls do not rebind this resource. Binding
        /// happens only through DoSynchronousDataBind and FinishDataBinding.
        /// </summary>
        public sealed override void DataBind()
        {
        }
    }
}
