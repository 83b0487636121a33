/*
 * Resolves, once and in the constructor, every setting a top-N NetFlow chart resource needs, from
 * three sources: the saved resource properties, the hosting page or control and its request, and
 * cached global settings. Each public value has a private setter and a Get method that computes
 * it. The constructor calls these in a set order because later values depend on earlier ones: the
 * net object feeds the time period and the utilization check, the data unit feeds total traffic,
 * and the view type feeds the default chart type. Several Get methods are virtual, so subclasses
 * can change how single values are derived.
 */
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI;
using System;
using System.Linq;
using ChartDataUnit = ValteMex.Netflow.Web.Utility.ChartDU.ChartDataUnit;
using ChartFlowDirection = ValteMex.Netflow.Web.Utility.ChartFD.ChartFlowDirection;


namespace ValteMex.Netflow.Web.UI
{
	public class TopResourceParameters
	{
		private static readonly Log log = new Log();

        /// <summary>
        /// Set from the descriptor's resource type and the host in the constructor; unlike the
        /// other values, it is a public field.
        /// </summary>
        public TopResourceBase.ViewType ViewType;

		/// <summary>
		/// When fillNetObjectAndFilters is false, NetObject and Filters stay null and IsAllowed
		/// stays false, and the later steps fall back to defaults that do not need a net object.
		/// </summary>
		public TopResourceParameters(BaseResourceControl resourceControl, TopResourceDescriptor descriptor, TopResourceProperties properties, bool fillNetObjectAndFilters)
		{
			// All three inputs are required; the resource control is read for its resource id, its
			// page request and its host interfaces.
			if (resourceControl == null) throw new ArgumentNullException("resourceControl");
			if (properties == null) throw new ArgumentNullException("properties");
            if (descriptor == null) throw new ArgumentNullException("descriptor");

		    log.DebugFormat("Creating top resource parameters, ResourceID={0}, Type={1}", resourceControl.Resource.ID, descriptor.ResourceType);

            UsePeriodFromView = GetUsePeriodFromView(properties);
		    ChartFlowDirection = GetChartFlowDirection(properties);

		    if (fillNetObjectAndFilters)
		    {
                // GetNetObject applies the period and flow-direction overrides to the net object,
                // so Filters, read from it on the next line, already carry them.
                NetObject = GetNetObject(resourceControl, GetUsePeriodFromView(properties), GetChartFlowDirection(properties), properties);
                Filters = GetFilters(NetObject);
                IsAllowed = GetIsAllowed(NetObject);
		    }

            // Runs after the net object is known, so a summary object selects the summary default
            // period rather than the detail one.
            ResourceTimePeriod = GetResourceTimePeriod(properties, NetObject);
			ResourceID = GetResourceID(resourceControl);
			ItemCount = GetItemCount(properties, 5);
			// An ItemCount of -1 marks an unlimited list; when no count is saved, 5 is used.
			IsUnlimitedItemCount = GetIsUnlimitedItemCount(-1, ItemCount);
            // Must come before the data unit step, which swaps interface utilization for bit rate
            // when this value is true.
            HideInterfaceUtilization = GetHideInterfaceUtilization(resourceControl, NetObject);
			ChartDataUnit = GetChartDataUnit(properties, HideInterfaceUtilization);
			IncludeTotalTraffic = GetIncludeTotalTraffic(ChartDataUnit);
			ChartStyle = GetChartStyle(resourceControl, properties);
            ViewType = GetViewType(descriptor.ResourceType, resourceControl);
            // View type must be known first because it picks whether the summary or the detail
            // global chart style becomes the default.
            ChartType = GetChartType(properties, GetDefaultChartType(ViewType));
            AreaChartType = GetAreaChartType(properties, descriptor.DefaultAreaType);
            DisableProgressiveLoading = GetDisableProgressiveLoading(AreaChartType);

    		IncludeChartArea = GetIncludeChartArea(ChartStyle, ChartType);
    		IsInlineRendering = GetIsInlineRendering(resourceControl);
    		UseInterfaceBandwidthUtilization = GetUseInterfaceBandwidthUtilization(resourceControl);

		}

        public int ResourceID { get; private set; }
        private int GetResourceID(BaseResourceControl resourceControl)
        {
            return resourceControl.Resource.ID;
        }

        /// <summary>
        /// Chooses between the global summary and detail default periods; a null object, or any
        /// object that is not summary filters, gets the detail period.
        /// </summary>
        private static TimePeriodUiFilter GetDefaultPeriodFilter(NetflowObject netObject)
        {
            if (netObject != null && netObject is NetflowSummaryFilters)
            {
                return TimePeriodUiFilter.Parse(GlobalSettingsDALCached.DefaultSummaryTimePeriod);
            }
            return TimePeriodUiFilter.Parse(GlobalSettingsDALCached.DefaultDetailTimePeriod);
        }

        public string ResourceTimePeriod { get; private set; }
        private string GetResourceTimePeriod(TopResourceProperties properties, NetflowObject netObject)
        {
            // A saved period name wins; otherwise the default filter for the object's kind
            // supplies the name.
            return properties.TimePeriodName ?? GetDefaultPeriodFilter(netObject).PeriodName;
        }
        
        public bool UsePeriodFromView { get; private set; }
        private bool GetUsePeriodFromView(TopResourceProperties properties)
        {
            // An explicit flag wins; otherwise the view's period is used exactly when no period
            // name is saved, so saving a name alone makes the resource use its own period.
            return properties.UsePeriodFromView ?? (properties.TimePeriodName == null ? true : false );
        }

        public NetflowObject NetObject { get; private set; }
        /// <summary>
        /// Looks for the host object in this order: a NetflowView page, then an INetObjectProvider
        /// host whose object is already a NetflowObject, or which provides an Orion interface,
        /// provides a node, or is a ResourceHostControl. Each object found is cloned before the
        /// period and direction overrides below are applied to it. When nothing matches, the result
        /// is null.
        /// </summary>
        protected virtual NetflowObject GetNetObject(BaseResourceControl resourceControl, bool usePeriodFromView, ChartFlowDirection chartFlowDirection, TopResourceProperties properties)
        {
        	NetflowObject netflowObject = null;

			NetflowView netflowView = resourceControl.Page as NetflowView;
			if (netflowView != null)
			{
				netflowObject = netflowView.NetflowObject.Clone() as NetflowObject;
			}
			else
			{
				INetObjectProvider netObjectHost = resourceControl.GetInterfaceInstance<INetObjectProvider>();
				if (netObjectHost != null)
				{
                    if (netObjectHost.NetObject is NetflowObject)
					{
                        netflowObject = (netObjectHost.NetObject as NetflowObject).Clone() as NetflowObject;
					}
                    else if (netObjectHost is IInterfaceProvider)
					{
						try
						{
                            // Prefixing N to the Orion object's id forms the NetFlow object key
                            // passed to the factory; on failure the error is logged and the result
                            // stays null, so no overrides are applied.
                            netflowObject = (NetflowObject)NetObjectFactory.Create(string.Format("N{0}", ((NetObject)((IInterfaceProvider)netObjectHost).Interface).NetObjectID));
							netflowObject = netflowObject.Clone() as NetflowObject;
						}
						catch (Exception ex)
						{
							log.ErrorFormat("NetObject exception: {0}.", ex);
							netflowObject = null;
						}
					}
                    else if (netObjectHost is INodeProvider)
					{
						try
						{
                            netflowObject = (NetflowObject)NetObjectFactory.Create(string.Format("N{0}", ((NetObject)((INodeProvider)netObjectHost).Node).NetObjectID));
							netflowObject = netflowObject.Clone() as NetflowObject;
						}
						catch (Exception ex)
						{
							log.ErrorFormat("NetObject exception: {0}.", ex);
							netflowObject = null;
						}
					}
                    else if (netObjectHost is ResourceHostControl)
					{
						try
						{
							if (((ResourceHostControl)netObjectHost).NetObject != null)
							{
                                netflowObject = (NetflowObject)NetObjectFactory.Create(string.Format("N{0}", ((ResourceHostControl)netObjectHost).NetObject.NetObjectID));
								netflowObject = netflowObject.Clone() as NetflowObject;
							}
							else
							{
								netflowObject = NetflowSummaryView.GetDefaultSummaryFilter();
								netflowObject = netflowObject.Clone() as NetflowObject;
							}
						}
						catch (Exception ex)
						{
							// Unlike the interface and node cases, a failure here is logged at
							// debug level and falls back to the default summary filter rather than
							// to null.
							log.DebugFormat("NetObject exception: {0}.", ex);
							netflowObject = NetflowSummaryView.GetDefaultSummaryFilter();
							netflowObject = netflowObject.Clone() as NetflowObject;
						}
					}
				}
			}

			if (netflowObject != null)
			{
				// The saved or default period replaces the object's period filter only when the
				// resource is not set to follow the view.
				if (!usePeriodFromView)
				{
				    TimePeriodUiFilter timePeriodFilter = TimePeriodUiFilter.Parse(GetResourceTimePeriod(properties, netflowObject));
					netflowObject.Filters.PeriodFilter = timePeriodFilter;
					log.DebugFormat("Get NetObject set custom resource time period, ResourceID={1}, FilterID={0}", netflowObject.Filters.FilterID, resourceControl.Resource.ID);
				}

				// NotSet leaves the object's own flow direction untouched; the three set values
				// map one-to-one onto the filter's direction type.
				if (chartFlowDirection != ChartFlowDirection.NotSet)
				{
					FlowDirectionFilter.FlowDirectionType flowDirection;
					switch (chartFlowDirection)
					{
						case ChartFlowDirection.Both:
							flowDirection = FlowDirectionFilter.FlowDirectionType.Both;
							break;
						case ChartFlowDirection.Ingress:
							flowDirection = FlowDirectionFilter.FlowDirectionType.Ingress;
							break;
						case ChartFlowDirection.Egress:
							flowDirection = FlowDirectionFilter.FlowDirectionType.Egress;
							break;
						default:
							throw new InvalidOperationException("Unknown flow direction type.");
					}

					netflowObject.Filters.FlowDirection = flowDirection;
				}
			}

        	return netflowObject;
        }

        public bool IsAllowed { get; private set; }
        /// <summary>
        /// A missing object or summary filters are allowed; otherwise the interface, if there is
        /// one, or else the node is checked for having had NetFlow traffic, and an object with
        /// neither is allowed.
        /// </summary>
        protected virtual bool GetIsAllowed(NetflowObject netObject)
        {
            if (netObject == null || netObject is NetflowSummaryFilters)
            {
                return true;
            }

            if (NetObject.Interface != null)
            {
                return new AllNetflowSourcesDAL().HasInterfaceHadNetFlowTraffic(NetObject.Interface.InterfaceID);
            }
            if (NetObject.Node != null)
            {
                return new AllNetflowSourcesDAL().HasNodeHadNetFlowTraffic(NetObject.Node.NodeID);
            }

            return true;
        }

        public IFilterCollection Filters { get; private set; }
        /// <summary>
        /// A null object throws InvalidOperationException, which the constructor lets propagate
        /// when no net object could be resolved.
        /// </summary>
        protected virtual IFilterCollection GetFilters(NetflowObject netObject) 
        {
            if (netObject == null)
            {
                throw new InvalidOperationException("NetObject can't be null in GetFilters method");
            }
            log.DebugFormat("Getting filters. NetObject='{0}'", netObject);
            return netObject.Filters;
        }

        public int ItemCount { get; private set; }
        protected virtual int GetItemCount(TopResourceProperties properties, int defaultItemCount)
        {
            return properties.ItemCount ?? defaultItemCount;
        }

        public bool IsUnlimitedItemCount { get; private set; }
        private bool GetIsUnlimitedItemCount(int unlimitedItemCount, int itemCount)
		{
            return itemCount == unlimitedItemCount;
		}
        
        public ChartDataUnit ChartDataUnit { get; private set; }
        /// <summary>
        /// Zero counts as unset, so an absent property or an explicit zero falls back to the global
        /// data-units string; then interface utilization becomes bit rate when utilization is
        /// hidden, so a saved InterfaceUtilization on a node view becomes BitRate.
        /// </summary>
        protected virtual ChartDataUnit GetChartDataUnit(TopResourceProperties properties, bool hideInterfaceUtilization)
		{
            ChartDataUnit chartDataUnit = properties.ChartDataUnit ?? default(ChartDataUnit);
            if (chartDataUnit == 0)
            {
                chartDataUnit = ChartDU.CheckChartDataUnitsString(GlobalSettingsDALCached.ChartGlobalDataUnits);
            }

            if (chartDataUnit == ChartDataUnit.InterfaceUtilization && hideInterfaceUtilization)
            {
                chartDataUnit = ChartDataUnit.BitRate;
            }

		    return chartDataUnit;
        }
        
        public ChartFlowDirection ChartFlowDirection { get; private set; }
        protected virtual ChartFlowDirection GetChartFlowDirection(TopResourceProperties properties)
        {
            ChartFlowDirection chartFlowDirection = properties.ChartFlowDirection ?? ChartFlowDirection.NotSet;
            if (chartFlowDirection == ChartFlowDirection.NotSet)
            {
                return ChartFlowDirection.NotSet;
            }

            return chartFlowDirection;
        }
        
        public bool IncludeTotalTraffic { get; private set; }
        private bool GetIncludeTotalTraffic(ChartDataUnit chartDataUnit)
		{
		    return (chartDataUnit == ChartDataUnit.PercentOfTotalBytes);
		}
            
        public ChartStyle ChartStyle { get; private set; }
        protected virtual ChartStyle GetChartStyle(BaseResourceControl resourceControl, TopResourceProperties properties)
        {
            // A ChartStyle query-string value that matches an enum name exactly, case included,
            // overrides the saved style; unknown or missing values fall through to the property
            // and then to Chart.
            if (Enum.GetNames(typeof(ChartStyle)).Contains(resourceControl.Page.Request["ChartStyle"]))
            {
                return (ChartStyle)Enum.Parse(typeof(ChartStyle), resourceControl.Page.Request["ChartStyle"]);
            }
            
            return properties.ChartStyle ?? ChartStyle.Chart;
        }

        public ChartType ChartType {get; private set;}
        protected virtual ChartType GetChartType(TopResourceProperties properties, ChartType defaultChartType)
        {
            // UseDefaultChartType set to true, or no saved type, gives the default; a false or
            // null flag together with a saved type uses that type.
            return ((properties.UseDefaultChartType == true) || (properties.ChartType == null))
                       ? defaultChartType
                       : properties.ChartType.Value;
        }

        private ChartType GetDefaultChartType(TopResourceBase.ViewType viewType)
        {
            // Summary views read the summary global style and every other view type reads the
            // detail one; a name that does not parse case-insensitively as a ChartType gives Area.
            string name = (viewType == TopResourceBase.ViewType.Summary) ? GlobalSettingsDALCached.ChartStyleOnSummaryView : GlobalSettingsDALCached.ChartStyleOnDetailView;

            var chartName = ChartType.Area;

            ChartType chartType;
            if (Enum.TryParse(name, true, out chartType))
            {
                return chartType;
            }
            
            return chartName;
        }

        public AreaChartType AreaChartType {get; private set;}
        private AreaChartType GetAreaChartType(TopResourceProperties properties, AreaChartType defaultAreaChartType)
        {
            return properties.AreaChartType ?? defaultAreaChartType;
        }

        public bool IncludeChartArea { get; private set; }
        private bool GetIncludeChartArea(ChartStyle chartStyle, ChartType chartType)
        {
            return (chartStyle == ChartStyle.Chart) && (chartType == ChartType.Area);
        }

        private TopResourceBase.ViewType GetViewType(TopResourceBase.ResourceType resourceType, BaseResourceControl resourceControl)
        {
            // Endpoint-centric resources are always treated as node views; otherwise an
            // INetflowObjectProvider host is checked before an INetObjectProvider host, and the
            // first matching case decides.
            if (resourceType == TopResourceBase.ResourceType.EndpointCentric)
            {
                return TopResourceBase.ViewType.NetFlowNode;
            }

            INetflowObjectProvider netObjectFmHost = resourceControl.GetInterfaceInstance<INetflowObjectProvider>();
            if (netObjectFmHost != null)
            {
                // A NetFlow provider whose object has neither an interface nor a node returns
                // Unknown instead of falling through to the checks below.
                if (netObjectFmHost.NetflowObject.Interface != null)
                {
                    return TopResourceBase.ViewType.NetFlowInterface;
                }

                if (netObjectFmHost.NetflowObject.Node != null)
                {
                    return TopResourceBase.ViewType.NetFlowNode;
                }

                return TopResourceBase.ViewType.Unknown;
            }

            INetObjectProvider netObjHost = resourceControl.GetInterfaceInstance<INetObjectProvider>();
            if (netObjHost != null)
            {
                if (netObjHost.NetObject is NetflowObject)
                {
                    // NetflowSummaryFilter is an instance of NetflowObject so we must check NetflowSummaryFilter first, because he has 
                    // a Filter != null but the NetflowSource property is null too.
                    if ( ((NetflowObject)netObjHost.NetObject).Filters != null &&  ((NetflowObject)netObjHost.NetObject).Filters.NetflowSource == null)
                    {
                        return TopResourceBase.ViewType.Summary;
                    }

                    if (((NetflowObject)netObjHost.NetObject).Interface != null)
                    {
                        return TopResourceBase.ViewType.NetFlowInterface;
                    }

                    if (((NetflowObject)netObjHost.NetObject).Node != null)
                    {
                        return TopResourceBase.ViewType.NetFlowNode;
                    }
                }

                // Reached when the host object is not a NetflowObject or matched none of the cases
                // above; the host's own provider interface then decides.
                if (netObjHost is IInterfaceProvider)
                {
                    return TopResourceBase.ViewType.OrionInterface;
                }

                if (netObjHost is INodeProvider)
                {
                    return TopResourceBase.ViewType.OrionNode;
                }

                if (netObjHost is ResourceHostControl)
                {
                    if (netObjHost.NetObject is Interface)
                    {
  						return TopResourceBase.ViewType.OrionInterface;
					}

                    if (netObjHost.NetObject is Node)
                    {
						return TopResourceBase.ViewType.OrionNode;
					}

                    // A ResourceHostControl with no object at all counts as a summary view, which
                    // matches the default summary filter GetNetObject uses in that case.
                    if (netObjHost.NetObject == null)
                    {
                        return TopResourceBase.ViewType.Summary;
                    }
                }
            }

            return TopResourceBase.ViewType.Unknown;
        }

        public bool IsInlineRendering { get; private set; }
        private bool GetIsInlineRendering(BaseResourceControl resourceControl)
		{
    		return OrionWebHelper.IsInlineRendering(resourceControl.Page.Request);
		}

        public bool UseInterfaceBandwidthUtilization { get; private set; }
        private bool GetUseInterfaceBandwidthUtilization(BaseResourceControl resourceControl)
        {
            // A query-string value wins over the global setting, which defaults to true; only true
            // in any letter case, or 1, enables utilization, so yes or 0 disable it.
            var useIfUtilization = resourceControl.Page.Request.QueryString["UseIfUtilization"];
            if (string.IsNullOrEmpty(useIfUtilization))
            {
                useIfUtilization = GlobalSettingsDAL.GetGlobalSetting("UseIfUtilization", "true");
            }

        	const string trueValue = "true";

    		return string.Equals(trueValue, useIfUtilization, StringComparison.InvariantCultureIgnoreCase) || string.Equals("1", useIfUtilization);
        }
        
        public bool DisableProgressiveLoading { get; private set; }
        private bool GetDisableProgressiveLoading(AreaChartType areaChartType)
        {
            return areaChartType == AreaChartType.BarChart;
        }

        public bool HideInterfaceUtilization { get; private set; }
        /// <summary>
        /// With a resolved object, utilization is hidden exactly when the object has no interface.
        /// Without one, the NetObject query-string key is resolved through the factory, and if that
        /// gives no NetFlow object, the raw URL query is tested for an interface.
        /// </summary>
        private bool GetHideInterfaceUtilization(BaseResourceControl resourceControl, NetflowObject netObject)
		{
            if (netObject != null)
            {
                return netObject.Interface == null;
            }

            var netObjId = resourceControl.Request.QueryString["NetObject"];
            NetObject netObj = string.IsNullOrEmpty(netObjId)
                                   ? null
                                   : NetObjectFactory.Create(netObjId);

            if (netObj != null && netObj is NetflowObject)
            {
                return ((NetflowObject)netObj).Interface == null;
            }

            var queryString = resourceControl.Page.Request.Url.Query;

            return !Utils.IsInterface(queryString);
        }
	}
}
