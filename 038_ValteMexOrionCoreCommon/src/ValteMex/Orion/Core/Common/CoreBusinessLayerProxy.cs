using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Models.NotificationItem;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// WCF client of the Core business layer. It talks to the business layer of a polling engine (its
    /// address from the Engines table) or of this server; the port and path are the settings
    /// "CoreBusinessLayerPort" and "CoreBusinessLayerPath". A failed call goes to the handler the
    /// proxy was made with; when the handler does not throw, the call returns the default value.
    /// </summary>
    public class CoreBusinessLayerProxy : ClientBase<ICoreBusinessLayer>
    {
        /// <summary>
        /// One static log shared by every proxy instance.
        /// </summary>
        private static readonly Log _log = new Log();

        /// <summary>
        /// May be null; Call then only logs.
        /// </summary>
        private readonly HandleBusinessLayerException _exceptionHandler;

        /// <summary>
        /// Private, so instances come only from the CreateCoreBusinessLayerProxy factories.
        /// </summary>
        private CoreBusinessLayerProxy(HandleBusinessLayerException exceptionHandler, Binding binding, EndpointAddress address)
            : base(binding, address)
        {
            _exceptionHandler = exceptionHandler;
        }

        /// <summary>
        /// Passes no engine and localOnly true, so this overload always targets 127.0.0.1.
        /// </summary>
        public static CoreBusinessLayerProxy CreateCoreBusinessLayerProxy(HandleBusinessLayerException exceptionHandler)
        {
            return CreateCoreBusinessLayerProxy(exceptionHandler, null, true);
        }

        /// <summary>
        /// The business layer of the engine, unless localOnly is set or the engine is unknown: then
        /// that of this server.
        /// </summary>
        public static CoreBusinessLayerProxy CreateCoreBusinessLayerProxy(HandleBusinessLayerException exceptionHandler, int? engineId, bool localOnly)
        {
            string host = (!localOnly && engineId.HasValue ? GetEngineAddress(engineId.Value) : null) ?? "127.0.0.1";
            // Missing settings fall back to these defaults; the values found are used as text
            // without validation.
            string port = ConfigurationManager.AppSettings["CoreBusinessLayerPort"] ?? "17777";
            string path = ConfigurationManager.AppSettings["CoreBusinessLayerPath"] ?? "orion/core/businesslayer";
            var address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/{2}", host, port, path));
            // The unlimited message size lets large replies through, such as DataTables and
            // discovery results.
            var binding = new NetTcpBinding(SecurityMode.Transport) { MaxReceivedMessageSize = int.MaxValue };
            return new CoreBusinessLayerProxy(exceptionHandler, binding, address);
        }

        /// <summary>
        /// Returns null rather than throwing, and logs any exception, so the caller can fall back
        /// to the local address.
        /// </summary>
        private static string GetEngineAddress(int engineId)
        {
            try
            {
                using (SqlCommand command = SqlHelper.GetTextCommand("SELECT IP FROM Engines WHERE EngineID = @engineID"))
                {
                    command.Parameters.AddWithValue("@engineID", engineId);
                    object ip = SqlHelper.ExecuteScalar(command);
                    // ExecuteScalar gives null when no row matches and DBNull when the IP column
                    // is NULL; both map to null.
                    return ip == null || ip == DBNull.Value ? null : ip.ToString();
                }
            }
            catch (Exception ex)
            {
                _log.Error(string.Format("Cannot read the address of engine {0}.", engineId), ex);
                return null;
            }
        }

        /// <summary>
        /// If the handler itself throws, that exception leaves Call and reaches the caller.
        /// Otherwise every failure is turned into default(T): null for lists, tables and models,
        /// false for bool.
        /// </summary>
        private T Call<T>(Func<ICoreBusinessLayer, T> operation)
        {
            try
            {
                return operation(Channel);
            }
            catch (Exception ex)
            {
                _log.Error("Core business layer call failed.", ex);
                if (_exceptionHandler != null)
                    _exceptionHandler(ex);
                // A failed IsHttpsUsed or ValidateWMI therefore returns false, which the caller
                // cannot tell apart from a real false answer.
                return default(T);
            }
        }

        /// <summary>
        /// The remaining methods all follow this shape: the lambda captures the arguments and Call
        /// supplies the channel.
        /// </summary>
        public string GetSiteAddress()
        {
            return Call(bl => bl.GetSiteAddress());
        }

        public bool IsHttpsUsed()
        {
            return Call(bl => bl.IsHttpsUsed());
        }

        public List<ModuleInfo> GetInstalledModules()
        {
            return Call(bl => bl.GetInstalledModules());
        }

        public List<ModuleLicenseInfo> GetModuleLicenseInformation()
        {
            return Call(bl => bl.GetModuleLicenseInformation());
        }

        public bool IsModuleInstalledbyTabName(string tabName)
        {
            return Call(bl => bl.IsModuleInstalledbyTabName(tabName));
        }

        public Dictionary<string, Dictionary<int, string>> GetEngines()
        {
            return Call(bl => bl.GetEngines());
        }

        public List<NotificationItemType> GetNotificationItemTypes()
        {
            return Call(bl => bl.GetNotificationItemTypes());
        }

        public Dictionary<Guid, int> GetAvailableNotificationItemsCounts()
        {
            return Call(bl => bl.GetAvailableNotificationItemsCounts());
        }

        public NotificationItemBase GetLatestNotificationItemByType(Guid typeId)
        {
            return Call(bl => bl.GetLatestNotificationItemByType(typeId));
        }

        public MaintenanceRenewalItem GetLatestMaintenanceRenewalItem()
        {
            return Call(bl => bl.GetLatestMaintenanceRenewalItem());
        }

        public void AcknowledgeNotificationItem(Guid notificationId, string userName, DateTime createdBefore)
        {
            // The true is returned only to fit Call's Func signature and is discarded.
            Call(bl => { bl.AcknowledgeNotificationItem(notificationId, userName, createdBefore); return true; });
        }

        public void AcknowledgeNotificationItemsByType(Guid typeId, string userName, DateTime createdBefore)
        {
            Call(bl => { bl.AcknowledgeNotificationItemsByType(typeId, userName, createdBefore); return true; });
        }

        public void AcknowledgeAllNotificationItems(string userName, DateTime createdBefore)
        {
            Call(bl => { bl.AcknowledgeAllNotificationItems(userName, createdBefore); return true; });
        }

        public DiscoveryConfiguration GetDiscoveryConfigurationByProfile(int profileId)
        {
            return Call(bl => bl.GetDiscoveryConfigurationByProfile(profileId));
        }

        public List<SnmpEntry> GetAllCredentials()
        {
            return Call(bl => bl.GetAllCredentials());
        }

        public List<DateTime> GetDiscoveryResultListOfDates(DiscoveryNodeStatus status)
        {
            return Call(bl => bl.GetDiscoveryResultListOfDates(status));
        }

        public List<int> GetDiscoveryResultListOfProfiles(DiscoveryNodeStatus status)
        {
            return Call(bl => bl.GetDiscoveryResultListOfProfiles(status));
        }

        public List<string> GetDiscoveryResultListOfMachineTypes(DiscoveryNodeStatus status)
        {
            return Call(bl => bl.GetDiscoveryResultListOfMachineTypes(status));
        }

        public DiscoveryResultBase GetDiscoveryResult(int profileId)
        {
            return Call(bl => bl.GetDiscoveryResult(profileId));
        }

        public DiscoveryResultBase FilterIgnoredItems(DiscoveryResultBase result)
        {
            return Call(bl => bl.FilterIgnoredItems(result));
        }

        public DiscoveryNode GetVolumesAndInterfacesForDiscoveryNode(DiscoveryNode node)
        {
            return Call(bl => bl.GetVolumesAndInterfacesForDiscoveryNode(node));
        }

        public void AddDiscoveryIgnoredNode(DiscoveryNode node)
        {
            Call(bl => { bl.AddDiscoveryIgnoredNode(node); return true; });
        }

        public void AddDiscoveryIgnoredNodeNewDiscovery(DiscoveredNode node)
        {
            Call(bl => { bl.AddDiscoveryIgnoredNodeNewDiscovery(node); return true; });
        }

        public void AddDiscoveryIgnoredInterface(DiscoveryNode node, DiscoveryInterface discoveryInterface)
        {
            Call(bl => { bl.AddDiscoveryIgnoredInterface(node, discoveryInterface); return true; });
        }

        public void AddDiscoveryIgnoredVolume(DiscoveryNode node, DiscoveryVolume volume)
        {
            Call(bl => { bl.AddDiscoveryIgnoredVolume(node, volume); return true; });
        }

        public void RemoveDiscoveryNodeFromIgnored(DiscoveryNode node)
        {
            Call(bl => { bl.RemoveDiscoveryNodeFromIgnored(node); return true; });
        }

        /// <summary>
        /// True only when the business layer reports the SNMP test passed; a failed call yields
        /// false unless the handler throws.
        /// </summary>
        public bool ValidateSNMP(SNMPVersion version, string ip, uint port, string community, string authKey, bool authKeyIsPwd, SNMPv3AuthType authType, SNMPv3PrivacyType privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username)
        {
            return Call(bl => bl.ValidateSNMP(version, ip, port, community, authKey, authKeyIsPwd, authType, privacyType, privacyPassword, privKeyIsPwd, context, username));
        }

        public bool ValidateReadWriteSNMP(SNMPVersion version, string ip, uint port, string community, string authKey, bool authKeyIsPwd, SNMPv3AuthType authType, SNMPv3PrivacyType privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username)
        {
            return Call(bl => bl.ValidateReadWriteSNMP(version, ip, port, community, authKey, authKeyIsPwd, authType, privacyType, privacyPassword, privKeyIsPwd, context, username));
        }

        public bool ValidateWMI(string ip, string userName, string password)
        {
            return Call(bl => bl.ValidateWMI(ip, userName, password));
        }

        public DataTable GetNodesCpuIndexCounts(List<string> nodeIds)
        {
            return Call(bl => bl.GetNodesCpuIndexCounts(nodeIds));
        }

        public DataTable GetSortableAlertTable(string netObject, string deviceType, string alertId, string orderBy, int maxRecords, bool showAcknowledged, List<int> limitationIds, bool includeBasic)
        {
            return Call(bl => bl.GetSortableAlertTable(netObject, deviceType, alertId, orderBy, maxRecords, showAcknowledged, limitationIds, includeBasic));
        }

        /// <summary>
        /// A lambda cannot capture an out parameter, so the local more receives the flag inside the
        /// lambda and is copied out after Call returns.
        /// </summary>
        public List<DiscoveryResult> GetDiscoveryResultsList(DiscoveryNodeStatus status, DiscoveryResultsFilterType filterType, object filterValue, bool useLimit, out bool thereIsMoreNodes, bool loadInterfacesAndVolumes)
        {
            bool more = false;
            List<DiscoveryResult> result = Call(bl => bl.GetDiscoveryResultsList(status, filterType, filterValue, useLimit, out more, loadInterfacesAndVolumes));
            // After a failed call, more is still false, so the caller sees no more nodes along
            // with a null list.
            thereIsMoreNodes = more;
            return result;
        }
    }
}
