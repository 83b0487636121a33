#pragma warning disable 1591

namespace ValteMex.Netflow.Strings {
    public partial class Resources {
        
        public static string CW_ColumnStoreCfg_PasswordExpirationMessage {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_PasswordExpirationMessage", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_PasswordExpirationPlural {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_PasswordExpirationPlural", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_PasswordExpirationSingular {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_PasswordExpirationSingular", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_RerunConfigWizard {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_RerunConfigWizard", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ServerConfigDescription {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ServerConfigDescription", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ServerDlgDescription {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ServerDlgDescription", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_SqlAccount {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_SqlAccount", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_StepCheckSqlCompatibility {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_StepCheckSqlCompatibility", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_StepInitLockingMechanism {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_StepInitLockingMechanism", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_StepStoringConnectionString {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_StepStoringConnectionString", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_StepUpdatingAccount {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_StepUpdatingAccount", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_StepUpdatingDatabase {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_StepUpdatingDatabase", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_StepUpdatingDatabaseDetails {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_StepUpdatingDatabaseDetails", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_SwitchUser {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_SwitchUser", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_UpgradeRequired {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_UpgradeRequired", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_UseCurrentUser {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_UseCurrentUser", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_UseExistingAccount {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_UseExistingAccount", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_UseExistingWindowsAccount {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_UseExistingWindowsAccount", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_WindowsAccount {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_WindowsAccount", resourceCulture);
            }
        }

        public static string CW_Migrate_MigratingNbar2 {
            get {
                return ResourceManager.GetString("CW_Migrate_MigratingNbar2", resourceCulture);
            }
        }
        
        public static string CW_Obsolete_Report_Suffix {
            get {
                return ResourceManager.GetString("CW_Obsolete_Report_Suffix", resourceCulture);
            }
        }
        
        public static string CW_PopulateDeletedFlowSourcesOnUpgrade {
            get {
                return ResourceManager.GetString("CW_PopulateDeletedFlowSourcesOnUpgrade", resourceCulture);
            }
        }
        
        public static string Diagnostics_Config_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Config_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_FlowEngines_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_FlowEngines_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Gather_NTA_Performance_Counters_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Gather_NTA_Performance_Counters_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_InstallLog_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_InstallLog_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Log_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Log_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Migration_Statistics_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Migration_Statistics_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Misc_Chart_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Misc_Chart_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Misc_DBConfig_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Misc_DBConfig_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Misc_DBStructure_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Misc_DBStructure_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Misc_FSDB_DBConfig_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Misc_FSDB_DBConfig_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Misc_FSDB_DBStructure_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Misc_FSDB_DBStructure_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Modules_Info_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Modules_Info_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlow_Database_Server_Information_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlow_Database_Server_Information_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlow_Traffic_Analyzer_Diagnostics_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlow_Traffic_Analyzer_Diagnostics_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowAppIPGroups_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowAppIPGroups_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowAppPorts_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowAppPorts_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowApps_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowApps_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowCorrelationState_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowCorrelationState_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowDataBaseMaintenanceStatistic_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowDataBaseMaintenanceStatistic_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowEnginesStatistics_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowEnginesStatistics_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowGlobalSettings_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowGlobalSettings_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowGlobalStates_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowGlobalStates_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowIfIndexMapping_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowIfIndexMapping_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowIfIndexMappingMeraki_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowIfIndexMappingMeraki_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowInterfaceFlowExporterConfiguration_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowInterfaceFlowExporterConfiguration_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowInterfaceSources_Deleted_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowInterfaceSources_Deleted_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowInterfaceSources_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowInterfaceSources_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowIPGroupExternalRelation_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowIPGroupExternalRelation_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowIPGroupRanges_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowIPGroupRanges_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowIPGroups_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowIPGroups_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowMaintenanceHistory_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowMaintenanceHistory_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowNodeProperties_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowNodeProperties_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowNodeSources_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowNodeSources_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowPageLoadStats_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowPageLoadStats_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowSnmpJobs_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowSnmpJobs_Table_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetFlowSources_Table_Cooked_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetFlowSources_Table_Cooked_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NetStat_Information_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NetStat_Information_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NTA_Diagnostics_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NTA_Diagnostics_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NTA_FSDB_Commands_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NTA_FSDB_Commands_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NTA_Installer_Log_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NTA_Installer_Log_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NTA_Jobs_Log_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NTA_Jobs_Log_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NTA_Log_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NTA_Log_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_NTAStorage_Config_Files_Description {
            get {
                return ResourceManager.GetString("Diagnostics_NTAStorage_Config_Files_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Orion_Alerts_With_NTA_Swis_Entities_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Orion_Alerts_With_NTA_Swis_Entities_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Performance_Counters_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Performance_Counters_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Persisted_Options_Cache_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Persisted_Options_Cache_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Raw_Results_From_JobEngine_Jobs_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Raw_Results_From_JobEngine_Jobs_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReportWriter_Schemas_2_Description {
            get {
                return ResourceManager.GetString("Diagnostics_ReportWriter_Schemas_2_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_ReportWriter_Schemas_Description {
            get {
                return ResourceManager.GetString("Diagnostics_ReportWriter_Schemas_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_Templates_Config_Description {
            get {
                return ResourceManager.GetString("Diagnostics_Templates_Config_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_TrafficAnalysis_Config_File_Description {
            get {
                return ResourceManager.GetString("Diagnostics_TrafficAnalysis.Config_File_Description", resourceCulture);
            }
        }
        
        public static string Diagnostics_TransportProtocols_Table_Description {
            get {
                return ResourceManager.GetString("Diagnostics_TransportProtocols_Table_Description", resourceCulture);
            }
        }
        
        public static string Egress_Bytes {
            get {
                return ResourceManager.GetString("Egress_Bytes", resourceCulture);
            }
        }
        
        public static string Egress_Packets {
            get {
                return ResourceManager.GetString("Egress_Packets", resourceCulture);
            }
        }
        
        public static string Error_IPv6NotSupported {
            get {
                return ResourceManager.GetString("Error_IPv6NotSupported", resourceCulture);
            }
        }
        
        public static string FlowDirection_both {
            get {
                return ResourceManager.GetString("FlowDirection_both", resourceCulture);
            }
        }
        
        public static string FlowDirection_egress {
            get {
                return ResourceManager.GetString("FlowDirection_egress", resourceCulture);
            }
        }
        
        public static string FlowDirection_ingress {
            get {
                return ResourceManager.GetString("FlowDirection_ingress", resourceCulture);
            }
        }
        
        public static string Ingress_Bytes {
            get {
                return ResourceManager.GetString("Ingress_Bytes", resourceCulture);
            }
        }
        
        public static string Ingress_Packets {
            get {
                return ResourceManager.GetString("Ingress_Packets", resourceCulture);
            }
        }
        
        public static string IPAddressGroupsConversationFilterPluralTitle {
            get {
                return ResourceManager.GetString("IPAddressGroupsConversationFilterPluralTitle", resourceCulture);
            }
        }
        
        public static string IPAddressGroupsConversationFilterSingleTitle {
            get {
                return ResourceManager.GetString("IPAddressGroupsConversationFilterSingleTitle", resourceCulture);
            }
        }
        
        public static string IPTooltip_And {
            get {
                return ResourceManager.GetString("IPTooltip_And", resourceCulture);
            }
        }
        
        public static string IPTooltip_Between {
            get {
                return ResourceManager.GetString("IPTooltip_Between", resourceCulture);
            }
        }
        
        public static string IPTooltip_ConversationIPAddresses {
            get {
                return ResourceManager.GetString("IPTooltip_ConversationIPAddresses", resourceCulture);
            }
        }
        
        public static string IPTooltip_CouldNotResolve {
            get {
                return ResourceManager.GetString("IPTooltip_CouldNotResolve", resourceCulture);
            }
        }
        
        public static string IPTooltip_EndpointIPAddress {
            get {
                return ResourceManager.GetString("IPTooltip_EndpointIPAddress", resourceCulture);
            }
        }
        
        public static string IPVersion_Both {
            get {
                return ResourceManager.GetString("IPVersion_Both", resourceCulture);
            }
        }
        
        public static string IPVersion_IPv4 {
            get {
                return ResourceManager.GetString("IPVersion_IPv4", resourceCulture);
            }
        }
        
        public static string IPVersion_IPv6 {
            get {
                return ResourceManager.GetString("IPVersion_IPv6", resourceCulture);
            }
        }
        
        public static string LIBCODE_VB0_9 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_9", resourceCulture);
            }
        }
        
        public static string Migration_Final_MigrationFailed {
            get {
                return ResourceManager.GetString("Migration_Final_MigrationFailed", resourceCulture);
            }
        }
        
        public static string Migration_Final_MigrationFinished {
            get {
                return ResourceManager.GetString("Migration_Final_MigrationFinished", resourceCulture);
            }
        }
        
        public static string Migration_Final_Ok {
            get {
                return ResourceManager.GetString("Migration_Final_Ok", resourceCulture);
            }
        }
        
        public static string Migration_Maintenance_Finished {
            get {
                return ResourceManager.GetString("Migration_Maintenance_Finished", resourceCulture);
            }
        }
        
        public static string Migration_Maintenance_Running {
            get {
                return ResourceManager.GetString("Migration_Maintenance_Running", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_Analyzing {
            get {
                return ResourceManager.GetString("Migration_Welcome_Analyzing", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_AnalyzingTime {
            get {
                return ResourceManager.GetString("Migration_Welcome_AnalyzingTime", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_DatabaseError {
            get {
                return ResourceManager.GetString("Migration_Welcome_DatabaseError", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_NotAvailable {
            get {
                return ResourceManager.GetString("Migration_Welcome_NotAvailable", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_OldestData {
            get {
                return ResourceManager.GetString("Migration_Welcome_OldestData", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_PercentComplete {
            get {
                return ResourceManager.GetString("Migration_Welcome_PercentComplete", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_RowsToConvert {
            get {
                return ResourceManager.GetString("Migration_Welcome_RowsToConvert", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_SelectDatabase {
            get {
                return ResourceManager.GetString("Migration_Welcome_SelectDatabase", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_Start {
            get {
                return ResourceManager.GetString("Migration_Welcome_Start", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_Status {
            get {
                return ResourceManager.GetString("Migration_Welcome_Status", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_TotalRows {
            get {
                return ResourceManager.GetString("Migration_Welcome_TotalRows", resourceCulture);
            }
        }
        
        public static string Migration_Welcome_Version {
            get {
                return ResourceManager.GetString("Migration_Welcome_Version", resourceCulture);
            }
        }
        
        public static string MsSqlConfigurationContol_ClickToSelectDatabase {
            get {
                return ResourceManager.GetString("MsSqlConfigurationContol_ClickToSelectDatabase", resourceCulture);
            }
        }
        
        public static string NTA_FilterParser_FilterItemIsNotEncoded {
            get {
                return ResourceManager.GetString("NTA_FilterParser_FilterItemIsNotEncoded", resourceCulture);
            }
        }
        
        public static string NTA_FilterParser_NoItems {
            get {
                return ResourceManager.GetString("NTA_FilterParser_NoItems", resourceCulture);
            }
        }
        
        public static string NTA_FilterParser_WrongItemFormat {
            get {
                return ResourceManager.GetString("NTA_FilterParser_WrongItemFormat", resourceCulture);
            }
        }
        
        public static string NTA_FilterParser_WrongPrefix {
            get {
                return ResourceManager.GetString("NTA_FilterParser_WrongPrefix", resourceCulture);
            }
        }
        
        public static string NTA_Label_IpAddressGroupClassA {
            get {
                return ResourceManager.GetString("NTA_Label_IpAddressGroupClassA", resourceCulture);
            }
        }
        
        public static string NTA_Label_IpAddressGroupClassB {
            get {
                return ResourceManager.GetString("NTA_Label_IpAddressGroupClassB", resourceCulture);
            }
        }
        
        public static string NTA_Label_IpAddressGroupClassC {
            get {
                return ResourceManager.GetString("NTA_Label_IpAddressGroupClassC", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_AdvancedApplicationsFilterList {
            get {
                return ResourceManager.GetString("NTAAlertMessages_AdvancedApplicationsFilterList", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_ApplicationInTopXAppsAlertMessageStructure {
            get {
                return ResourceManager.GetString("NTAAlertMessages_ApplicationInTopXAppsAlertMessageStructure", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_ApplicationsFilterList {
            get {
                return ResourceManager.GetString("NTAAlertMessages_ApplicationsFilterList", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_ApplicationThresholdAlertMessageStructure {
            get {
                return ResourceManager.GetString("NTAAlertMessages_ApplicationThresholdAlertMessageStructure", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_bpsValue {
            get {
                return ResourceManager.GetString("NTAAlertMessages_bpsValue", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_ConjunctionAnd {
            get {
                return ResourceManager.GetString("NTAAlertMessages_ConjunctionAnd", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_ConjunctionOr {
            get {
                return ResourceManager.GetString("NTAAlertMessages_ConjunctionOr", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_EndpointsFilterList {
            get {
                return ResourceManager.GetString("NTAAlertMessages_EndpointsFilterList", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_Filtered {
            get {
                return ResourceManager.GetString("NTAAlertMessages_Filtered", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_GbpsValue {
            get {
                return ResourceManager.GetString("NTAAlertMessages_GbpsValue", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_GeneralListSeparator {
            get {
                return ResourceManager.GetString("NTAAlertMessages_GeneralListSeparator", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_In {
            get {
                return ResourceManager.GetString("NTAAlertMessages_In", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_InterfaceDescription {
            get {
                return ResourceManager.GetString("NTAAlertMessages_InterfaceDescription", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_IPAddressGroupsFilterList {
            get {
                return ResourceManager.GetString("NTAAlertMessages_IPAddressGroupsFilterList", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_kbpsValue {
            get {
                return ResourceManager.GetString("NTAAlertMessages_kbpsValue", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_MbpsValue {
            get {
                return ResourceManager.GetString("NTAAlertMessages_MbpsValue", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_NoAlertDataMessageStructure {
            get {
                return ResourceManager.GetString("NTAAlertMessages_NoAlertDataMessageStructure", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_NotIn {
            get {
                return ResourceManager.GetString("NTAAlertMessages_NotIn", resourceCulture);
            }
        }
        
        public static string NTAAlertMessages_TbpsValue {
            get {
                return ResourceManager.GetString("NTAAlertMessages_TbpsValue", resourceCulture);
            }
        }
        
        public static string NTACannotConnectToFSDB {
            get {
                return ResourceManager.GetString("NTACannotConnectToFSDB", resourceCulture);
            }
        }
        
        public static string NTACannotConnectToFSDBServer {
            get {
                return ResourceManager.GetString("NTACannotConnectToFSDBServer", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_AK0_1 {
            get {
                return ResourceManager.GetString("NTACFGDATA_AK0_1", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_AK0_2 {
            get {
                return ResourceManager.GetString("NTACFGDATA_AK0_2", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_AK0_3 {
            get {
                return ResourceManager.GetString("NTACFGDATA_AK0_3", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_AK0_4 {
            get {
                return ResourceManager.GetString("NTACFGDATA_AK0_4", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_BackupFailedAlert {
            get {
                return ResourceManager.GetString("NTACFGDATA_BackupFailedAlert", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_BackupFailedAlert_Description {
            get {
                return ResourceManager.GetString("NTACFGDATA_BackupFailedAlert_Description", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_BackupFailedAlert_Message {
            get {
                return ResourceManager.GetString("NTACFGDATA_BackupFailedAlert_Message", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_BackupFailedAlert_Name {
            get {
                return ResourceManager.GetString("NTACFGDATA_BackupFailedAlert_Name", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_BackupFailedAlert_Subject {
            get {
                return ResourceManager.GetString("NTACFGDATA_BackupFailedAlert_Subject", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_BackupFailedAlert_Title {
            get {
                return ResourceManager.GetString("NTACFGDATA_BackupFailedAlert_Title", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_CBQoSStats_Drops {
            get {
                return ResourceManager.GetString("NTACFGDATA_CBQoSStats_Drops", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_CBQoSStats_PostPolicy {
            get {
                return ResourceManager.GetString("NTACFGDATA_CBQoSStats_PostPolicy", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_CBQoSStats_PrePolicy {
            get {
                return ResourceManager.GetString("NTACFGDATA_CBQoSStats_PrePolicy", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_CountryDetails_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_CountryDetails_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_DomainDetails_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_DomainDetails_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_1 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_1", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_10 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_10", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_11 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_11", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_12 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_12", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_13 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_13", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_14 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_14", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_15 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_15", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_16 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_16", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_17 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_17", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_18 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_18", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_19 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_19", resourceCulture);
            }
        }

        public static string NTACFGDATA_MK0_2 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_2", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_20 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_20", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_21 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_21", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_22 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_22", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_23 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_23", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_24 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_24", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_25 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_25", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
