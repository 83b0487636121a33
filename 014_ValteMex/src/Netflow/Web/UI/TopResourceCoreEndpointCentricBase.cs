using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Web.Reporting.Filters;
using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.UI
{
    /// <summary>
    /// Base for widgets focused on one node: filters traffic by the node's IPv4 address as an
    /// endpoint and marks IPv6 nodes as unsupported.
    /// </summary>
    public abstract class TopResourceCoreEndpointCentricBase : TopResourceCoreChartBase
    {
        private static readonly Log log = new Log();

        #region Abstract methods

        protected abstract TopResourceDescriptor GetDescriptorEndpointCentric();

        #endregion

        public override IEnumerable<Type> RequiredInterfaces
        {
            // A node provider is required because the endpoint filter is built from the node's
            // address.
            get { return new[] { typeof(INodeProvider) }; }
        }

        protected override TopResourceParameters GetResourceParameters(TopResourceDescriptor descriptor,
            TopResourceProperties properties, bool fillNetObjectAndFilters)
        {
            return new Parameters(this, descriptor, properties, fillNetObjectAndFilters);
        }

        public override bool DataSupported
        {
            // Reads the flag set while the parameters built their net object, so it is valid only
            // after InitDescriptor.
            get { return !((Parameters)Descriptor.Parameters).IsIpV6; }
        }

        /// <summary>
        /// Sealed so every subclass gets the IPv6 message and the endpoint-centric resource type.
        /// </summary>
        protected sealed override TopResourceDescriptor GetDescriptor()
        {
            var descriptor = GetDescriptorEndpointCentric();
            descriptor.NotSupportedMessage = Resources.Error_IPv6NotSupported;
            descriptor.ResourceType = TopResourceBase.ResourceType.EndpointCentric;
            return descriptor;
        }

        #region Private parameters class
        private sealed class Parameters : TopResourceParameters
        {
            private bool ipv6;

            public Parameters(BaseResourceControl resourceControl, TopResourceDescriptor descriptor,
                TopResourceProperties properties, bool fillNetObjectAndFilters)
                :
                base(resourceControl, descriptor, properties, fillNetObjectAndFilters)
            {}

            public bool IsIpV6
            {
                get { return ipv6; }
            }

            /// <summary>
            /// Turns the page's net object into one that filters by the node's IP address instead
            /// of node, interface or endpoint filters.
            /// </summary>
            protected override NetflowObject GetNetObject(BaseResourceControl resourceControl, bool usePeriodFromView,
				ChartFD.ChartFlowDirection chartFlowDirection, TopResourceProperties properties)
            {
                var netObj = base.GetNetObject(resourceControl, usePeriodFromView, chartFlowDirection, properties);

				var netObj2 = netObj;
				// With no object or only summary filters, the object is rebuilt from the page's
				// interface or node provider.
				if (netObj2 == null || netObj2 is NetflowSummaryFilters) 
				{
					// 1) Try to detect global summary page - all NTA objects are null
					// FilterNode resource has no NetObject.
					// NetObject is NetflowSummaryFilters - it has filters set to AllInterfacesFilter, AllIngressFilter, AllEgressFilter, AllAppsAppFilter, allcustomtime.
					if (!TryEnhancedNetObjectDetection(ref netObj2, resourceControl))
					{
						log.WarnFormat("Cannot detect net object (nodeID)! - {0}", GetType().Name);
					}
				}

				// 2) Try to detect if IPv6
				if (netObj2.Node.IPAddress.AddressFamily == AddressFamily.InterNetworkV6)
				{
					log.DebugFormat("IPv6 detected for {0}", netObj2.Node.IPAddress);

					ipv6 = true;
					// For IPv6 the original object (or, when there was none, the one built from the
					// provider) is returned unchanged and the IPv6 flag marks the data as unsupported.
					return (netObj ?? netObj2).Clone() as NetflowObject;
				}

				// convert to easier format (for later modifications) - to remove explicit NTA object references
				UniversalFilterCollection uniColl = FiltersHelper.CreateUniversalFilterCollection();
				uniColl.PeriodFilter = netObj2.Filters.PeriodFilter;

				//now go discard filters we would like to have in endpoint specific format
				// that is: node (obviously), interface and endpoint
				foreach (var filter in netObj2.Filters)
				{
					// These filters are dropped because the node is represented by the single
					// endpoint filter added below.
					if (filter is NodeFilter ||
						filter is InterfaceFilter ||
						filter is EndpointFilter)
						continue;

					// else keep filter
					uniColl.Add(filter);
				}

				//at this place we are sure all endpoints to be ipv4
				// so blindly add a filter to uniColl
				uniColl.Add(new EndpointFilter(netObj2.Node.IPAddressString, FiltersNameProvider.Instance));

				// convert to self describing string i.e. NTA object network ID
				string newNetObjectId = FiltersHelper.FilterCollectionToNetObjectId(uniColl);
				log.DebugFormat("newNetObjectID = '{0}'.", newNetObjectId);

				// The object is rebuilt from its ID string so it carries only the filters gathered
				// above.
				NetflowObject netObj3 = (NetflowObject)NetObjectFactory.Create(newNetObjectId);

				// work-around to clone NetflowObject
				// which should hold information about original NOB ID
				netObj2 = netObj3.Clone() as NetflowObject;

				return netObj2;
            }

		/// <summary>
		/// An interface provider is preferred over a node provider; returns false and leaves the
		/// object unchanged when neither exists.
		/// </summary>
		private bool TryEnhancedNetObjectDetection(ref NetflowObject netObject, BaseResourceControl resourceControl)
        {
				var iface = resourceControl.GetInterfaceInstance<IInterfaceProvider>();
				var node = resourceControl.GetInterfaceInstance<INodeProvider>();
				if (iface != null)
				{
					netObject = (NetflowObject) NetObjectFactory.Create(string.Format("NI:{0}", iface.Interface.InterfaceID));
					return true;
				}
				else if (node != null)
				{
					netObject = (NetflowObject) NetObjectFactory.Create(string.Format("NN:{0}", node.Node.NodeID));
					return true;
				}
				return false;
			}
		}
		#endregion
	}
}
