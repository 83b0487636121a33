/*
 * Base class for top-resource controls that chart CBQoS classes. It builds a descriptor backed by
 * a CBQoSDAL for the subclass's StatsID, keyed by ClassID and always showing the utilization
 * column. It also supplies parameters that take their flow direction from global settings when the
 * user has not set one. The resource is allowed only where CBQoS is enabled for the node and
 * interface.
 */
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;
using ValteMex.Orion.Web.UI;
using ValteMex.Orion.NPM.Web;
using ValteMex.Netflow.Strings;
using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Web.UI
{
    public abstract class TopResourceCoreCBQoSBase : TopResourceCoreChartBase
    {
        public abstract string StatsID { get; }

        /// <summary>
        /// The resource needs an interface provider, and GetIsAllowed reads the selected
        /// interface's ID.
        /// </summary>
        public override IEnumerable<Type> RequiredInterfaces
        {
            get { return new Type[] { typeof(IInterfaceProvider) }; }
        }

        protected override TopResourceParameters GetResourceParameters(
                                TopResourceDescriptor descriptor,
                                TopResourceProperties properties,
                                bool fillNetObjectAndFilters)
        {
            return new TopCbqosResourceParameters(this, descriptor, properties, fillNetObjectAndFilters);
        }



        protected override TopResourceDescriptor GetDescriptor()
        {
            var reportingDal =
                new CBQoSDAL()
                {
                    StatsId = this.StatsID
                };

            // Both lambdas return empty strings for every item and key, and editing the item count
            // is turned off.
            return new TopResourceDescriptor(reportingDal,
                                    "ClassID",
                                    "CCM",
                                    "ClassName",
                                    string.Empty,
                                    dataItem => string.Empty,
                                    key => string.Empty)
            {
                ResourceType = TopResourceBase.ResourceType.CBQoS,
                ChartLegendFilePath = "~/Orion/TrafficAnalysis/CoreCharts/CBQoSLegend.ascx",
                AlwaysShowUtilizationColumn = true,
                AllowEditItemCount = false,
                CustomMessage = Resources.NTALIBCODE_MK0_1,
            };
        }

        protected class TopCbqosResourceParameters : TopResourceParameters
        {
            public TopCbqosResourceParameters(
                                    BaseResourceControl resourceControl,
                                    TopResourceDescriptor descriptor,
                                    TopResourceProperties properties,
                                    bool fillNetObjectAndFilters)
                : base(resourceControl, descriptor, properties, fillNetObjectAndFilters)
            {
                // When the user has not set a direction, the global default string is parsed into
                // the enum; Enum.Parse throws if the string does not name a member.
                if (Filters != null && Filters.FlowDirectionIsSetManually == false)
                {
                    Filters.FlowDirection = (FlowDirectionFilter.FlowDirectionType)Enum.Parse(
                            typeof(FlowDirectionFilter.FlowDirectionType),
                            GlobalSettingsDALCached.DefaultCbqosFlowDirection
                        );
                }
            }

            /// <summary>
            /// Queries CBQoSDAL with the node and interface IDs, so netObject must have both.
            /// </summary>
            protected override bool GetIsAllowed(NetflowObject netObject)
            {
                return CBQoSDAL.IsCBQoSEnabled(netObject.Node.NodeID, netObject.Interface.InterfaceID);
            }

            /// <summary>
            /// The incoming default is discarded and -1 is passed to the base method instead.
            /// </summary>
            protected override int GetItemCount(TopResourceProperties properties, int defaultItemCount)
            {
                defaultItemCount = -1;
                return base.GetItemCount(properties, defaultItemCount);
            }
        }
    }
}
