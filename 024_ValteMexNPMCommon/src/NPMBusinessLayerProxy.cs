/*
 * Reaches the NPM business layer over net.tcp. The factory builds the endpoint from an engine's IP
 * or the local address, plus the configured port and path. Each operation runs through Call, which
 * logs any failure and hands it to the handler. When the handler does not throw, the operation
 * returns a default value: Guid.Empty, null, 0 or false.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ValteMex.Logging;
using ValteMex.NPM.Common.Models.Discovery.InterfaceDiscovery;
using ValteMex.Orion.Common;

namespace ValteMex.NPM.Common
{
    /// <summary>
    /// WCF client of the NPM business layer. It talks to the business layer of a polling engine (its
    /// address from the Engines table) or of this server; the port and path are the settings
    /// "NPMBusinessLayerPort" and "NPMBusinessLayerPath". A failed call goes to the handler the
    /// proxy was made with; when the handler does not throw, the call returns the default value.
    /// </summary>
    public class NPMBusinessLayerProxy : ClientBase<INPMBusinessLayer>
    {
        private static readonly Log _log = new Log();

        private readonly HandleBusinessLayerException _exceptionHandler;

        private NPMBusinessLayerProxy(HandleBusinessLayerException exceptionHandler, Binding binding, EndpointAddress address)
            : base(binding, address)
        {
            _exceptionHandler = exceptionHandler;
        }

        public static NPMBusinessLayerProxy CreateNPMBusinessLayerProxy(HandleBusinessLayerException exceptionHandler)
        {
            // With no engine ID the host lookup is skipped, so this always targets 127.0.0.1.
            return CreateNPMBusinessLayerProxy(exceptionHandler, null);
        }

        /// <summary>
        /// With createByEngineId the engine's address is looked up; otherwise (or when the engine is
        /// unknown) the business layer of this server is used.
        /// </summary>
        public static NPMBusinessLayerProxy CreateNPMBusinessLayerProxy(HandleBusinessLayerException exceptionHandler, int? engineID, bool createByEngineId = true, Binding binding = null)
        {
            string host = (createByEngineId && engineID.HasValue ? GetEngineAddress(engineID.Value) : null) ?? "127.0.0.1";
            string port = ConfigurationManager.AppSettings["NPMBusinessLayerPort"] ?? "17777";
            string path = ConfigurationManager.AppSettings["NPMBusinessLayerPath"] ?? "orion/npm/businesslayer";
            var address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", host, port, path));
            // Without a given binding, each proxy gets a transport-secured TCP binding with
            // ten-minute open, send and receive timeouts.
            return new NPMBusinessLayerProxy(exceptionHandler, binding ?? CreateNPMBusinessLayerTcpBinding(TimeSpan.FromMinutes(10)), address);
        }

        public static Binding CreateNPMBusinessLayerTcpBinding(TimeSpan timeout)
        {
            // The maximum message size is raised to int.MaxValue so large results, such as long
            // interface arrays, are not rejected for size.
            return new NetTcpBinding(SecurityMode.Transport)
            {
                OpenTimeout = timeout,
                SendTimeout = timeout,
                ReceiveTimeout = timeout,
                MaxReceivedMessageSize = int.MaxValue
            };
        }

        private static string GetEngineAddress(int engineID)
        {
            try
            {
                using (SqlCommand command = SqlHelper.GetTextCommand("SELECT IP FROM Engines WHERE EngineID = @engineID"))
                {
                    command.Parameters.AddWithValue("@engineID", engineID);
                    object ip = SqlHelper.ExecuteScalar(command);
                    // No row and a database NULL both give null, which the factory treats as "use
                    // the local address".
                    return ip == null || ip == DBNull.Value ? null : ip.ToString();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed so proxy creation still succeeds against the
                // local business layer.
                _log.Error(string.Format("Cannot read the address of engine {0}.", engineID), ex);
                return null;
            }
        }

        private T Call<T>(Func<INPMBusinessLayer, T> operation)
        {
            try
            {
                // Channel opens the connection on first use. Failures there and faults from the
                // operation are caught alike.
                return operation(Channel);
            }
            catch (Exception ex)
            {
                _log.Error("NPM business layer call failed.", ex);
                if (_exceptionHandler != null)
                    _exceptionHandler(ex);
                // When the handler returns normally, callers cannot tell a failure from a real
                // default result. For example, GetLicensedInterfaceCount reports 0.
                return default(T);
            }
        }

        public Guid StartLiteDiscoveryOnNode(int nodeId, bool doFullDiscovery)
        {
            return Call(bl => bl.StartLiteDiscoveryOnNode(nodeId, doFullDiscovery));
        }

        public DiscoveredLiteInterface[] GetLiteDiscoveryResults(Guid guid)
        {
            return Call(bl => bl.GetLiteDiscoveryResults(guid));
        }

        public DiscoveredLiteInterface[] ImportLiteDiscovery(int nodeId, Guid guid, DiscoveredLiteInterface[] ifacesToImport, AddPollers pollers)
        {
            return Call(bl => bl.ImportLiteDiscovery(nodeId, guid, ifacesToImport, pollers));
        }

        public int CreateNewInterface(Orion.Core.Common.Models.Interface _interface)
        {
            return Call(bl => bl.CreateNewInterface(_interface));
        }

        public void UpdateScheduledJobWatchers()
        {
            // The void operation is wrapped to return a dummy value so it can use the same error
            // path as the others.
            Call(bl => { bl.UpdateScheduledJobWatchers(); return true; });
        }

        public bool SNMPQuery(string netObject, string oid, string snmpGetType, out Dictionary<string, string> response)
        {
            // An out parameter cannot be assigned inside a lambda, so a local captures it and is
            // copied out afterwards. After a failure, response is null and the method returns
            // false.
            Dictionary<string, string> result = null;
            bool answered = Call(bl => bl.SNMPQuery(netObject, oid, snmpGetType, out result));
            response = result;
            return answered;
        }

        public int GetLicensedInterfaceCount()
        {
            return Call(bl => bl.GetLicensedInterfaceCount());
        }
    }
}
