namespace ValteMex.Netflow.Strings {
    public partial class Resources {
        
        public static string NTACFGDATA_MK0_26 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_26", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_27 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_27", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_28 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_28", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_29 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_29", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_30 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_30", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_31 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_31", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_32 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_32", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_33 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_33", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_6 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_6", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_7 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_7", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_8 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_8", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MK0_9 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MK0_9", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_1 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_1", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_10 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_10", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_11 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_11", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_12 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_12", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_13 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_13", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_14 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_14", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_15 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_15", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_16 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_16", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_17 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_17", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_18 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_18", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_19 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_19", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_2 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_2", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_20 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_20", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_21 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_21", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_22 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_22", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_23 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_23", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_24 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_24", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_25 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_25", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_26 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_26", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_27 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_27", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_28 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_28", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_29 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_29", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_3 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_3", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_30 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_30", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_31 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_31", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_32 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_32", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_33 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_33", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_4 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_4", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_5 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_5", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_6 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_6", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_7 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_7", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_8 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_8", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_MM0_9 {
            get {
                return ResourceManager.GetString("NTACFGDATA_MM0_9", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_ResourceTitle_AdvancedApplicationDetails {
            get {
                return ResourceManager.GetString("NTACFGDATA_ResourceTitle_AdvancedApplicationDetails", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TM0_1 {
            get {
                return ResourceManager.GetString("NTACFGDATA_TM0_1", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TM0_2 {
            get {
                return ResourceManager.GetString("NTACFGDATA_TM0_2", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TM0_3 {
            get {
                return ResourceManager.GetString("NTACFGDATA_TM0_3", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TM0_4 {
            get {
                return ResourceManager.GetString("NTACFGDATA_TM0_4", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopConversationsOnNCMView {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopConversationsOnNCMView", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXApplicationsWLC {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXApplicationsWLC", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXConversationsEndpointCentric {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXConversationsEndpointCentric", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXCountries_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXCountries_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXCountriesEndpointCentric_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXCountriesEndpointCentric_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXDomains_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXDomains_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXDomainsEndpointCentric_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXDomainsEndpointCentric_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXIPv4CountriesEndpointCentric {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXIPv4CountriesEndpointCentric", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXIPv4DomainsEndpointCentric_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXIPv4DomainsEndpointCentric_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXIPv4TrafficDestinationsByDomain_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXIPv4TrafficDestinationsByDomain_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXIPv4TrafficSourcesByDomain_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXIPv4TrafficSourcesByDomain_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXTrafficDestinationsByCountries_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXTrafficDestinationsByCountries_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXTrafficDestinationsByCountry_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXTrafficDestinationsByCountry_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXTrafficDestinationsByDomain_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXTrafficDestinationsByDomain_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXTrafficSourcesByCountries_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXTrafficSourcesByCountries_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXTrafficSourcesByCountry_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXTrafficSourcesByCountry_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_TopXXTrafficSourcesByDomain_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_TopXXTrafficSourcesByDomain_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_UniqueVisitors_UpgradeResourceRename {
            get {
                return ResourceManager.GetString("NTACFGDATA_UniqueVisitors_UpgradeResourceRename", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_1 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_1", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_10 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_10", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_11 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_11", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_12 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_12", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_13 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_13", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_14 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_14", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_15 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_15", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_16 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_16", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_17 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_17", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_18 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_18", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_19 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_19", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_2 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_2", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_20 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_20", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_21 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_21", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_22 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_22", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_23 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_23", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_24 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_24", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_25 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_25", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_26 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_26", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_27 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_27", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_28 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_28", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_29 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_29", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_3 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_3", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_30 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_30", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_31 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_31", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_32 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_32", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_33 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_33", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_34 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_34", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_35 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_35", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_36 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_36", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_37 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_37", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_38 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_38", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_4 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_4", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_40 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_40", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_41 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_41", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_42 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_42", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_43 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_43", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_44 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_44", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_45 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_45", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_46 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_46", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_47 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_47", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_48 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_48", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_5 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_5", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_50 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_50", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_6 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_6", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_7 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_7", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_8 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_8", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB0_9 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB0_9", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB1_1 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB1_1", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB1_2 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB1_2", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_VB1_3 {
            get {
                return ResourceManager.GetString("NTACFGDATA_VB1_3", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_ViewDescription_AdvancedApplicationDetails {
            get {
                return ResourceManager.GetString("NTACFGDATA_ViewDescription_AdvancedApplicationDetails", resourceCulture);
            }
        }
        
        public static string NTACFGDATA_ViewFriendlyName_AdvancedApplicationDetails {
            get {
                return ResourceManager.GetString("NTACFGDATA_ViewFriendlyName_AdvancedApplicationDetails", resourceCulture);
            }
        }
        
        public static string NTAConnectedToFSDB {
            get {
                return ResourceManager.GetString("NTAConnectedToFSDB", resourceCulture);
            }
        }
        
        public static string NTAConnectedToFSDBServer {
            get {
                return ResourceManager.GetString("NTAConnectedToFSDBServer", resourceCulture);
            }
        }
        
        public static string NTACWDATA_EventName_AARCapableNodeNotSendingAARData {
            get {
                return ResourceManager.GetString("NTACWDATA_EventName_AARCapableNodeNotSendingAARData", resourceCulture);
            }
        }
        
        public static string NTACWDATA_EventName_IpamSynchronizationDeletedApplications {
            get {
                return ResourceManager.GetString("NTACWDATA_EventName_IpamSynchronizationDeletedApplications", resourceCulture);
            }
        }
        
        public static string NTACWDATA_EventName_UnmonitoredFlowSource {
            get {
                return ResourceManager.GetString("NTACWDATA_EventName_UnmonitoredFlowSource", resourceCulture);
            }
        }
        
        public static string NTACWDATA_EventName_UnmonitoredFlowSourceAdded {
            get {
                return ResourceManager.GetString("NTACWDATA_EventName_UnmonitoredFlowSourceAdded", resourceCulture);
            }
        }
        
        public static string NTACWDATA_EventType_NetFlowConnectionRestored {
            get {
                return ResourceManager.GetString("NTACWDATA_EventType_NetFlowConnectionRestored", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MK0_1 {
            get {
                return ResourceManager.GetString("NTACWDATA_MK0_1", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_33 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_33", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_34 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_34", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_35 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_35", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_36 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_36", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_37 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_37", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_38 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_38", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_39 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_39", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_40 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_40", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_41 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_41", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_42 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_42", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_43 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_43", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_44 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_44", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_45 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_45", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_46 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_46", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_47 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_47", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_48 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_48", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_49 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_49", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_50 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_50", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_51 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_51", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_52 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_52", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_53 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_53", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_54 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_54", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_55 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_55", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_56 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_56", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_58 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_58", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_59 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_59", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_60 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_60", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_61 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_61", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_62 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_62", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_63 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_63", resourceCulture);
            }
        }
        
        public static string NTACWDATA_MM0_64 {
            get {
                return ResourceManager.GetString("NTACWDATA_MM0_64", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_2 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_2", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_28 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_28", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_3 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_3", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_31 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_31", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_36 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_36", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_37 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_37", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_38 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_38", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_39 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_39", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_4 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_4", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_46 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_46", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_48 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_48", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_49 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_49", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_5 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_5", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_6 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_6", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_60 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_60", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_7 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_7", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_8 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_8", resourceCulture);
            }
        }
        
        public static string NTACWGUICODE_TM0_9 {
            get {
                return ResourceManager.GetString("NTACWGUICODE_TM0_9", resourceCulture);
            }
        }
        
        public static string NTACWRESOURCES_Applying {
            get {
                return ResourceManager.GetString("NTACWRESOURCES_Applying", resourceCulture);
            }
        }
        
        public static string NTACWRESOURCES_Error {
            get {
                return ResourceManager.GetString("NTACWRESOURCES_Error", resourceCulture);
            }
        }
        
        public static string NTADailyMaintenance_IPGroupsExternalRelations_RelationsDeleted {
            get {
                return ResourceManager.GetString("NTADailyMaintenance_IPGroupsExternalRelations_RelationsDeleted", resourceCulture);
            }
        }
        
        public static string NTAEvent_IPAMSynchronizationApplicationDeletedDueToCollisions_Message {
            get {
                return ResourceManager.GetString("NTAEvent_IPAMSynchronizationApplicationDeletedDueToCollisions_Message", resourceCulture);
            }
        }
    }
}
