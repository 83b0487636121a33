/*
 * Reads and writes discovery profiles, their child rows and discovery results through entry
 * classes that each wrap one kind of database row. Reading a configuration maps a profile entry
 * into a DiscoveryConfiguration and turns the stored milliseconds, seconds and minutes into
 * TimeSpans. Storing does the reverse and replaces each child set (ranges, subnets, bulk IPs,
 * VMware and SNMP credentials) by deleting the old rows before inserting new ones. Result loading
 * groups node rows into one DiscoveryResult per profile and can add interfaces and volumes per
 * node. Results are deleted through the ordered discovery plugins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.ModuleManager;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Common.Snmp;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
    public static class DiscoveryDatabase
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Marked obsolete as an error, so any code that references this field fails to compile.
        /// </summary>
        [Obsolete("Do not use this property - will be removed.", true)]
        public static bool _isInterfaceAllowed = new FeatureManager().AllowInterfaces;

        /// <summary>
        /// Evaluated once, when the class is initialized; LoadInterfacesAndVolumesForNode reads it
        /// to decide whether interface rows are loaded at all.
        /// </summary>
        static private readonly bool isNPM = ModuleManager.InstanceWithCache.IsThereModule("NPM");

        /// <summary>
        /// Creates new discovery configuration from passed object
        /// </summary>
        /// <param name="configuration">old discovery configuration object</param>
        /// <returns>Id of created profield</returns>
        /// <remarks>that positive result doesn't mean that result in database is correct - some data can be lost</remarks>
        [Obsolete("This method belongs to old discovery process. Use implementation of IDiscoveryDAL", true)]
        public static int CreateNewConfiguration(DiscoveryConfiguration configuration)
        {
            // The configuration must be new. The profile row is inserted here and its ID is
            // written back into the configuration. StoreDiscoveryConfiguration then saves the
            // child rows and overwrites the profile fields, so the values passed to Insert below
            // last only for the fields that method does not set.
            if (configuration.ProfileID != null)
                throw new ArgumentException("Property configuration.ProfileID has a value.");

            // Plugin configurations are serialized to an XML string, which is the form the profile
            // row takes them in.
            string pluginConfig = configuration.PluginConfigurations.ToXml();
            //create new discovery profile
            DiscoveryProfileEntry profileEntry = DiscoveryProfileEntry.Insert(
                string.Empty,
                string.Empty,
                0,
                DateTime.MaxValue,
                0,
                new DiscoveryComplexStatus(DiscoveryStatus.Finished, string.Empty),
                Guid.Empty,
                0,
                0,
                0,
                0,
                0,
                0,
                false,
                false,
                true,
                false,
                false,
                DiscoverySelectionMethod.Scheduled,
                0,
                DateTime.MinValue,
                0,
                false,  // false == inactive by default
                pluginConfig);

            // A null entry means the insert failed; the exception comes before ProfileID is set,
            // so the configuration is left without an ID.
            if (profileEntry == null)
                throw new Exception("Unable to create profile.");

            configuration.ProfileID = profileEntry.ProfileID;
            StoreDiscoveryConfiguration(configuration);

            return profileEntry.ProfileID;
        }

        /// <summary>
        /// Builds a configuration from the profile row alone; ranges, subnets, bulk IPs and
        /// credentials are not read here. The ESX timeout comes from the VMware DAL, not the
        /// profile, and a missing profile throws.
        /// </summary>
        public static DiscoveryConfiguration GetDiscoveryConfiguration(int profileID)
        {
            //get profile
            DiscoveryProfileEntry profileEntry = DiscoveryProfileEntry.GetProfileByID(profileID);
            if (profileEntry == null)
                throw new Exception(string.Format("Requested profile {0} not found.", profileID));

            DiscoveryConfiguration returnValue = new DiscoveryConfiguration();
            returnValue.PollForESX = profileEntry.PollESX;
            returnValue.ESXTimeout = VMwareDAL.GetVMwareEXSAPITimeout();
            returnValue.Name = profileEntry.Name;
            returnValue.Description = profileEntry.Description;
            returnValue.ProfileID = profileID;
            returnValue.EngineID = profileEntry.EngineID;
            returnValue.Status = profileEntry.Status;
            returnValue.SnmpRetries = profileEntry.SNMPRetries;
            // Stored as milliseconds, so an SNMPTimeout of 2500 gives 2.5 seconds; SearchTimeout
            // on the next line uses the same unit.
            returnValue.SnmpTimeout = new TimeSpan(0, 0, 0, 0, profileEntry.SNMPTimeout);
            returnValue.SearchTimeout = new TimeSpan(0, 0, 0, 0, profileEntry.SearchTimeout);
            // RepeatInterval is stored in seconds and passed as the seconds argument;
            // Convert.ToInt32 throws OverflowException if the stored long is outside the Int32
            // range.
            returnValue.RepeatInterval = new TimeSpan(0, 0, Convert.ToInt32(profileEntry.RepeatInterval));
            returnValue.HopCount = profileEntry.HopCount;
            returnValue.SipSocket = profileEntry.SIPPort;
            returnValue.LastRun = profileEntry.LastRun;
            returnValue.JobID = profileEntry.JobID;
            returnValue.RuntimeInSeconds = profileEntry.RuntimeInSeconds;
            returnValue.DuplicateNodes = profileEntry.DuplicateNodes;
            returnValue.OperationallyUp = profileEntry.ImportUpInterface;
            returnValue.OperationallyDown = profileEntry.ImportDownInterface;
            returnValue.Shutdown = profileEntry.ImportShutdownInterface;
            returnValue.SelectionMethod = profileEntry.SelectionMethod;
            // The three-argument TimeSpan constructor takes hours, minutes, seconds, so JobTimeout
            // and ScheduleRunFrequency are read as minutes: a JobTimeout of 90 gives 1 h 30 min.
            returnValue.JobTimeout = new TimeSpan(0, profileEntry.JobTimeout, 0);
            returnValue.ScheduleRunAtTime = profileEntry.ScheduleRunAtTime;
            returnValue.ScheduleRunFrequency = new TimeSpan(0, profileEntry.ScheduleRunFrequency, 0);
            returnValue.ActiveProfile = profileEntry.Active;
            // MyAddress is not part of the profile row and starts empty.
            returnValue.MyAddress = String.Empty;
            returnValue.PluginConfigurations = new DiscoveryPluginItems<DiscoveryPluginConfigurationBase>(profileEntry.PluginConfigurations);
            return returnValue;
        }

        /// <summary>
        /// Store discovery configuration to database
        /// </summary>
        /// <param name="configuration">Discovery configuration, that will be store to database</param>
        [Obsolete("This method belongs to old discovery process. Use implementation of IDiscoveryDAL", true)]
        public static void StoreDiscoveryConfiguration(DiscoveryConfiguration configuration)
        {
            // Each child set is replaced by deleting every existing row for the profile and then
            // inserting the configuration's items, so an empty list in the configuration clears
            // that set. A missing profile throws before anything is deleted.
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            if (configuration.ProfileID == null)
                throw new ArgumentNullException("configuration.ProfileID");
            //get profile
            DiscoveryProfileEntry profile = DiscoveryProfileEntry.GetProfileByID(configuration.ProfileID.Value);
            if (profile == null)
                throw new Exception(string.Format("Requested profile {0} not found.", configuration.ProfileID));

            //delete old search ranges
            ICollection<DiscoveryProfileSearchRangeEntry> data = DiscoveryProfileSearchRangeEntry.GetSearchRangesByProfile(configuration.ProfileID.Value);
            foreach (DiscoveryProfileSearchRangeEntry item in data)
                item.Delete();

            //create new search ranges
            foreach (IPAddressRange ipAddress in configuration.AddressRange)
                DiscoveryProfileSearchRangeEntry.Insert(ipAddress.RangeBegin, ipAddress.RangeEnd, configuration.ProfileID.Value);

            //delete old subnets
            ICollection<DiscoveryProfileSubnetEntry> subnetData = DiscoveryProfileSubnetEntry.GetSubnetsByProfile(configuration.ProfileID.Value);
            foreach (DiscoveryProfileSubnetEntry item in subnetData)
                item.Delete();
            //create new subnet ranges
            foreach (Subnet subnet in configuration.SubnetList)
                DiscoveryProfileSubnetEntry.Insert(configuration.ProfileID.Value, subnet.SubnetIP, subnet.SubnetMask, subnet.Selected);

            //delete old bulk IP addresses
            ICollection<DiscoveryProfileIPBulkEntry> ipBulkData = DiscoveryProfileIPBulkEntry.GetIPBulkByProfile(configuration.ProfileID.Value);
            foreach (DiscoveryProfileIPBulkEntry item in ipBulkData)
                item.Delete();

            foreach (string IP in configuration.BulkList)
                DiscoveryProfileIPBulkEntry.Insert(configuration.ProfileID.Value, IP);

            profile.PollESX = configuration.PollForESX;

            // VMware credentials are removed in one call and inserted again with their list index
            // as the second argument, so they follow the configuration list's order.
            DiscoveryProfileVMwareCredentialsEntry.DeleteVMwareCredentialsByProfile(configuration.ProfileID.Value);
            for (int i = 0; i < configuration.VMwareCredentials.Count; i++)
                DiscoveryProfileVMwareCredentialsEntry.Insert(configuration.ProfileID.Value, i, configuration.VMwareCredentials[i]);

            profile.Name = configuration.Name;
            profile.Description = configuration.Description;
            profile.EngineID = configuration.EngineID;
            profile.Status = configuration.Status;
            profile.SNMPRetries = (short)configuration.SnmpRetries;
            // TimeSpan.MinValue counts as unset and is stored as 0. Otherwise the milliseconds go
            // through Convert.ToInt16, which rounds and throws OverflowException above 32767, so a
            // 40-second timeout (40000 ms) fails here.
            profile.SNMPTimeout = (short)(configuration.SnmpTimeout == TimeSpan.MinValue ? 0 : Convert.ToInt16(configuration.SnmpTimeout.TotalMilliseconds));
            profile.SearchTimeout = (short)(configuration.SearchTimeout == TimeSpan.MinValue ? 0 : Convert.ToInt16(configuration.SearchTimeout.TotalMilliseconds));
            // Stored back as whole seconds; the cast to long drops any fraction, so 90.7 seconds
            // is stored as 90.
            profile.RepeatInterval = (long)(configuration.RepeatInterval == TimeSpan.MinValue ? 0 : configuration.RepeatInterval.TotalSeconds);
            // Convert.ToByte throws OverflowException for a hop count outside 0 to 255.
            profile.HopCount = Convert.ToByte(configuration.HopCount);
            profile.SIPPort = configuration.SipSocket;
            profile.LastRun = configuration.LastRun;
            profile.JobID = configuration.JobID;
            profile.RuntimeInSeconds = configuration.RuntimeInSeconds;
            profile.DuplicateNodes = configuration.DuplicateNodes;
            profile.ImportUpInterface = configuration.OperationallyUp;
            profile.ImportDownInterface = configuration.OperationallyDown;
            profile.ImportShutdownInterface = configuration.Shutdown;
            profile.SelectionMethod = configuration.SelectionMethod;
            // Converted back to minutes to match GetDiscoveryConfiguration. Convert.ToInt32 rounds
            // halves to the even number, so 30 seconds becomes 0 and 90 seconds becomes 2.
            profile.JobTimeout = Convert.ToInt32(configuration.JobTimeout.TotalMinutes);
            profile.ScheduleRunAtTime = configuration.ScheduleRunAtTime;
            profile.ScheduleRunFrequency = Convert.ToInt32(configuration.ScheduleRunFrequency.TotalMinutes);
            profile.Active = configuration.ActiveProfile;
            profile.PluginConfigurations = configuration.PluginConfigurations.ToXml();

            //final update into database
            profile.Update();

            //delete old discovery options
            ICollection<DiscoveryProfileOptionEntry> discoveryOptionsData = DiscoveryProfileOptionEntry.GetDiscoveryOptionsByProfile(configuration.ProfileID.Value);
            // Options and both kinds of SNMP credential links are cleared after the profile
            // update; only credentials are inserted again below.
            foreach (DiscoveryProfileOptionEntry item in discoveryOptionsData)
                item.Delete();

            //delete old discovery settings
            ICollection<DiscoveryProfileCredentialsEntry> credentials = DiscoveryProfileCredentialsEntry.GetCredentialsByProfile(configuration.ProfileID.Value);
            foreach (DiscoveryProfileCredentialsEntry item in credentials)
                item.Delete();
            ICollection<DiscoveryProfileCredentialsV3Entry> credentialsV3 = DiscoveryProfileCredentialsV3Entry.GetCredentialsByProfile(configuration.ProfileID.Value);
            foreach (DiscoveryProfileCredentialsV3Entry item in credentialsV3)
                item.Delete();


            // OrderID is rewritten from list position so the stored order matches the
            // configuration's list; three entries get 0, 1 and 2.
            if (configuration.Snmp.Count > 0)
            {
                for (int i = 0; i < configuration.Snmp.Count; i++)
                {
                    configuration.Snmp[i].OrderID = i;
                }
            }

            //save new ordered credentials
            foreach (SnmpEntry credential in configuration.Snmp)
            {
                // SNMP v1 and v2c entries store only the name with its version. Every other
                // version value goes to the v3 branch.
                if (credential.Version == SNMPVersion.SNMP1 || credential.Version == SNMPVersion.SNMP2C)
                {
                    if (credential.Version == SNMPVersion.SNMP1)
                        DiscoveryProfileCredentialsEntry.Insert(configuration.ProfileID.Value, DiscoverySNMPCredentialsEntry.Insert(BaseSNMPCredentials.SnmpVersions.SNMPv1, credential.Name), credential.Selected, credential.OrderID);
                    else
                        DiscoveryProfileCredentialsEntry.Insert(configuration.ProfileID.Value, DiscoverySNMPCredentialsEntry.Insert(BaseSNMPCredentials.SnmpVersions.SNMPv2c, credential.Name), credential.Selected, credential.OrderID);
                }
                else
                {
                    DiscoverySNMPCredentialsV3Entry.AuthenticationLevels authLevel = DiscoverySNMPCredentialsV3Entry.AuthenticationLevels.NoAuthNoPriv;
                    // Only AuthPriv and AuthNoPriv get their own levels; any other value is stored
                    // as NoAuthNoPriv.
                    switch (credential.AuthLevel)
                    {
                        case SnmpAuthenticationLevel.AuthPriv:
                            authLevel = DiscoverySNMPCredentialsV3Entry.AuthenticationLevels.AuthPriv;
                            break;
                        case SnmpAuthenticationLevel.AuthNoPriv:
                            authLevel = DiscoverySNMPCredentialsV3Entry.AuthenticationLevels.AuthNoPriv;
                            break;
                        default:
                            authLevel = DiscoverySNMPCredentialsV3Entry.AuthenticationLevels.NoAuthNoPriv;
                            break;
                    }
                    DiscoverySNMPCredentialsV3Entry.AuthenticationMethods authMethod = DiscoverySNMPCredentialsV3Entry.AuthenticationMethods.None;
                    // An authentication method is kept only when the level uses authentication.
                    // MD5 and SHA map directly, and anything else is stored as None.
                    if (credential.AuthLevel != SnmpAuthenticationLevel.NoAuthNoPriv)
                    {
                        switch (credential.AuthMethod)
                        {
                            case SnmpAuthMethod.MD5: authMethod = DiscoverySNMPCredentialsV3Entry.AuthenticationMethods.MD5;
                                break;
                            case SnmpAuthMethod.SHA: authMethod = DiscoverySNMPCredentialsV3Entry.AuthenticationMethods.SHA;
                                break;
                            default:
                                authMethod = DiscoverySNMPCredentialsV3Entry.AuthenticationMethods.None;
                                break;
                        }
                    }
                    DiscoverySNMPCredentialsV3Entry.EncryptionMethods encryptMethod = DiscoverySNMPCredentialsV3Entry.EncryptionMethods.None;
                    // An encryption method is stored only for AuthPriv. For the other levels it is
                    // None, even if PrivMethod is set.
                    if (credential.AuthLevel == SnmpAuthenticationLevel.AuthPriv)
                    {
                        switch (credential.PrivMethod)
                        {
                            case SnmpPrivMethod.AES:
                                encryptMethod = DiscoverySNMPCredentialsV3Entry.EncryptionMethods.AES;
                                break;
                            case SnmpPrivMethod.AES192:
                                encryptMethod = DiscoverySNMPCredentialsV3Entry.EncryptionMethods.AES192;
                                break;
                            case SnmpPrivMethod.AES256:
                                encryptMethod = DiscoverySNMPCredentialsV3Entry.EncryptionMethods.AES256;
                                break;
                            case SnmpPrivMethod.DES:
                                encryptMethod = DiscoverySNMPCredentialsV3Entry.EncryptionMethods.DES;
                                break;
                            default:
                                encryptMethod = DiscoverySNMPCredentialsV3Entry.EncryptionMethods.None;
                                break;
                        }
                    }

                    // The v3 credential row is inserted first, and its result links it to the
                    // profile together with Selected and the OrderID set above.
                    DiscoveryProfileCredentialsV3Entry.Insert(configuration.ProfileID.Value,
                        DiscoverySNMPCredentialsV3Entry.Insert(credential.UserName, credential.Context, credential.AuthPassword, credential.PrivPassword, authLevel, authMethod, encryptMethod, credential.AuthIsKey, credential.PrivIsKey), credential.Selected, credential.OrderID);
                }
            }
        }

        /// <summary>
        /// Nodes are grouped by ProfileID into one DiscoveryResult each, kept in the order each
        /// profile first appears. Nodes for profiles 3, 5, 3 give two results: profile 3 with two
        /// nodes and profile 5 with one. The dictionary does the lookup and the list keeps the
        /// order.
        /// </summary>
        public static List<DiscoveryResult> GetDiscoveryResultsList(DiscoveryNodeStatus status, DiscoveryResultsFilterType filterType, object filterValue, bool selectOnlyTopX, out bool thereIsMoreNodes, bool loadInterfacesAndVolumes)
        {
            List<DiscoveryResult> list = new List<DiscoveryResult>();
            Dictionary<int, DiscoveryResult> resultsByProfile = new Dictionary<int, DiscoveryResult>();
            ICollection<DiscoveryNodeEntry> nodes;
            // A load failure is rethrown with the status and filter in the message and the
            // original exception as inner. Because the catch always throws, thereIsMoreNodes is
            // set whenever the method returns.
            try
            {
                log.DebugFormat("Start of getting discovery results from database for status: {0}, filter type: {1}, filter: {2}.", status, filterType, (filterValue == null ? "null" : filterValue));
                nodes = DiscoveryNodeEntry.GetNodesByStatus(status, filterType, filterValue, selectOnlyTopX, out thereIsMoreNodes);
                log.DebugFormat("End of getting discovery results form database for status: {0}, filter type: {1}, filter: {2}.", status, filterType, (filterValue == null ? "null" : filterValue));
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Unable to load discovery results from database for status: {0}, filter type: {1}, filter: {2}.", status, filterType, (filterValue == null ? "null" : filterValue)), ex);
            }

            foreach (DiscoveryNodeEntry node in nodes)
            {
                DiscoveryResult result;
                if (!resultsByProfile.TryGetValue(node.ProfileID, out result))
                {
                    // EngineId comes from the first node seen for the profile.
                    result = new DiscoveryResult(node.ProfileID) { EngineId = node.EngineID };
                    resultsByProfile.Add(node.ProfileID, result);
                    list.Add(result);
                }

                DiscoveryNode discoveryNode = new DiscoveryNode(node.EngineID, node.ProfileID, node.NodeID, node.Name, node.PrimaryAddress);

                // OID and system description are set only for non-empty values; otherwise the node
                // keeps what its constructor gave.
                if (string.IsNullOrEmpty(node.SNMPOidString) == false)
                    discoveryNode.OID = node.SNMPOidString;

                if (string.IsNullOrEmpty(node.SNMPDescription) == false)
                    discoveryNode.SystemDescription = node.SNMPDescription;

                discoveryNode.NodeStatus = node.NodeStatus;
                discoveryNode.TimeStamp = node.TimeStampDateTime;
                discoveryNode.NewInterfacesCount = node.NewInterfacesCount;
                discoveryNode.NewVolumesCount = node.NewVolumesCount;
                discoveryNode.TotalInterfacesCount = node.TotalInterfacesCount;
                discoveryNode.TotalVolumesCount = node.TotalVolumesCount;
                discoveryNode.ManagedNodeId = node.ManagedNodeID;
                discoveryNode.MachineType = node.MachineType;
                discoveryNode.VendorType = node.Vendor;
                discoveryNode.VendorIcon = node.VendorIcon;
                // Interfaces and volumes are loaded only on request, with further lookups for
                // every node.
                if (loadInterfacesAndVolumes)
                    LoadInterfacesAndVolumesForNode(discoveryNode);
                result.DiscoveryNodes.Add(discoveryNode);
            }

            log.DebugFormat("Sending list of discovery results back to BL for status: {0}, filter type: {1}, filter: {2}.", status, filterType, (filterValue == null ? "null" : filterValue));
            return list;
        }
        /// <summary>
        /// Fills interfaces and volumes once per node; InterfacesVolumesLoaded makes later calls do
        /// nothing. Interface rows are read only when the NPM module is present, and volumes are
        /// always read. The last lookup argument is true when InputStatus includes Changed.
        /// </summary>
        public static void LoadInterfacesAndVolumesForNode(DiscoveryNode discNode)
        {
            if (!discNode.InterfacesVolumesLoaded)
            {
                if (isNPM)
                {
                    foreach (DiscoveryNodePhysicalIfEntry ifNode in DiscoveryNodePhysicalIfEntry.GetIfsByNode(discNode.NodeID, discNode.ProfileID, discNode.ManagedNodeId, false, DiscoveryNodeStatusCompare.Contains(discNode.InputStatus, DiscoveryNodeStatus.Changed)))
                    {
                        DiscoveryInterface discInterface = new DiscoveryInterface(
                            ifNode.IfID, ifNode.Type, ifNode.Description, ifNode.OperatingStatus, ifNode.InterfaceStatus, ifNode.IfxName, ifNode.PhysicalAddress, ifNode.IfxAlias);
                        // Each interface gets its type description looked up by interface type.
                        discInterface.InterfaceTypeDescription = DiscoveryDatabaseDAL.GetInterfaceTypeDescription(discInterface.InterfaceType);
                        discNode.Interfaces.Add(discInterface);
                    }
                }

                foreach (DiscoveryNodeStorageEntry ifNode in DiscoveryNodeStorageEntry.GetStorageByNode(discNode.NodeID, discNode.ProfileID, discNode.ManagedNodeId, false, DiscoveryNodeStatusCompare.Contains(discNode.InputStatus, DiscoveryNodeStatus.Changed)))
                {
                    // The stored storage type is cast directly to VolumeType.
                    DiscoveryVolume discVolume = new DiscoveryVolume(ifNode.StorageID, (VolumeType)ifNode.Type, ifNode.Description, ifNode.VolumeStatus);
                    discNode.Volumes.Add(discVolume);
                }
                // Set even when no rows were found, so a node without interfaces or volumes is not
                // queried again.
                discNode.InterfacesVolumesLoaded = true;
            }
        }

        /// <summary>
        /// Delete all of the data contained within all the discovery database tables.
        /// </summary>
        [Obsolete("This method belongs to old discovery process.", true)]
        public static bool DeleteAllData()
        {
            // Deletes profile rows one by one. An empty table returns true. A failed delete makes
            // the result false, but the loop goes on with the remaining profiles.
            ICollection<DiscoveryProfileEntry> data = DiscoveryProfileEntry.GetAllProfiles();

            if (data.Count == 0)
            {
                return true;
            }

            bool retValue = true;

            foreach (DiscoveryProfileEntry item in data)
            {
                if (item.Delete() == false)
                {
                    retValue = false;
                }
            }
            return retValue;
        }

        public static void DeleteResultsByProfile(int profileID)
        {
            try
            {
                // Each plugin that implements IResultManagement deletes its own results, in the
                // helper's plugin order. The try covers the whole loop, so an exception is logged
                // and swallowed and the remaining plugins are skipped.
                foreach (IDiscoveryPlugin plugin in DiscoveryHelper.GetOrderedDiscoveryPlugins())
                {
                    if (plugin is IResultManagement)
                    {
                        ((IResultManagement)plugin).DeleteResultsForProfile(profileID);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Exception occured when deleting results for profile {0}", profileID), ex);
            }
        }

        /// <summary>
        /// Deletes profile from database.
        /// </summary>
        /// <param name="profile">Profile, that will be deleted.</param>
        public static void DeleteProfile(DiscoveryProfileEntry profile)
        {
            // Results are deleted before the profile row. Failures there are only logged, so the
            // profile delete still runs, and a false return from Delete raises an exception.
            if (profile == null)
                throw new ArgumentNullException("Profile couldn't be null.");

            // delete results only, profile is deleted below
            DeleteResultsByProfile(profile.ProfileID);

            if (!profile.Delete())
                throw new ArgumentNullException(string.Format("Deleting of profile {0} failed.", profile.ProfileID));
        }

        /// <summary>
        /// Processes flags from bit mask - inserts option into database.
        /// </summary>
        /// <param name="profileID">ProfileID for optins.</param>
        /// <param name="discFlag">Discovery flag that should be store to database.</param>
        /// <param name="mask">Bit mask used for checking the flag.</param>
        /// <param name="flag">Bit flag used for checking status.</param>
        private static void ProcessFlag(int profileID, DiscoveryProfileOption discFlag, int mask, int flag)
        {
            // Inserts the option when any bit of mask is also set in flag. Mask 4 with flag 6
            // gives 4, so it is inserted; flag 2 gives 0 and nothing is inserted. A negative
            // result, possible when the sign bit is in both, is also skipped.
            if ((flag & mask) > 0)
                DiscoveryProfileOptionEntry.Insert(profileID, discFlag);
        }
    }
}
