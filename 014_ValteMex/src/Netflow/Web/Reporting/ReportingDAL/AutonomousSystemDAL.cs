using System;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Web.Reporting.ReportingDAL
{
    /// <summary>
    /// Registration details of an autonomous system for its detail page; the name comes from the reporting
    /// library (<c>ValteMex.Netflow.Reporting.ReportingDAL.AutonomousSystemDAL.GetAutonomousSystemName</c>).
    /// </summary>
    public static class AutonomousSystemDAL
    {
        public static string GetAsRegistrationDate(int asID)
        {
            return GetColumn("RegistrationDate", asID);
        }

        public static string GetAsOrganization(int asID)
        {
            return GetColumn("Organization", asID);
        }

        public static string GetAsLastUpdated(int asID)
        {
            return GetColumn("LastUpdated", asID);
        }

        /// <summary>
        /// The column of the AS as text; empty when the AS or the value is missing.
        /// </summary>
        private static string GetColumn(string column, int asID)
        {
            using (var command = SqlHelper.GetTextCommand(string.Format("SELECT {0} FROM NetFlowAutonomousSystems WHERE ID = @ID", column)))
            {
                command.Parameters.AddWithValue("@ID", asID);
                object value = SqlHelper.ExecuteScalar(command);
                return value == null || value is DBNull ? string.Empty : Convert.ToString(value);
            }
        }
    }
}
