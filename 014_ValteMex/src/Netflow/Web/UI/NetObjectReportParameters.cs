/*
 * Read-only pairing of an interface and a flow direction for reports. Ingress and Egress are
 * derived from the direction through FlowDirectionTypeHelper.Contains on each read, so they never
 * go out of step with it.
 */
using System;
using ValteMex.Orion.NPM.Web;
using Reporting = ValteMex.Netflow.Reporting.Common;

namespace ValteMex.Netflow.Web.UI
{
	public class NetObjectReportParameters
	{
		private readonly Interface iface;
		private readonly ValteMex.Netflow.Reporting.Common.Filters.FlowDirectionFilter.FlowDirectionType flowDirection;

		public NetObjectReportParameters(Interface iface, ValteMex.Netflow.Reporting.Common.Filters.FlowDirectionFilter.FlowDirectionType flowDirection)
		{
			this.iface = iface;
			this.flowDirection = flowDirection;
		}

		public Interface Interface
		{
			get { return iface; }
		}

		public ValteMex.Netflow.Reporting.Common.Filters.FlowDirectionFilter.FlowDirectionType FlowDirection
		{
			get { return flowDirection; }
		}

		public bool Ingress
        {
            get
            {
                return ValteMex.Netflow.Reporting.Common.Filters.FlowDirectionTypeHelper.Contains(
                    flowDirection, ValteMex.Netflow.Reporting.Common.Filters.FlowDirectionFilter.FlowDirectionType.Ingress);
            }
		}

		public bool Egress
        {
            get { return ValteMex.Netflow.Reporting.Common.Filters.FlowDirectionTypeHelper.Contains(flowDirection, ValteMex.Netflow.Reporting.Common.Filters.FlowDirectionFilter.FlowDirectionType.Egress); }
		}
	}
}
