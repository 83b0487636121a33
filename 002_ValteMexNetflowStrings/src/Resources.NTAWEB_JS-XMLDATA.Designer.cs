namespace ValteMex.Netflow.Strings {
    public partial class Resources {

        public static string NTAWEB_JS_Ext4Grid_Ingress {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Ext4Grid_Ingress", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Ext4Grid_PageSizeText {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Ext4Grid_PageSizeText", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Ext4Grid_Search {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Ext4Grid_Search", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Interfaces_EgressCell {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Interfaces_EgressCell", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Interfaces_EgressColumn {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Interfaces_EgressColumn", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Interfaces_IngressCell {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Interfaces_IngressCell", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Interfaces_IngressColumn {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Interfaces_IngressColumn", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Interfaces_InterfaceColumn {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Interfaces_InterfaceColumn", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Interfaces_PagingDisplayMsg {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Interfaces_PagingDisplayMsg", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Interfaces_PagingEmptyMsg {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Interfaces_PagingEmptyMsg", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Interfaces_UpdateErrorMsg {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Interfaces_UpdateErrorMsg", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_NodesMoreActions_EnablingNetFlow {
            get {
                return ResourceManager.GetString("NTAWEB_JS_NodesMoreActions_EnablingNetFlow", resourceCulture);
            }
        }
        
        public static string NTAWeb_Notifications_SqlDbMaintenanceForceModeFailed {
            get {
                return ResourceManager.GetString("NTAWeb_Notifications_SqlDbMaintenanceForceModeFailed", resourceCulture);
            }
        }
        
        public static string NTAWEBCODE_OSC_109 {
            get {
                return ResourceManager.GetString("NTAWEBCODE_OSC_109", resourceCulture);
            }
        }
        
        public static string NTAWEBCODE_OSC_112 {
            get {
                return ResourceManager.GetString("NTAWEBCODE_OSC_112", resourceCulture);
            }
        }
        
        public static string NTAWEBCODE_OSC_113 {
            get {
                return ResourceManager.GetString("NTAWEBCODE_OSC_113", resourceCulture);
            }
        }
        
        public static string NTAWEBCODE_TM0_71 {
            get {
                return ResourceManager.GetString("NTAWEBCODE_TM0_71", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_AK0_14 {
            get {
                return ResourceManager.GetString("NTAWEBJS_AK0_14", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_AK0_21 {
            get {
                return ResourceManager.GetString("NTAWEBJS_AK0_21", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_AK0_7 {
            get {
                return ResourceManager.GetString("NTAWEBJS_AK0_7", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_DemoMSGBox_FunctionalityDisabled {
            get {
                return ResourceManager.GetString("NTAWEBJS_DemoMSGBox_FunctionalityDisabled", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_MM0_1 {
            get {
                return ResourceManager.GetString("NTAWEBJS_MM0_1", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_MM0_2 {
            get {
                return ResourceManager.GetString("NTAWEBJS_MM0_2", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_MM0_4 {
            get {
                return ResourceManager.GetString("NTAWEBJS_MM0_4", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_MM0_5 {
            get {
                return ResourceManager.GetString("NTAWEBJS_MM0_5", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_MM0_6 {
            get {
                return ResourceManager.GetString("NTAWEBJS_MM0_6", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_TM0_1 {
            get {
                return ResourceManager.GetString("NTAWEBJS_TM0_1", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_TM0_2 {
            get {
                return ResourceManager.GetString("NTAWEBJS_TM0_2", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB0_1 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB0_1", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB0_2 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB0_2", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB0_3 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB0_3", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB0_4 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB0_4", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB0_5 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB0_5", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB0_6 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB0_6", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB1_1 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB1_1", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB1_2 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB1_2", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB1_3 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB1_3", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB1_4 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB1_4", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB1_5 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB1_5", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB1_6 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB1_6", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_VB1_7 {
            get {
                return ResourceManager.GetString("NTAWEBJS_VB1_7", resourceCulture);
            }
        }
        
        public static string OperationType_added {
            get {
                return ResourceManager.GetString("OperationType_added", resourceCulture);
            }
        }
        
        public static string OperationType_changed {
            get {
                return ResourceManager.GetString("OperationType_changed", resourceCulture);
            }
        }
        
        public static string OperationType_removed {
            get {
                return ResourceManager.GetString("OperationType_removed", resourceCulture);
            }
        }
        
        public static string Separator_Comma {
            get {
                return ResourceManager.GetString("Separator_Comma", resourceCulture);
            }
        }
        
        public static string SQLDATA_OSC_1 {
            get {
                return ResourceManager.GetString("SQLDATA_OSC_1", resourceCulture);
            }
        }
        
        public static string TooltipPluginExtension_FlowVersion {
            get {
                return ResourceManager.GetString("TooltipPluginExtension_FlowVersion", resourceCulture);
            }
        }

        public static string TopApplicationsWlcFirstLevel {
            get {
                return ResourceManager.GetString("TopApplicationsWlcFirstLevel", resourceCulture);
            }
        }

        public static string TransferredData_Received {
            get {
                return ResourceManager.GetString("TransferredData_Received", resourceCulture);
            }
        }
        
        public static string TransferredData_Transferred {
            get {
                return ResourceManager.GetString("TransferredData_Transferred", resourceCulture);
            }
        }
        
        public static string TransferredData_Transmitted {
            get {
                return ResourceManager.GetString("TransferredData_Transmitted", resourceCulture);
            }
        }
        
        public static string TypeOfService_Unknown {
            get {
                return ResourceManager.GetString("TypeOfService_Unknown", resourceCulture);
            }
        }

        public static string TrafficClass_NorthSouth {
            get {
                return ResourceManager.GetString("TrafficClass_NorthSouth", resourceCulture);
            }
        }

        public static string TrafficClass_EastWest {
            get {
                return ResourceManager.GetString("TrafficClass_EastWest", resourceCulture);
            }
        }

        public static string TrafficClass_NotClassified {
            get {
                return ResourceManager.GetString("TrafficClass_NotClassified", resourceCulture);
            }
        }

        public static string UDTXMLDATA_AK1_22 {
            get {
                return ResourceManager.GetString("UDTXMLDATA_AK1_22", resourceCulture);
            }
        }
        
        public static string UDTXMLDATA_AK1_24 {
            get {
                return ResourceManager.GetString("UDTXMLDATA_AK1_24", resourceCulture);
            }
        }

        public static string UniqueVisitors_VisitorsCaption {
            get {
                return ResourceManager.GetString("UniqueVisitors_VisitorsCaption", resourceCulture);
            }
        }

        public static string UTN_UnmanageableInterfaceEvent {
            get {
                return ResourceManager.GetString("UTN_UnmanageableInterfaceEvent", resourceCulture);
            }
        }
        
        public static string ViewTitle_advanced_application {
            get {
                return ResourceManager.GetString("ViewTitle_advanced_application", resourceCulture);
            }
        }
        
        public static string ViewTitle_application {
            get {
                return ResourceManager.GetString("ViewTitle_application", resourceCulture);
            }
        }
        
        public static string ViewTitle_applications_summary {
            get {
                return ResourceManager.GetString("ViewTitle_applications_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_autonomous_systems {
            get {
                return ResourceManager.GetString("ViewTitle_autonomous_systems", resourceCulture);
            }
        }
        
        public static string ViewTitle_autonomous_systems_conversations {
            get {
                return ResourceManager.GetString("ViewTitle_autonomous_systems_conversations", resourceCulture);
            }
        }
        
        public static string ViewTitle_bgp_summary {
            get {
                return ResourceManager.GetString("ViewTitle_bgp_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_cbqos_details {
            get {
                return ResourceManager.GetString("ViewTitle_cbqos_details", resourceCulture);
            }
        }
        
        public static string ViewTitle_conversation {
            get {
                return ResourceManager.GetString("ViewTitle_conversation", resourceCulture);
            }
        }
        
        public static string ViewTitle_conversations_summary {
            get {
                return ResourceManager.GetString("ViewTitle_conversations_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_countries_summary {
            get {
                return ResourceManager.GetString("ViewTitle_countries_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_country {
            get {
                return ResourceManager.GetString("ViewTitle_country", resourceCulture);
            }
        }
        
        public static string ViewTitle_domain {
            get {
                return ResourceManager.GetString("ViewTitle_domain", resourceCulture);
            }
        }
        
        public static string ViewTitle_endpoint {
            get {
                return ResourceManager.GetString("ViewTitle_endpoint", resourceCulture);
            }
        }
        
        public static string ViewTitle_endpoints_summary {
            get {
                return ResourceManager.GetString("ViewTitle_endpoints_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_interface_details {
            get {
                return ResourceManager.GetString("ViewTitle_interface_details", resourceCulture);
            }
        }
        
        public static string ViewTitle_interface_details_alerts {
            get {
                return ResourceManager.GetString("ViewTitle_interface_details_alerts", resourceCulture);
            }
        }
        
        public static string ViewTitle_ip_address_group {
            get {
                return ResourceManager.GetString("ViewTitle_ip_address_group", resourceCulture);
            }
        }
        
        public static string ViewTitle_ip_address_groups_summary {
            get {
                return ResourceManager.GetString("ViewTitle_ip_address_groups_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_node_details {
            get {
                return ResourceManager.GetString("ViewTitle_node_details", resourceCulture);
            }
        }
        
        public static string ViewTitle_nta_summary {
            get {
                return ResourceManager.GetString("ViewTitle_nta_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_protocol {
            get {
                return ResourceManager.GetString("ViewTitle_protocol", resourceCulture);
            }
        }
        
        public static string ViewTitle_protocols_summary {
            get {
                return ResourceManager.GetString("ViewTitle_protocols_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_receivers_summary {
            get {
                return ResourceManager.GetString("ViewTitle_receivers_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_transmitters_summary {
            get {
                return ResourceManager.GetString("ViewTitle_transmitters_summary", resourceCulture);
            }
        }
        
        public static string ViewTitle_type_of_service {
            get {
                return ResourceManager.GetString("ViewTitle_type_of_service", resourceCulture);
            }
        }
        
        public static string ViewTitle_types_of_service_summary {
            get {
                return ResourceManager.GetString("ViewTitle_types_of_service_summary", resourceCulture);
            }
        }
        
        public static string ViewType_advanced_application {
            get {
                return ResourceManager.GetString("ViewType_advanced_application", resourceCulture);
            }
        }
        
        public static string ViewType_advanced_application_desc {
            get {
                return ResourceManager.GetString("ViewType_advanced_application_desc", resourceCulture);
            }
        }
        
        public static string ViewType_application {
            get {
                return ResourceManager.GetString("ViewType_application", resourceCulture);
            }
        }
        
        public static string ViewType_application_desc {
            get {
                return ResourceManager.GetString("ViewType_application_desc", resourceCulture);
            }
        }
        
        public static string ViewType_autonomous_system {
            get {
                return ResourceManager.GetString("ViewType_autonomous_system", resourceCulture);
            }
        }
        
        public static string ViewType_autonomous_system_desc {
            get {
                return ResourceManager.GetString("ViewType_autonomous_system_desc", resourceCulture);
            }
        }
        
        public static string ViewType_autonomous_systems_conv {
            get {
                return ResourceManager.GetString("ViewType_autonomous_systems_conv", resourceCulture);
            }
        }
        
        public static string ViewType_autonomous_systems_conv_desc {
            get {
                return ResourceManager.GetString("ViewType_autonomous_systems_conv_desc", resourceCulture);
            }
        }
        
        public static string ViewType_cbqos {
            get {
                return ResourceManager.GetString("ViewType_cbqos", resourceCulture);
            }
        }
        
        public static string ViewType_cbqos_desc {
            get {
                return ResourceManager.GetString("ViewType_cbqos_desc", resourceCulture);
            }
        }
        
        public static string ViewType_conversation {
            get {
                return ResourceManager.GetString("ViewType_conversation", resourceCulture);
            }
        }
        
        public static string ViewType_conversation_desc {
            get {
                return ResourceManager.GetString("ViewType_conversation_desc", resourceCulture);
            }
        }
        
        public static string ViewType_country {
            get {
                return ResourceManager.GetString("ViewType_country", resourceCulture);
            }
        }
        
        public static string ViewType_country_desc {
            get {
                return ResourceManager.GetString("ViewType_country_desc", resourceCulture);
            }
        }
        
        public static string ViewType_domain {
            get {
                return ResourceManager.GetString("ViewType_domain", resourceCulture);
            }
        }
        
        public static string ViewType_domain_desc {
            get {
                return ResourceManager.GetString("ViewType_domain_desc", resourceCulture);
            }
        }
        
        public static string ViewType_endpoint {
            get {
                return ResourceManager.GetString("ViewType_endpoint", resourceCulture);
            }
        }
        
        public static string ViewType_endpoint_desc {
            get {
                return ResourceManager.GetString("ViewType_endpoint_desc", resourceCulture);
            }
        }
        
        public static string ViewType_interface_details {
            get {
                return ResourceManager.GetString("ViewType_interface_details", resourceCulture);
            }
        }
        
        public static string ViewType_interface_details_desc {
            get {
                return ResourceManager.GetString("ViewType_interface_details_desc", resourceCulture);
            }
        }
        
        public static string ViewType_ip_group {
            get {
                return ResourceManager.GetString("ViewType_ip_group", resourceCulture);
            }
        }
        
        public static string ViewType_ip_group_desc {
            get {
                return ResourceManager.GetString("ViewType_ip_group_desc", resourceCulture);
            }
        }
        
        public static string ViewType_node_details {
            get {
                return ResourceManager.GetString("ViewType_node_details", resourceCulture);
            }
        }
        
        public static string ViewType_node_details_desc {
            get {
                return ResourceManager.GetString("ViewType_node_details_desc", resourceCulture);
            }
        }
        
        public static string ViewType_nta_summary {
            get {
                return ResourceManager.GetString("ViewType_nta_summary", resourceCulture);
            }
        }
        
        public static string ViewType_nta_summary_desc {
            get {
                return ResourceManager.GetString("ViewType_nta_summary_desc", resourceCulture);
            }
        }
        
        public static string ViewType_protocol {
            get {
                return ResourceManager.GetString("ViewType_protocol", resourceCulture);
            }
        }
        
        public static string ViewType_protocol_desc {
            get {
                return ResourceManager.GetString("ViewType_protocol_desc", resourceCulture);
            }
        }
        
        public static string ViewType_tos {
            get {
                return ResourceManager.GetString("ViewType_tos", resourceCulture);
            }
        }
        
        public static string ViewType_tos_desc {
            get {
                return ResourceManager.GetString("ViewType_tos_desc", resourceCulture);
            }
        }
        
        public static string Web_SecurityPolicyFilter_PluralTitle {
            get {
                return ResourceManager.GetString("Web_SecurityPolicyFilter_PluralTitle", resourceCulture);
            }
        }
        
        public static string Web_SecurityPolicyFilter_SingleTitle {
            get {
                return ResourceManager.GetString("Web_SecurityPolicyFilter_SingleTitle", resourceCulture);
            }
        }
        
        public static string WEB_UpdatesManager_WarningMessage {
            get {
                return ResourceManager.GetString("WEB_UpdatesManager_WarningMessage", resourceCulture);
            }
        }
        
        public static string WEB_UpdatesManager_WarningMessage_PercentComplete {
            get {
                return ResourceManager.GetString("WEB_UpdatesManager_WarningMessage_PercentComplete", resourceCulture);
            }
        }
        
        public static string WEB_UpdatesManager_WarningMessage_SeveralMinutes {
            get {
                return ResourceManager.GetString("WEB_UpdatesManager_WarningMessage_SeveralMinutes", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplication_ApplicationGroup {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplication_ApplicationGroup", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplication_Category {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplication_Category", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplication_DisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplication_DisplayNamePlural", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplication_Icon {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplication_Icon", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplication_Id {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplication_Id", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplication_Name {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplication_Name", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplication_SubCategory {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplication_SubCategory", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplication_Vendor {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplication_Vendor", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_DisplayName", resourceCulture);
            }
        }

        public static string XMLDATA_AdvancedApplications_Flows {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_Flows", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_FlowsByAS {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_FlowsByAS", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_FlowsByConversation {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_FlowsByConversation", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_FlowsByCountryCode {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_FlowsByCountryCode", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_FlowsByDomain {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_FlowsByDomain", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_FlowsByHostname {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_FlowsByHostname", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_FlowsByInterface {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_FlowsByInterface", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_FlowsByIP {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_FlowsByIP", resourceCulture);
            }
        }
        
        public static string XMLDATA_AdvancedApplications_FlowsWLC {
            get {
                return ResourceManager.GetString("XMLDATA_AdvancedApplications_FlowsWLC", resourceCulture);
            }
        }
        
        public static string XMLDATA_Column_ReceivedInterfaceIndex {
            get {
                return ResourceManager.GetString("XMLDATA_Column_ReceivedInterfaceIndex", resourceCulture);
            }
        }

        public static string XMLDATA_Column_StatisticsName {
            get {
                return ResourceManager.GetString("XMLDATA_Column_StatisticsName", resourceCulture);
            }
        }
        
        public static string XMLDATA_Column_StatisticsValue {
            get {
                return ResourceManager.GetString("XMLDATA_Column_StatisticsValue", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsByHostname {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsByHostname", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsByInterface {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsByInterface", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsByInterface_InterfaceID {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsByInterface_InterfaceID", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsByInterface_InterfaceIndex {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsByInterface_InterfaceIndex", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsByIp {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsByIp", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsWLC_ClientIP {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsWLC_ClientIP", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsWLC_ClientMAC {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsWLC_ClientMAC", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsWLC_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsWLC_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsWLC_DisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsWLC_DisplayNamePlural", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsWLC_PostDSCPID {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsWLC_PostDSCPID", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsWLC_SSID {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsWLC_SSID", resourceCulture);
            }
        }
        
        public static string XMLDATA_FlowsWLC_WtpMAC {
            get {
                return ResourceManager.GetString("XMLDATA_FlowsWLC_WtpMAC", resourceCulture);
            }
        }
        
        public static string XMLDATA_Hostname_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_Hostname_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_Hostname_DisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_Hostname_DisplayNamePlural", resourceCulture);
            }
        }
        
        public static string XMLDATA_HostnameId_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_HostnameId_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_IPAddressGroups_Segments_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_IPAddressGroups_Segments_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_IPGroupID_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_IPGroupID_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_IpGroupsBySegments_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_IpGroupsBySegments_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_IpGroupsBySegments_DisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_IpGroupsBySegments_DisplayNamePlural", resourceCulture);
            }
        }
        
        public static string XMLDATA_IPGroupSegments_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_IPGroupSegments_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_IPGroupSegments_DisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_IPGroupSegments_DisplayNamePlural", resourceCulture);
            }
        }
        
        public static string XMLDATA_IPGroupsEnabledStates_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_IPGroupsEnabledStates_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_IPGroupsEnabledStates_DisplayNamePlural {
            get {
                return ResourceManager.GetString("XMLDATA_IPGroupsEnabledStates_DisplayNamePlural", resourceCulture);
            }
        }
        
        public static string XMLDATA_IPSegmentID_DisplayName {
            get {
                return ResourceManager.GetString("XMLDATA_IPSegmentID_DisplayName", resourceCulture);
            }
        }
        
        public static string XMLDATA_IsIPv6 {
            get {
                return ResourceManager.GetString("XMLDATA_IsIPv6", resourceCulture);
            }
        }
        
        public static string XMLDATA_JP0_1 {
            get {
                return ResourceManager.GetString("XMLDATA_JP0_1", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_01 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_01", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_02 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_02", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_03 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_03", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_04 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_04", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_05 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_05", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_06 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_06", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_07 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_07", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_08 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_08", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_09 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_09", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_10 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_10", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_100 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_100", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_101 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_101", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_102 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_102", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_103 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_103", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_11 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_11", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_12 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_12", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_13 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_13", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_14 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_14", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_15 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_15", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_16 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_16", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_17 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_17", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_18 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_18", resourceCulture);
            }
        }
        
        public static string XMLDATA_MK0_19 {
            get {
                return ResourceManager.GetString("XMLDATA_MK0_19", resourceCulture);
            }
        }
    }
}
