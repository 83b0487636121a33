using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Web.Reporting.ReportingDAL
{
    /// <summary>
    /// The top CBQoS classes of an interface and their bytes over time, for the statistic named by StatsId.
    /// </summary>
    public class CBQoSDAL : ReportingDALBase
    {
        public CBQoSDAL() : base(new ValteMex.Netflow.Reporting.ReportingDAL.CBQoSDAL(), "ClassID")
        {
        }

        /// <summary>The statistic (cbQoSStatsDescription.StatsName) the report reads.</summary>
        public string StatsId { get; set; }

        protected override Dictionary<string, string> CustomArguments
        {
            get { return new Dictionary<string, string> { { "StatsID", StatsId } }; }
        }

        protected override ReportingDS.ReportTable NewTopTable()
        {
            return new ReportingDS.TopCBQoSDataTable();
        }

        protected override ReportingDS.ReportDetailTable NewDetailTable()
        {
            return new ReportingDS.CBQoSDetailDataTable();
        }

        /// <summary>Whether the interface has any CBQoS policy.</summary>
        public static bool IsCBQoSEnabled(int nodeId, int interfaceId)
        {
            using (var command = SqlHelper.GetTextCommand("SELECT COUNT(*) FROM cbQoSPolicy WHERE NodeID = @NodeID AND InterfaceID = @InterfaceID"))
            {
                command.Parameters.AddWithValue("@NodeID", nodeId);
                command.Parameters.AddWithValue("@InterfaceID", interfaceId);
                return Convert.ToInt32(SqlHelper.ExecuteScalar(command)) > 0;
            }
        }

        /// <summary>The name of the class map of the policy; empty when the policy is unknown.</summary>
        public static string GetClassName(int policyId)
        {
            using (var command = SqlHelper.GetTextCommand("SELECT cm.CMName FROM cbQoSPolicy p JOIN cbQoSClassMap cm ON cm.CMID = p.CMID WHERE p.PolicyID = @PolicyID"))
            {
                command.Parameters.AddWithValue("@PolicyID", policyId);
                return Convert.ToString(SqlHelper.ExecuteScalar(command));
            }
        }

        /// <summary>The policies and classes of an interface with their rates (policy 0: those in force now).</summary>
        public static DataTable GetCBQoSConfigurationDetails(int nodeId, int interfaceId, int policyId)
        {
            var table = new DataTable("CBQoSConfigurationDetails");
            ReportingDS.Fill(table, new ValteMex.Netflow.Reporting.ReportingDAL.CBQoSDAL().GetConfigurationDetailsData(nodeId, interfaceId, policyId));
            return table;
        }
    }
}
