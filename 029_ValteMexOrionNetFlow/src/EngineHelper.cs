using System;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Common.Utility;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Helper class for NPM and Netflow Primary/Secondary port operation.
    /// Assumed that the class exists only once.
    /// This is the NPM version, handles multiple NPM's only.
    /// </summary>
    internal class EngineHelper : IEngineHelper
    {
        static Log log = new Log();
        /// <summary>
        /// Engine IPs are cached for ten minutes, so a changed address in dbo.Engines can go unseen
        /// for up to that long.
        /// </summary>
        readonly KeyValueCache<int, string> engineIpAddresses;

        /// <summary>
        /// The constructor queries the database twice and throws InvalidOperationException if there
        /// is no primary engine row or no row for this machine name. Construction therefore needs a
        /// reachable database with both rows in place.
        /// </summary>
        internal EngineHelper(bool isMainEngine)
        {
            this.IsThisMainEngine = isMainEngine;
            this.PrimaryEngineIP = this.GetPrimaryEngineIP();
            this.CurrentEngineID = this.GetCurrentEngineID();
            this.engineIpAddresses = new KeyValueCache<int, string>(TimeSpan.FromMinutes(10.0));

            log.InfoFormat("EngineHelper created. IsMainEngine: {0}, PrimaryEngineIP: {1}, CurrentEngineID: {2}", 
                IsThisMainEngine, PrimaryEngineIP, CurrentEngineID );
        }

        /// <summary>
        /// Indicates if NetFlow Service runs on primary server
        /// This flag is related to determine if this NetFlow service
        /// has the main or the addition port opened
        /// </summary>
        public bool IsThisMainEngine { get; private set; }

        /// <summary>
        /// IP Address of the main engine's NetFlow service
        /// </summary>
        public string PrimaryEngineIP { get; private set; }

        /// <summary>
        /// Gets current engine id
        /// </summary>
        public int CurrentEngineID { get; private set; }

        /// <summary>
        /// gets IP address of engine id
        /// </summary>
        /// <param name="engineId"></param>
        /// <returns></returns>
        public string GetEngineIp(int engineId)
        {
            // Despite its name, this variable holds the cached IP string.
            string id;
            if (this.engineIpAddresses.TryGetValue(engineId, out id))
            {
                log.DebugFormat("GetEngineIp returning IP address '{0}' from cache for EngineID {1}", id, engineId);
                return id;
            }

            log.DebugFormat("IP Address for EngineID {0} not found in cache, loading.", engineId);

            string sql = @"SELECT IP FROM dbo.Engines WHERE EngineID=@EngineID";
            string result = null;

            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("@EngineID", engineId);
                // A non-string or DBNull result becomes null through "as" and is treated the same
                // as a missing row.
                result = SqlHelper.ExecuteScalar(command) as string;
            }

            if (result != null)
            {
                log.DebugFormat("IP Address for EngineID {0} loaded: {1}.", engineId, result);
                // Only successful lookups are cached, so an unknown engine ID hits the database
                // and throws on every call.
                this.engineIpAddresses.StoreValue(engineId, result);
                return result;
            }

            string reason = string.Format("Unable to get IP address for EngineID {0}", engineId);

            log.Error(reason);
            throw new InvalidOperationException(reason);
        }
        /// <summary>
        /// Loads IP address of primary engine
        /// </summary>
        /// <returns></returns>
        private string GetPrimaryEngineIP()
        {
            // If more than one row has ServerType 'Primary', ExecuteScalar takes the first row
            // returned, so which one wins is not fixed.
            string sql = @"SELECT IP FROM dbo.Engines WHERE ServerType=@ServerType";
            string result = null;

            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.AddWithValue("@ServerType", "Primary");
                result = SqlHelper.ExecuteScalar(command) as string;
            }

            if (result != null)
            {
                log.InfoFormat("Primary Engine IP is: {0}", result);
                return result;
            }

            string message = "Unable to get IP address of primary engine.";
            log.Error(message);
            throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Retrieves the EngineID of current engine
        /// </summary>
        /// <returns>EngineID of current engine</returns>
        private int GetCurrentEngineID()
        {
            string sql = @"SELECT EngineID FROM dbo.Engines WHERE ServerName=@ServerName";
            int? result = null;

            using (SqlCommand command = SqlHelper.GetTextCommand(sql))
            {
                // The match is on this machine's NetBIOS name. A ServerName stored in a different
                // form does not match, and the constructor throws.
                command.Parameters.AddWithValue("@ServerName", Environment.MachineName);
                // The "as int?" cast yields null for any type other than int, so a column of a
                // different numeric type is also reported as not found.
                result = SqlHelper.ExecuteScalar(command) as int?;
            }

            if(result != null)
            {
                log.InfoFormat("Current EngineID is: {0}", result.Value);
                return result.Value;
            }

            string message = "Unable to get EngineID of primary engine.";
            log.Error(message);
            throw new InvalidOperationException(message);
        }
    }
}
