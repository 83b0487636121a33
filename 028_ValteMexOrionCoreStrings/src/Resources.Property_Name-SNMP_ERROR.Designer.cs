namespace ValteMex.Orion.Core.Strings {
    internal partial class Resources {
        
        internal static string Property_Name_ChildStatus {
            get {
                return ResourceManager.GetString("Property_Name_ChildStatus", resourceCulture);
            }
        }
        
        internal static string Property_Name_Community {
            get {
                return ResourceManager.GetString("Property_Name_Community", resourceCulture);
            }
        }
        
        internal static string Property_Name_Contact {
            get {
                return ResourceManager.GetString("Property_Name_Contact", resourceCulture);
            }
        }
        
        internal static string Property_Name_CPULoad {
            get {
                return ResourceManager.GetString("Property_Name_CPULoad", resourceCulture);
            }
        }
        
        internal static string Property_Name_CustomPollerLastStatisticsPoll {
            get {
                return ResourceManager.GetString("Property_Name_CustomPollerLastStatisticsPoll", resourceCulture);
            }
        }
        
        internal static string Property_Name_CustomPollerLastStatisticsPollSuccess {
            get {
                return ResourceManager.GetString("Property_Name_CustomPollerLastStatisticsPollSuccess", resourceCulture);
            }
        }
        
        internal static string Property_Name_Description {
            get {
                return ResourceManager.GetString("Property_Name_Description", resourceCulture);
            }
        }
        
        internal static string Property_Name_DNS {
            get {
                return ResourceManager.GetString("Property_Name_DNS", resourceCulture);
            }
        }
        
        internal static string Property_Name_DynamicIP {
            get {
                return ResourceManager.GetString("Property_Name_DynamicIP", resourceCulture);
            }
        }
        
        internal static string Property_Name_EngineID {
            get {
                return ResourceManager.GetString("Property_Name_EngineID", resourceCulture);
            }
        }
        
        internal static string Property_Name_EntityType {
            get {
                return ResourceManager.GetString("Property_Name_EntityType", resourceCulture);
            }
        }
        
        internal static string Property_Name_External {
            get {
                return ResourceManager.GetString("Property_Name_External", resourceCulture);
            }
        }
        
        internal static string Property_Name_GroupStatus {
            get {
                return ResourceManager.GetString("Property_Name_GroupStatus", resourceCulture);
            }
        }
        
        internal static string Property_Name_IOSImage {
            get {
                return ResourceManager.GetString("Property_Name_IOSImage", resourceCulture);
            }
        }
        
        internal static string Property_Name_IOSVersion {
            get {
                return ResourceManager.GetString("Property_Name_IOSVersion", resourceCulture);
            }
        }
        
        internal static string Property_Name_IP_Address {
            get {
                return ResourceManager.GetString("Property_Name_IP_Address", resourceCulture);
            }
        }
        
        internal static string Property_Name_IP_Address_Type {
            get {
                return ResourceManager.GetString("Property_Name_IP_Address_Type", resourceCulture);
            }
        }
        
        internal static string Property_Name_LastBoot {
            get {
                return ResourceManager.GetString("Property_Name_LastBoot", resourceCulture);
            }
        }
        
        internal static string Property_Name_LastSync {
            get {
                return ResourceManager.GetString("Property_Name_LastSync", resourceCulture);
            }
        }
        
        internal static string Property_Name_Location {
            get {
                return ResourceManager.GetString("Property_Name_Location", resourceCulture);
            }
        }
        
        internal static string Property_Name_MachineType {
            get {
                return ResourceManager.GetString("Property_Name_MachineType", resourceCulture);
            }
        }
        
        internal static string Property_Name_MaxResponseTime {
            get {
                return ResourceManager.GetString("Property_Name_MaxResponseTime", resourceCulture);
            }
        }
        
        internal static string Property_Name_MemoryUsed {
            get {
                return ResourceManager.GetString("Property_Name_MemoryUsed", resourceCulture);
            }
        }
        
        internal static string Property_Name_MinResponseTime {
            get {
                return ResourceManager.GetString("Property_Name_MinResponseTime", resourceCulture);
            }
        }
        
        internal static string Property_Name_Name {
            get {
                return ResourceManager.GetString("Property_Name_Name", resourceCulture);
            }
        }
        
        internal static string Property_Name_NextPoll {
            get {
                return ResourceManager.GetString("Property_Name_NextPoll", resourceCulture);
            }
        }
        
        internal static string Property_Name_NextRediscovery {
            get {
                return ResourceManager.GetString("Property_Name_NextRediscovery", resourceCulture);
            }
        }
        
        internal static string Property_Name_NodeID {
            get {
                return ResourceManager.GetString("Property_Name_NodeID", resourceCulture);
            }
        }
        
        internal static string Property_Name_NodeName {
            get {
                return ResourceManager.GetString("Property_Name_NodeName", resourceCulture);
            }
        }
        
        internal static string Property_Name_ObjectSubType {
            get {
                return ResourceManager.GetString("Property_Name_ObjectSubType", resourceCulture);
            }
        }
        
        internal static string Property_Name_PercentLoss {
            get {
                return ResourceManager.GetString("Property_Name_PercentLoss", resourceCulture);
            }
        }
        
        internal static string Property_Name_PercentMemoryUsed {
            get {
                return ResourceManager.GetString("Property_Name_PercentMemoryUsed", resourceCulture);
            }
        }
        
        internal static string Property_Name_PollInterval {
            get {
                return ResourceManager.GetString("Property_Name_PollInterval", resourceCulture);
            }
        }
        
        internal static string Property_Name_RediscoveryInterval {
            get {
                return ResourceManager.GetString("Property_Name_RediscoveryInterval", resourceCulture);
            }
        }
        
        internal static string Property_Name_ResponseTime {
            get {
                return ResourceManager.GetString("Property_Name_ResponseTime", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWCommunity {
            get {
                return ResourceManager.GetString("Property_Name_RWCommunity", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWSNMPV3AuthKey {
            get {
                return ResourceManager.GetString("Property_Name_RWSNMPV3AuthKey", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWSNMPV3AuthKeyIsPwd {
            get {
                return ResourceManager.GetString("Property_Name_RWSNMPV3AuthKeyIsPwd", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWSNMPV3AuthMethod {
            get {
                return ResourceManager.GetString("Property_Name_RWSNMPV3AuthMethod", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWSNMPV3Context {
            get {
                return ResourceManager.GetString("Property_Name_RWSNMPV3Context", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWSNMPV3PrivKey {
            get {
                return ResourceManager.GetString("Property_Name_RWSNMPV3PrivKey", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWSNMPV3PrivKeyIsPwd {
            get {
                return ResourceManager.GetString("Property_Name_RWSNMPV3PrivKeyIsPwd", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWSNMPV3PrivMethod {
            get {
                return ResourceManager.GetString("Property_Name_RWSNMPV3PrivMethod", resourceCulture);
            }
        }
        
        internal static string Property_Name_RWSNMPV3Username {
            get {
                return ResourceManager.GetString("Property_Name_RWSNMPV3Username", resourceCulture);
            }
        }
        
        internal static string Property_Name_Severity {
            get {
                return ResourceManager.GetString("Property_Name_Severity", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV2Only {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV2Only", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV3AuthKey {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV3AuthKey", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV3AuthKeyIsPwd {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV3AuthKeyIsPwd", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV3AuthMethod {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV3AuthMethod", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV3Context {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV3Context", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV3PrivKey {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV3PrivKey", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV3PrivKeyIsPwd {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV3PrivKeyIsPwd", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV3PrivMethod {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV3PrivMethod", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPV3Username {
            get {
                return ResourceManager.GetString("Property_Name_SNMPV3Username", resourceCulture);
            }
        }
        
        internal static string Property_Name_SNMPVersion {
            get {
                return ResourceManager.GetString("Property_Name_SNMPVersion", resourceCulture);
            }
        }
        
        internal static string Property_Name_StatCollection {
            get {
                return ResourceManager.GetString("Property_Name_StatCollection", resourceCulture);
            }
        }
        
        internal static string Property_Name_Status {
            get {
                return ResourceManager.GetString("Property_Name_Status", resourceCulture);
            }
        }
        
        internal static string Property_Name_StatusDescription {
            get {
                return ResourceManager.GetString("Property_Name_StatusDescription", resourceCulture);
            }
        }
        
        internal static string Property_Name_StatusLED {
            get {
                return ResourceManager.GetString("Property_Name_StatusLED", resourceCulture);
            }
        }
        
        internal static string Property_Name_SysName {
            get {
                return ResourceManager.GetString("Property_Name_SysName", resourceCulture);
            }
        }
        
        internal static string Property_Name_SysObjectID {
            get {
                return ResourceManager.GetString("Property_Name_SysObjectID", resourceCulture);
            }
        }
        
        internal static string Property_Name_SystemUpTime {
            get {
                return ResourceManager.GetString("Property_Name_SystemUpTime", resourceCulture);
            }
        }
        
        internal static string Property_Name_TotalMemory {
            get {
                return ResourceManager.GetString("Property_Name_TotalMemory", resourceCulture);
            }
        }
        
        internal static string Property_Name_Unmanaged {
            get {
                return ResourceManager.GetString("Property_Name_Unmanaged", resourceCulture);
            }
        }
        
        internal static string Property_Name_UnManageFrom {
            get {
                return ResourceManager.GetString("Property_Name_UnManageFrom", resourceCulture);
            }
        }
        
        internal static string Property_Name_UnManageUntil {
            get {
                return ResourceManager.GetString("Property_Name_UnManageUntil", resourceCulture);
            }
        }
        
        internal static string Property_Name_Vendor {
            get {
                return ResourceManager.GetString("Property_Name_Vendor", resourceCulture);
            }
        }
        
        internal static string Property_Name_VendorIcon {
            get {
                return ResourceManager.GetString("Property_Name_VendorIcon", resourceCulture);
            }
        }
        
        internal static string RCBanner_Title {
            get {
                return ResourceManager.GetString("RCBanner_Title", resourceCulture);
            }
        }
        
        internal static string Report_Triggered_Alerts__Last_30_Days {
            get {
                return ResourceManager.GetString("Report_Triggered_Alerts__Last_30_Days", resourceCulture);
            }
        }
        
        internal static string Report_Triggered_and_Reset_Alerts__Last_30_Days {
            get {
                return ResourceManager.GetString("Report_Triggered_and_Reset_Alerts__Last_30_Days", resourceCulture);
            }
        }
        
        internal static string Report_UCS_entities {
            get {
                return ResourceManager.GetString("Report_UCS_entities", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_1 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_1", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_10 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_10", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_11 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_11", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_12 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_12", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_13 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_13", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_14 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_14", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_15 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_15", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_16 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_16", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_17 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_17", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_18 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_18", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_19 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_19", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_2 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_2", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_3 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_3", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_4 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_4", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_5 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_5", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_6 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_6", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_7 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_7", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_8 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_8", resourceCulture);
            }
        }
        
        internal static string REPORTPARSER_YK0_9 {
            get {
                return ResourceManager.GetString("REPORTPARSER_YK0_9", resourceCulture);
            }
        }
        
        internal static string Resources_AvgDiscUsed30days_Title {
            get {
                return ResourceManager.GetString("Resources_AvgDiscUsed30days_Title", resourceCulture);
            }
        }
        
        internal static string Resources_AvgDiscUsedToday_Title {
            get {
                return ResourceManager.GetString("Resources_AvgDiscUsedToday_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Last25AuditEvents_Title {
            get {
                return ResourceManager.GetString("Resources_Last25AuditEvents_Title", resourceCulture);
            }
        }
        
        internal static string Resources_LastXXAuditEvents_Title {
            get {
                return ResourceManager.GetString("Resources_LastXXAuditEvents_Title", resourceCulture);
            }
        }
        
        internal static string Resources_NodeChartsV2_Subtitle {
            get {
                return ResourceManager.GetString("Resources_NodeChartsV2_Subtitle", resourceCulture);
            }
        }
        
        internal static string Resources_NodeChartsV2_Title {
            get {
                return ResourceManager.GetString("Resources_NodeChartsV2_Title", resourceCulture);
            }
        }
        
        internal static string Resources_PercentDiscSpaceLast30_Title {
            get {
                return ResourceManager.GetString("Resources_PercentDiscSpaceLast30_Title", resourceCulture);
            }
        }
        
        internal static string Resources_PercentDiscSpaceToday_Title {
            get {
                return ResourceManager.GetString("Resources_PercentDiscSpaceToday_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Period_EachMinute {
            get {
                return ResourceManager.GetString("Resources_Period_EachMinute", resourceCulture);
            }
        }
        
        internal static string Resources_Reports_Subtitle {
            get {
                return ResourceManager.GetString("Resources_Reports_Subtitle", resourceCulture);
            }
        }
        
        internal static string Resources_Reports_Title {
            get {
                return ResourceManager.GetString("Resources_Reports_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_AvgDiskSecPerTransfer_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_AvgDiskSecPerTransfer_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_AvgRespTime_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_AvgRespTime_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_CPULoad_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_CPULoad_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_DiscSpace_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_DiscSpace_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_DiskQueueLength_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_DiskQueueLength_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_MemoryUtil_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_MemoryUtil_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_PercentLoss_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_PercentLoss_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_RespTime_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_RespTime_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top10_TotalIOPS_Title {
            get {
                return ResourceManager.GetString("Resources_Top10_TotalIOPS_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_AvgDiskSecPerTransfer_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_AvgDiskSecPerTransfer_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_AvgRespTime_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_AvgRespTime_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_CPULoad_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_CPULoad_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_DiscSpace_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_DiscSpace_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_DiskQueueLength_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_DiskQueueLength_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_MemoryUtil_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_MemoryUtil_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_PercentLoss_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_PercentLoss_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_RespTime_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_RespTime_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Top25_TotalIOPS_Title {
            get {
                return ResourceManager.GetString("Resources_Top25_TotalIOPS_Title", resourceCulture);
            }
        }
        
        internal static string Resources_TopXX_Subtitle {
            get {
                return ResourceManager.GetString("Resources_TopXX_Subtitle", resourceCulture);
            }
        }
        
        internal static string Resources_TopXX_Title {
            get {
                return ResourceManager.GetString("Resources_TopXX_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Traps_SubTilte {
            get {
                return ResourceManager.GetString("Resources_Traps_SubTilte", resourceCulture);
            }
        }
        
        internal static string Resources_Traps_Title {
            get {
                return ResourceManager.GetString("Resources_Traps_Title", resourceCulture);
            }
        }
        
        internal static string Resources_Trend {
            get {
                return ResourceManager.GetString("Resources_Trend", resourceCulture);
            }
        }
        
        internal static string Resources_VolumeCharts_Subtitle {
            get {
                return ResourceManager.GetString("Resources_VolumeCharts_Subtitle", resourceCulture);
            }
        }
        
        internal static string Resources_VolumeCharts_Title {
            get {
                return ResourceManager.GetString("Resources_VolumeCharts_Title", resourceCulture);
            }
        }
        
        internal static string Resources_VolumeChartsV2_Subtitle {
            get {
                return ResourceManager.GetString("Resources_VolumeChartsV2_Subtitle", resourceCulture);
            }
        }
        
        internal static string Resources_VolumeChartsV2_Title {
            get {
                return ResourceManager.GetString("Resources_VolumeChartsV2_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_Alerts_SubTitle {
            get {
                return ResourceManager.GetString("ResourcesConfig_Alerts_SubTitle", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_Alerts_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_Alerts_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_ContainerDetails_SubTitle {
            get {
                return ResourceManager.GetString("ResourcesConfig_ContainerDetails_SubTitle", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_ContainerDetails_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_ContainerDetails_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_Gauges_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_Gauges_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_Inventory_SubTitle {
            get {
                return ResourceManager.GetString("ResourcesConfig_Inventory_SubTitle", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_Inventory_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_Inventory_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_MultiSourceCharts_SubTitle {
            get {
                return ResourceManager.GetString("ResourcesConfig_MultiSourceCharts_SubTitle", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_MultiSourceCharts_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_MultiSourceCharts_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_MultiSourceChartsV2_SubTitle {
            get {
                return ResourceManager.GetString("ResourcesConfig_MultiSourceChartsV2_SubTitle", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_MultiSourceChartsV2_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_MultiSourceChartsV2_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_NodeCharts_SubTitle {
            get {
                return ResourceManager.GetString("ResourcesConfig_NodeCharts_SubTitle", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_NodeCharts_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_NodeCharts_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_NodeDetails_SubTitle {
            get {
                return ResourceManager.GetString("ResourcesConfig_NodeDetails_SubTitle", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_NodeDetails_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_NodeDetails_Title", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_NodeSummary_SubTitle {
            get {
                return ResourceManager.GetString("ResourcesConfig_NodeSummary_SubTitle", resourceCulture);
            }
        }
        
        internal static string ResourcesConfig_NodeSummary_Title {
            get {
                return ResourceManager.GetString("ResourcesConfig_NodeSummary_Title", resourceCulture);
            }
        }
        
        internal static string ScheduleDiscoveryHelper_ListItem_1 {
            get {
                return ResourceManager.GetString("ScheduleDiscoveryHelper_ListItem_1", resourceCulture);
            }
        }
        
        internal static string ScheduleDiscoveryHelper_ListItem_2 {
            get {
                return ResourceManager.GetString("ScheduleDiscoveryHelper_ListItem_2", resourceCulture);
            }
        }
        
        internal static string ScheduleDiscoveryHelper_ListItem_3 {
            get {
                return ResourceManager.GetString("ScheduleDiscoveryHelper_ListItem_3", resourceCulture);
            }
        }
        
        internal static string ScheduleDiscoveryHelper_ListItem_4 {
            get {
                return ResourceManager.GetString("ScheduleDiscoveryHelper_ListItem_4", resourceCulture);
            }
        }
        
        internal static string ScheduleDiscoveryHelper_ListItem_5 {
            get {
                return ResourceManager.GetString("ScheduleDiscoveryHelper_ListItem_5", resourceCulture);
            }
        }
        
        internal static string ScheduleDiscoveryHelper_ListItem_6 {
            get {
                return ResourceManager.GetString("ScheduleDiscoveryHelper_ListItem_6", resourceCulture);
            }
        }
        
        internal static string ServerType_additional {
            get {
                return ResourceManager.GetString("ServerType_additional", resourceCulture);
            }
        }
        
        internal static string ServerType_primary {
            get {
                return ResourceManager.GetString("ServerType_primary", resourceCulture);
            }
        }
        
        internal static string ServiceManagerAppName_valtemex_netperfmon {
            get {
                return ResourceManager.GetString("ServiceManagerAppName_valtemex_netperfmon", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_1 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_1", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_10 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_10", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_11 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_11", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_12 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_12", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_2 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_2", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_3 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_3", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_4 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_4", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_5 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_5", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_6 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_6", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_7 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_7", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_8 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_8", resourceCulture);
            }
        }
        
        internal static string ServiceManagerCODE_TM0_9 {
            get {
                return ResourceManager.GetString("ServiceManagerCODE_TM0_9", resourceCulture);
            }
        }
        
        internal static string ServiceManagerStatus_continuing {
            get {
                return ResourceManager.GetString("ServiceManagerStatus_continuing", resourceCulture);
            }
        }
        
        internal static string ServiceManagerStatus_paused {
            get {
                return ResourceManager.GetString("ServiceManagerStatus_paused", resourceCulture);
            }
        }
        
        internal static string ServiceManagerStatus_pausing {
            get {
                return ResourceManager.GetString("ServiceManagerStatus_pausing", resourceCulture);
            }
        }
        
        internal static string ServiceManagerStatus_running {
            get {
                return ResourceManager.GetString("ServiceManagerStatus_running", resourceCulture);
            }
        }
        
        internal static string ServiceManagerStatus_started {
            get {
                return ResourceManager.GetString("ServiceManagerStatus_started", resourceCulture);
            }
        }
        
        internal static string ServiceManagerStatus_starting {
            get {
                return ResourceManager.GetString("ServiceManagerStatus_starting", resourceCulture);
            }
        }
        
        internal static string ServiceManagerStatus_stopped {
            get {
                return ResourceManager.GetString("ServiceManagerStatus_stopped", resourceCulture);
            }
        }
        
        internal static string ServiceManagerStatus_stopping {
            get {
                return ResourceManager.GetString("ServiceManagerStatus_stopping", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31000 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31000", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31002 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31002", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31005 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31005", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31017 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31017", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31040 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31040", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31200 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31200", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31204 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31204", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31206 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31206", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31207 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31207", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31208 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31208", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31209 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31209", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31210 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31210", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31211 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31211", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31212 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31212", resourceCulture);
            }
        }
        
        internal static string SNMP_ERROR_31214 {
            get {
                return ResourceManager.GetString("SNMP_ERROR_31214", resourceCulture);
            }
        }
    }
}
