using System;
using System.Configuration;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Connections to the information service: of this server, or of the main polling engine. The
    /// address is the appSetting "SWOISv3.IndicationEndpoint" with {0} for the server, the binding
    /// the client endpoint "OrionTcpBinding_IndicationReporterv3".
    /// </summary>
    public static class InformationServiceConnectionProvider
    {
        /// <summary>
        /// The server name of the main (primary) polling engine, from the Engines table.
        /// </summary>
        public static string GetMainHostServerName()
        {
            using (var cmd = SqlHelper.GetTextCommand("SELECT TOP 1 ServerName FROM Engines WHERE ServerType = @serverType"))
            {
                cmd.Parameters.AddWithValue("@serverType", "Primary");
                object name = SqlHelper.ExecuteScalar(cmd);
                return name == null || name is DBNull ? "localhost" : name.ToString();
            }
        }

        public static IndicationReporterProxy CreateReporterToMainHostV3()
        {
            return CreateReporterV3(GetMainHostServerName());
        }

        internal static IndicationReporterProxy CreateReporterV3(string serverName)
        {
            string endpoint = string.Format(ConfigurationManager.AppSettings["SWOISv3.IndicationEndpoint"], serverName);
            return new IndicationReporterProxy("OrionTcpBinding_IndicationReporterv3", endpoint);
        }
    }
}
