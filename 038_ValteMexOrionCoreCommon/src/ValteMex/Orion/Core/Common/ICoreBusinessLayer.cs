/*
 * Declares the WCF service contract through which clients reach the Core business layer. It covers
 * site and module information, notification items and their acknowledgement, discovery results and
 * ignore lists, checks of SNMP and WMI credentials, and data tables for nodes and alerts. Every
 * argument and result crosses the service boundary, so each type used here must be serializable by
 * WCF.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Models.NotificationItem;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// The operations of the Core business layer service that its clients call.
    /// </summary>
    [ServiceContract(Name = "CoreBusinessLayer", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [Proxy.Hubble.Hubble]
    public interface ICoreBusinessLayer
    {
        [OperationContract] string GetSiteAddress();
        [OperationContract] bool IsHttpsUsed();
        [OperationContract] List<ModuleInfo> GetInstalledModules();
        [OperationContract] List<ModuleLicenseInfo> GetModuleLicenseInformation();
        [OperationContract] bool IsModuleInstalledbyTabName(string tabName);
        [OperationContract] Dictionary<string, Dictionary<int, string>> GetEngines();

        [OperationContract] List<NotificationItemType> GetNotificationItemTypes();
        [OperationContract] Dictionary<Guid, int> GetAvailableNotificationItemsCounts();
        [OperationContract] NotificationItemBase GetLatestNotificationItemByType(Guid typeId);
        [OperationContract] MaintenanceRenewalItem GetLatestMaintenanceRenewalItem();
        /// <summary>
        /// The three acknowledgement calls take the acknowledging user's name and a createdBefore
        /// time. They differ only in scope: one notification, one type, or all of them.
        /// </summary>
        [OperationContract] void AcknowledgeNotificationItem(Guid notificationId, string userName, DateTime createdBefore);
        [OperationContract] void AcknowledgeNotificationItemsByType(Guid typeId, string userName, DateTime createdBefore);
        [OperationContract] void AcknowledgeAllNotificationItems(string userName, DateTime createdBefore);

        [OperationContract] DiscoveryConfiguration GetDiscoveryConfigurationByProfile(int profileId);
        [OperationContract] List<SnmpEntry> GetAllCredentials();
        /// <summary>
        /// Each of the three takes the discovery node status. Their element types match the
        /// DateOfFinished, ProfileID and MachineType filters of GetDiscoveryResultsList.
        /// </summary>
        [OperationContract] List<DateTime> GetDiscoveryResultListOfDates(DiscoveryNodeStatus status);
        [OperationContract] List<int> GetDiscoveryResultListOfProfiles(DiscoveryNodeStatus status);
        [OperationContract] List<string> GetDiscoveryResultListOfMachineTypes(DiscoveryNodeStatus status);
        /// <summary>
        /// filterValue is typed object and is read according to filterType. thereIsMoreNodes is an
        /// out parameter, which WCF carries back in the reply alongside the returned list.
        /// </summary>
        [OperationContract] List<DiscoveryResult> GetDiscoveryResultsList(DiscoveryNodeStatus status, DiscoveryResultsFilterType filterType, object filterValue, bool useLimit, out bool thereIsMoreNodes, bool loadInterfacesAndVolumes);
        [OperationContract] DiscoveryResultBase GetDiscoveryResult(int profileId);
        [OperationContract] DiscoveryResultBase FilterIgnoredItems(DiscoveryResultBase result);
        [OperationContract] DiscoveryNode GetVolumesAndInterfacesForDiscoveryNode(DiscoveryNode node);
        [OperationContract] void AddDiscoveryIgnoredNode(DiscoveryNode node);
        [OperationContract] void AddDiscoveryIgnoredNodeNewDiscovery(DiscoveredNode node);
        [OperationContract] void AddDiscoveryIgnoredInterface(DiscoveryNode node, DiscoveryInterface discoveryInterface);
        [OperationContract] void AddDiscoveryIgnoredVolume(DiscoveryNode node, DiscoveryVolume volume);
        [OperationContract] void RemoveDiscoveryNodeFromIgnored(DiscoveryNode node);

        /// <summary>
        /// The read check and the read-write check take the same parameters. community applies to
        /// SNMP versions 1 and 2c, while username, context, and the auth and privacy types and keys
        /// apply to version 3. Each IsPwd flag tells whether its key is given as a password.
        /// </summary>
        [OperationContract] bool ValidateSNMP(SNMPVersion version, string ip, uint port, string community, string authKey, bool authKeyIsPwd, SNMPv3AuthType authType, SNMPv3PrivacyType privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username);
        [OperationContract] bool ValidateReadWriteSNMP(SNMPVersion version, string ip, uint port, string community, string authKey, bool authKeyIsPwd, SNMPv3AuthType authType, SNMPv3PrivacyType privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username);
        [OperationContract] bool ValidateWMI(string ip, string userName, string password);

        [OperationContract] DataTable GetNodesCpuIndexCounts(List<string> nodeIds);
        [OperationContract] DataTable GetSortableAlertTable(string netObject, string deviceType, string alertId, string orderBy, int maxRecords, bool showAcknowledged, List<int> limitationIds, bool includeBasic);
    }
}
