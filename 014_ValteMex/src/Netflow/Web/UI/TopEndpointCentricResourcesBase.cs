/*
 * Turns a node- or interface-scoped top resource into one that filters on the node's own IP
 * address as an endpoint. The NetObject getter resolves the page's object once and falls back to
 * the resource's interface or node provider when the page has none or only summary filters. It
 * then rebuilds the filter set around an endpoint filter for the node's address. An IPv6 node
 * keeps its original object and sets a flag that makes DataSupported false and switches to the
 * IPv6 error message. Because that flag is set inside the getter, those two properties reflect
 * IPv6 only after NetObject has been read.
 */
using ValteMex.Logging;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Web.UI;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Web.Reporting.Filters;
using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace ValteMex.Netflow.Web.UI
{
    public abstract class TopEndpointCentricResourcesBase : TopUnifiedResourceBase
    {
        private static readonly Log log = new Log();

        private bool ipv6;
        private NetflowObject _netObject;

        public override IEnumerable<Type> RequiredInterfaces
        {
            get
            {
                // The resource declares INodeProvider as the interface it needs from its host.
                return new Type[] { typeof(INodeProvider) };
            }
        }

        protected override ResourceType GetResourceType()
        {
            return ResourceType.EndpointCentric;
        }

        public override NetflowObject NetObject
        {
            get
            {
                if (_netObject == null)
                {
                    // The result is stored in _netObject, so the detection and rebuilding below
                    // run once per control instance.
                    NetflowObject netObject = base.NetObject;

                    // When user creates new control using Help->Add New Control option, then can't get all info from parent page. It is necessary to get anyhow info about NetObject.
                    if ((netObject == null) || (netObject is NetflowSummaryFilters))
                    {
                        // Failure only logs a warning; processing continues with whatever
                        // netObject currently holds.
                        if (!TryEnhancedNetObjectDetection(ref netObject))
                            log.WarnFormat("Cannot detect net object (nodeID)! - {0}", GetType().Name);
                    }

                    // Endpoint set to null cause ViewType.NetFlowAllInterfaces which 
                    // behave correctly in IPv6 environment. No need to override it.
                    if (netObject.Node.IPAddress.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        log.DebugFormat("IPv6 detected for {0}", netObject.Node.IPAddress);
                        // Set here and read by DataSupported and NotSupportedMessage.
                        ipv6 = true;
                        _netObject = netObject;
                    }
                    else
                    {
                        // Keeps the period and every other filter, drops node, interface and any
                        // existing endpoint filters, then adds an endpoint filter for the node's
                        // IP. For example, node, interface and application filters become the
                        // application filter plus an endpoint filter for that node's address.
                        UniversalFilterCollection collection = FiltersHelper.CreateUniversalFilterCollection();
                        collection.PeriodFilter = netObject.Filters.PeriodFilter;
                        foreach (INetflowFilter filter in netObject.Filters)
                        {
                            if (filter is NodeFilter) continue;
                            if (filter is InterfaceFilter) continue;
                            if (filter is EndpointFilter) continue;
                            collection.Add(filter);
                        }
                        collection.Add(new EndpointFilter(netObject.Node.IPAddressString, FiltersNameProvider.Instance));

                        string newNetObjectID = FiltersHelper.FilterCollectionToNetObjectId(collection);
                        log.DebugFormat("newNetObjectID = '{0}'.", newNetObjectID);
                        // The rebuilt collection is serialized to a NetObject ID and parsed back
                        // through the factory.
                        _netObject = (NetflowObject)NetObjectFactory.Create(newNetObjectID);
                    }

                    //make NetObject available in child user controls searching for ParentControl
                    _netObject = _netObject.Clone() as NetflowObject;
                }

                return _netObject;
            }
        }

        /// <summary>
        /// Builds an "NI:" object from the interface ID when an interface provider exists,
        /// otherwise an "NN:" object from the node ID, so the interface wins when both exist. With
        /// neither provider it returns false and leaves netObject unchanged.
        /// </summary>
        private bool TryEnhancedNetObjectDetection(ref NetflowObject netObject)
        {
            IInterfaceProvider interfaceProvider = GetInterfaceInstance<IInterfaceProvider>();
            INodeProvider nodeProvider = GetInterfaceInstance<INodeProvider>();
            if (interfaceProvider != null)
            {
                netObject = (NetflowObject)NetObjectFactory.Create(string.Format("NI:{0}", interfaceProvider.Interface.InterfaceID));
                return true;
            }
            else if (nodeProvider != null)
            {
                netObject = (NetflowObject)NetObjectFactory.Create(string.Format("NN:{0}", nodeProvider.Node.NodeID));
                return true;
            }
            return false;
        }

        public override bool DataSupported
        {
            get
            {
                return !ipv6;
            }
        }

        public override string NotSupportedMessage
        {
            get
            {
                if (ipv6)
                    return Resources.Error_IPv6NotSupported;

                return base.NotSupportedMessage;
            }
        }
    }
}
