/*
 * Base for NetFlow detail views. It exposes the page's NetObject as a NetflowObject, refusing a
 * node-sourced object whose direction filter holds both ingress and egress. It also builds view
 * URLs from filter IDs.
 */
using System;

using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;
using ValteMex.Netflow.Web.UI;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI;
using ValteMex.Netflow.Web.Reporting.Filters;

namespace ValteMex.Netflow.Web.UI
{
    public abstract class NetflowDetailView : NetflowView
    {
        protected DateTime _start = DateTime.MinValue;

        public override NetflowObject NetflowObject
        {
            get
            {
                NetflowObject nfWithPriority = (NetObject as NetflowObject);
                // The check runs on every access, so any code that reads NetflowObject on such a
                // view gets the exception.
                if (nfWithPriority != null && 
                    nfWithPriority.Filters.NetflowSource is NodeFilter &&
                    FlowDirectionTypeHelper.Contains(nfWithPriority.Filters.FlowDirection, FlowDirectionFilter.FlowDirectionType.Egress) &&
                    FlowDirectionTypeHelper.Contains(nfWithPriority.Filters.FlowDirection, FlowDirectionFilter.FlowDirectionType.Ingress)
                    )
                {
                    throw new InvalidOperationException("Both Flow Direction is not allowed for NetFlow Node Detail view.");
                }

                return NetObject as NetflowObject;
            }
        }

        public override string GetURLForFilterID(string filterID)
        {
            string objID = string.Empty;

            // Only conversation views prepend the two sorted IP values, for example "C:5-9;" when
            // IPSort1 is 5 and IPSort2 is 9. Other view types use an empty object part.
            if (ViewType.Equals("Netflow Conversation", StringComparison.InvariantCultureIgnoreCase))
            {
                NetflowConversation conv = (this.Page as OrionView).NetObject as NetflowConversation;
                objID = string.Format("C:{0}-{1};", conv.IPSort1, conv.IPSort2);
            }

            if (ViewType.Equals("CBQoS", StringComparison.InvariantCultureIgnoreCase))
            {
                // CBQoS views prefix the key with "C" and all other views with "N". So a
                // conversation view with filter "F" gives "<path>?NetObject=NC:5-9;F".
                return string.Format("{0}?NetObject=C{1}{2}", Request.Url.AbsolutePath, objID, filterID);
            }

            return string.Format("{0}?NetObject=N{1}{2}", Request.Url.AbsolutePath, objID, filterID);
        }

        public string UnfilteredViewLink
        {
            get
            {
                return string.Format("{0}?NetObject={1}", ViewInfo.PagePath, NetflowObject.UnfilteredNetObjectID);
            }
        }
    }
}
