namespace ValteMex.Netflow.Strings {
    public partial class Resources {
        
        public static string NTAFILEDATA_Applications_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Applications_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Backup_BackupFailure {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Backup_BackupFailure", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Bytes_Through {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Bytes_Through", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Conversations_Applications_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Conversations_Applications_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Conversations_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Conversations_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_DestinationDomain_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_DestinationDomain_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Endpoints_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Endpoints_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_EndPointsByUniquePartners_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_EndPointsByUniquePartners_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_IPAddressGroupDestination_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_IPAddressGroupDestination_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_IPAddressGroupID_DisplayName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_IPAddressGroupID_DisplayName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_IPAddressGroupSource_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_IPAddressGroupSource_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_LastNetFlowReceived {
            get {
                return ResourceManager.GetString("NTAFILEDATA_LastNetFlowReceived", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_1 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_1", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_10 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_10", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_11 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_11", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_12 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_12", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_13 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_13", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_14 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_14", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_15 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_15", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_2 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_2", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_3 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_3", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_4 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_4", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_5 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_5", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_6 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_6", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_7 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_7", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_8 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_8", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_MM0_9 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_MM0_9", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2ApplicationCategories_TableName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2ApplicationCategories_TableName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ChartName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ChartName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ColumnName_AdvancedApplicationCategory {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ColumnName_AdvancedApplicationCategory", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ColumnName_AdvancedApplicationID {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ColumnName_AdvancedApplicationID", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ColumnName_AdvancedApplicationSubCategory {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ColumnName_AdvancedApplicationSubCategory", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ColumnName_ApplicationName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ColumnName_ApplicationName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ColumnName_EgressBytes {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ColumnName_EgressBytes", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ColumnName_EgressPackets {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ColumnName_EgressPackets", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ColumnName_IngressBytes {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ColumnName_IngressBytes", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ColumnName_IngressPackets {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ColumnName_IngressPackets", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_DataSourceName_NBAR2Flows {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_DataSourceName_NBAR2Flows", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ReportDescription_Top50ApplicationCategoriesLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ReportDescription_Top50ApplicationCategoriesLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ReportDescription_Top50ApplicationsLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ReportDescription_Top50ApplicationsLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ReportDescription_Top50ApplicationSubCategoriesLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ReportDescription_Top50ApplicationSubCategoriesLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ReportName_Top50ApplicationCategoriesLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ReportName_Top50ApplicationCategoriesLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ReportName_Top50ApplicationsLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ReportName_Top50ApplicationsLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_ReportName_Top50ApplicationSubCategoriesLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_ReportName_Top50ApplicationSubCategoriesLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2Applications_TableName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2Applications_TableName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NBAR2ApplicationSubCategories_TableName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NBAR2ApplicationSubCategories_TableName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NetFlowSources_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NetFlowSources_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NetFlowSources_ReportDescription {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NetFlowSources_ReportDescription", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_NetFlowSources_ReportName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_NetFlowSources_ReportName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Protocols_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Protocols_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Receivers_by_Unique_Partners_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Receivers_by_Unique_Partners_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Receivers_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Receivers_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_ReportWriter_PolicyClassPath {
            get {
                return ResourceManager.GetString("NTAFILEDATA_ReportWriter_PolicyClassPath", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_SourceDomain_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_SourceDomain_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_TimeStamp_DisplayName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_TimeStamp_DisplayName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_TotalBytesDropped {
            get {
                return ResourceManager.GetString("NTAFILEDATA_TotalBytesDropped", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_Transmitters_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_Transmitters_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_TransmittersByUniquePartners_DataSource {
            get {
                return ResourceManager.GetString("NTAFILEDATA_TransmittersByUniquePartners_DataSource", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_1 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_1", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_10 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_10", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_11 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_11", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_12 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_12", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_13 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_13", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_14 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_14", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_15 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_15", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_16 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_16", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_17 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_17", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_18 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_18", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_19 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_19", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_2 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_2", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_20 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_20", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_21 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_21", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_22 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_22", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_23 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_23", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_24 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_24", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_25 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_25", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_26 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_26", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_27 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_27", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_28 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_28", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_29 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_29", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_3 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_3", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_30 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_30", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_31 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_31", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_34 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_34", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_35 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_35", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_36 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_36", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_37 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_37", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_38 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_38", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_39 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_39", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_4 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_4", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_40 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_40", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_42 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_42", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_48 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_48", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_49 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_49", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_5 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_5", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_50 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_50", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_51 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_51", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_52 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_52", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_53 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_53", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_54 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_54", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_55 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_55", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_56 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_56", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_57 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_57", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_58 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_58", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_59 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_59", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_6 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_6", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_60 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_60", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_61 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_61", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_62 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_62", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_63 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_63", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_64 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_64", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_65 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_65", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_7 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_7", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_8 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_8", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_VB1_9 {
            get {
                return ResourceManager.GetString("NTAFILEDATA_VB1_9", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ColumnName_AdvancedApplicationID {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ColumnName_AdvancedApplicationID", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ColumnName_AdvancedApplicationName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ColumnName_AdvancedApplicationName", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ColumnName_AdvancedApplicationSubCategory {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ColumnName_AdvancedApplicationSubCategory", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ColumnName_EgressBytes {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ColumnName_EgressBytes", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ColumnName_EgressPackets {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ColumnName_EgressPackets", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ColumnName_IngressBytes {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ColumnName_IngressBytes", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ColumnName_IngressPackets {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ColumnName_IngressPackets", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_CustomChart {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_CustomChart", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_CustomTable {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_CustomTable", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_DataSourceName_WLCFlows {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_DataSourceName_WLCFlows", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ReportDescription_Top50ApplicationsLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ReportDescription_Top50ApplicationsLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ReportDescription_Top50ApplicationSubCategoriesLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ReportDescription_Top50ApplicationSubCategoriesLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ReportName_Top50ApplicationsLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ReportName_Top50ApplicationsLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplications_ReportName_Top50ApplicationSubCategoriesLast24Hours {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplications_ReportName_Top50ApplicationSubCategoriesLast24Hours", resourceCulture);
            }
        }
        
        public static string NTAFILEDATA_WLCApplicationSubCategories_TableName {
            get {
                return ResourceManager.GetString("NTAFILEDATA_WLCApplicationSubCategories_TableName", resourceCulture);
            }
        }
        
        public static string NTAFlowStorageConnectionLost {
            get {
                return ResourceManager.GetString("NTAFlowStorageConnectionLost", resourceCulture);
            }
        }
        
        public static string NTAFlowStorageConnectionRestored {
            get {
                return ResourceManager.GetString("NTAFlowStorageConnectionRestored", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AARCapableNodeNotSendingAARDataWarning {
            get {
                return ResourceManager.GetString("NTALIBCODE_AARCapableNodeNotSendingAARDataWarning", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AdvancedAppVendor_Multivendor {
            get {
                return ResourceManager.GetString("NTALIBCODE_AdvancedAppVendor_Multivendor", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AdvancedAppVendor_Unknown {
            get {
                return ResourceManager.GetString("NTALIBCODE_AdvancedAppVendor_Unknown", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK0_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK0_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK0_2 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK0_2", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK0_3 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK0_3", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK0_4 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK0_4", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK0_5 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK0_5", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK1_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK1_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK2_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK2_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK2_2 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK2_2", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK2_3 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK2_3", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK2_4 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK2_4", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK2_5 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK2_5", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AK2_6 {
            get {
                return ResourceManager.GetString("NTALIBCODE_AK2_6", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_ExporterDirection {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_ExporterDirection", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_ExporterDirectionBoth {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_ExporterDirectionBoth", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_ExporterDirectionEgress {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_ExporterDirectionEgress", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_ExporterDirectionIngress {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_ExporterDirectionIngress", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_ExporterDirectionNone {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_ExporterDirectionNone", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_FlowSourceAutoDetectedSamplingRate {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_FlowSourceAutoDetectedSamplingRate", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_FlowSourceDisabledOnInterface {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_FlowSourceDisabledOnInterface", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_FlowSourceDisabledOnNode {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_FlowSourceDisabledOnNode", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_FlowSourceEnabledOnInterface {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_FlowSourceEnabledOnInterface", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_FlowSourceEnabledOnNode {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_FlowSourceEnabledOnNode", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_FlowSourceExporterDirection {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_FlowSourceExporterDirection", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_AuditingMessage_FlowSourceManualSamplingRate {
            get {
                return ResourceManager.GetString("NTALIBCODE_AuditingMessage_FlowSourceManualSamplingRate", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_DI1_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_DI1_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_ED1_51 {
            get {
                return ResourceManager.GetString("NTALIBCODE_ED1_51", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_Event_SamplingRateChanged {
            get {
                return ResourceManager.GetString("NTALIBCODE_Event_SamplingRateChanged", resourceCulture);
            }
        }
    }
}
