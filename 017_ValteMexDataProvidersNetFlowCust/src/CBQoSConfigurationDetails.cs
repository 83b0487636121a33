/*
 * Serves the NTA.CBQoSConfigurationDetails entity by reading a node ID and optional interface and
 * policy IDs from the query's custom arguments and passing them to
 * CBQoSDAL.GetConfigurationDetailsData, whose records are returned unchanged.
 */
namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using ValteMex.Netflow.Reporting.ReportingDAL;

    internal class CBQoSConfigurationDetails : Base.CustomEntityBase
    {
        public override string EntityName
        {
            get
            {
                return "NTA.CBQoSConfigurationDetails";
            }
        }

        protected override IEnumerable<IDataRecord> GetDataInternal(Base.CustomEntityInfo entity)
        {
            var args = entity.Arguments.CustomArguments;
            // NodeID is the one required argument; without it, the method throws before any DAL
            // call is made.
            if (!args.ContainsKey("NodeID"))
            {
                throw new InvalidOperationException("NodeID must be specified.");
            }

            var nodeId = Convert.ToInt32(args["NodeID"]);
            // An absent InterfaceID or PolicyID stays 0, and present values go through
            // Convert.ToInt32, so a non-numeric string throws FormatException.
            var interfaceId = 0;
            var policyId = 0;

            if (args.ContainsKey("InterfaceID"))
            {
                interfaceId = Convert.ToInt32(args["InterfaceID"]);
            }

            if (args.ContainsKey("PolicyID"))
            {
                policyId = Convert.ToInt32(args["PolicyID"]);
            }

            var cbQoSDAL = new CBQoSDAL();
            return cbQoSDAL.GetConfigurationDetailsData(nodeId, interfaceId, policyId);
        }
    }
}
