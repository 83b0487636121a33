using System;
using System.Collections.Generic;

using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;
using ValteMex.Orion.NPM.Web;

namespace ValteMex.Netflow.Web.UI
{
    /// <summary>
    /// Base class for the top CBQoS reporting resources.
    /// </summary>
    public abstract class TopCBQoSResourceBase : TopUnifiedResourceBase
    {
        /// <summary>
        /// Gets the statistics ID used by the CBQoS data access layer.
        /// </summary>
        public abstract string StatsID { get; }

        public TopCBQoSResourceBase()
        {
            // A default count of -1 together with unlimited counts allowed means every class is
            // listed and the count cannot be edited.
            this.AllowedUnlimitedItemCount = true;
            this.AllowEditItemCount = false;
            this.DefaultItemCount = -1;
        }

        protected override void OnInit(EventArgs e)
        {
            // A direction chosen explicitly is kept; only otherwise is the global CBQoS default
            // applied, before base initialization reads the filters.
            if (!GetFilters.FlowDirectionIsSetManually)
            {
                // Enum.Parse throws if the stored default is not a FlowDirectionType member name.
                GetFilters.FlowDirection = (FlowDirectionFilter.FlowDirectionType)Enum.Parse(typeof(FlowDirectionFilter.FlowDirectionType), GlobalSettingsDALCached.DefaultCbqosFlowDirection);
            }
            base.OnInit(e);
        }

        /// <summary>
        /// Implementation of KeyName property declared in <see cref="BaseReportingResource"/>
        /// </summary>
        public override string KeyName
        {
            get { return "ClassID"; }
        }

        /// <summary>
        /// Implementation of Prefix property declared in <see cref="BaseReportingResource"/>
        /// </summary>
        public override string Prefix
        {
            get { return "CCM"; }
        }

        /// <summary>
        /// Implementation of ItemDisplayName property declared in <see cref="BaseReportingResource"/>
        /// </summary>
        public override string ItemDisplayName
        {
            get { return "ClassName"; }
        }

        /// <summary>
        /// Implementation of ReportViewType property declared in <see cref="BaseReportingResource"/>
        /// </summary>
        public override string ReportViewType
        {
            get { return "CBQoS"; }
        }

        /// <summary>
        /// Gets current resource type.
        /// </summary>
        /// <returns>CBQoS</returns>
        protected override ResourceType GetResourceType()
        {
            return ResourceType.CBQoS;
        }

        public override string SummaryViewKey
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets an instance of <see cref="CBQoSDAL"/> class
        /// </summary>
        protected override ReportingDALBase DAL
        {
            get
            {
                // A new DAL is built on every access, bound to the subclass's statistics ID.
                CBQoSDAL cbQoSDALObj = new CBQoSDAL { StatsId = StatsID };
                return cbQoSDALObj;
            }
        }

        /// <summary>
        /// Gets required interfaces of resource class
        /// </summary>
        public override IEnumerable<Type> RequiredInterfaces
        {
            get { return new Type[] { typeof(IInterfaceProvider) }; }
        }

        protected override bool IsAllowed()
        {
            // Requires a node and interface on NetObject; the resource is shown only where CBQoS
            // is enabled for that interface.
            return CBQoSDAL.IsCBQoSEnabled(this.NetObject.Node.NodeID, this.NetObject.Interface.InterfaceID);
        }

        public virtual string CustomNoDataMessage
        {
            get { return Resources.NTALIBCODE_MK0_1; }
        }
    }
}
