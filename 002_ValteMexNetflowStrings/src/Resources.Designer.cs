#pragma warning disable 1591

namespace ValteMex.Netflow.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValteMex.Netflow.Strings.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AARCapableNodeNotificationItem_Title {
            get {
                return ResourceManager.GetString("AARCapableNodeNotificationItem_Title", resourceCulture);
            }
        }
        
        public static string AARCapableNodeNotificationItemType_DetailsCaption {
            get {
                return ResourceManager.GetString("AARCapableNodeNotificationItemType_DetailsCaption", resourceCulture);
            }
        }
        
        public static string ApplicationProtocol_Both {
            get {
                return ResourceManager.GetString("ApplicationProtocol_Both", resourceCulture);
            }
        }
        
        public static string ApplicationProtocol_None {
            get {
                return ResourceManager.GetString("ApplicationProtocol_None", resourceCulture);
            }
        }
        
        public static string ApplicationProtocol_TCP {
            get {
                return ResourceManager.GetString("ApplicationProtocol_TCP", resourceCulture);
            }
        }
        
        public static string ApplicationProtocol_UDP {
            get {
                return ResourceManager.GetString("ApplicationProtocol_UDP", resourceCulture);
            }
        }

        public static string AreaChartType_barchart {
            get {
                return ResourceManager.GetString("AreaChartType_barchart", resourceCulture);
            }
        }
        
        public static string AreaChartType_linechart {
            get {
                return ResourceManager.GetString("AreaChartType_linechart", resourceCulture);
            }
        }
        
        public static string AreaChartType_splinechart {
            get {
                return ResourceManager.GetString("AreaChartType_splinechart", resourceCulture);
            }
        }
        
        public static string AreaChartType_stackareachart {
            get {
                return ResourceManager.GetString("AreaChartType_stackareachart", resourceCulture);
            }
        }
        
        public static string AreaChartType_stacklinechart {
            get {
                return ResourceManager.GetString("AreaChartType_stacklinechart", resourceCulture);
            }
        }
        
        public static string AreaChartType_stacksplineareachart {
            get {
                return ResourceManager.GetString("AreaChartType_stacksplineareachart", resourceCulture);
            }
        }

        public static string CannedReport_Category_EOC {
            get {
                return ResourceManager.GetString("CannedReport_Category_EOC", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSource_InterfaceNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSource_InterfaceNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSource_InterfaceStatusColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSource_InterfaceStatusColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSource_LastReceivedNetFlowColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSource_LastReceivedNetFlowColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSource_NodeNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSource_NodeNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSource_ValteMexSiteColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSource_ValteMexSiteColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSource_TrafficInColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSource_TrafficInColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSource_TrafficOutColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSource_TrafficOutColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSources_DataSourceName {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSources_DataSourceName", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSources_DisplayName {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSources_DisplayName", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalNetflowSources_Name {
            get {
                return ResourceManager.GetString("CannedReport_GlobalNetflowSources_Name", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_CountryCodeColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_CountryCodeColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_DataSourceName {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_DataSourceName", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_Description {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_Description", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_EgressBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_EgressBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_EgressPacketsColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_EgressPacketsColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_IngressBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_IngressBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_IngressPacketsColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_IngressPacketsColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_Name {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_Name", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_ValteMexSiteColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_ValteMexSiteColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_TotalBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_TotalBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop10NetflowCountriesByTraffic_TotalPercentColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop10NetflowCountriesByTraffic_TotalPercentColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_ApplicationNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_ApplicationNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_DatasourceName {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_DatasourceName", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_DisplayName {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_DisplayName", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_EgressBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_EgressBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_EgressInterfaceNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_EgressInterfaceNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_EgressInterfaceStatusColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_EgressInterfaceStatusColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_EgressPacketsColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_EgressPacketsColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_IngressBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_IngressBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_IngressInterfaceNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_IngressInterfaceNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_IngressInterfaceStatusColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_IngressInterfaceStatusColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_IngressPacketsColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_IngressPacketsColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_NodeNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_NodeNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_NodeStatusColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_NodeStatusColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_ValteMexSiteColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_ValteMexSiteColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplication_TotalPercentOfTrafficColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplication_TotalPercentOfTrafficColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowApplications_Name {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowApplications_Name", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_ConversationTrafficColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_ConversationTrafficColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_DatasourceName {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_DatasourceName", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_DestinationHostNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_DestinationHostNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_DisplayName {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_DisplayName", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_EgressBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_EgressBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_EgressPacketsColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_EgressPacketsColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_IngressBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_IngressBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_IngressPacketsColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_IngressPacketsColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_Name {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_Name", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_NodeNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_NodeNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_NodeStatusColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_NodeStatusColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_ValteMexSiteColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_ValteMexSiteColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_SourceHostNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_SourceHostNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_TotalPercentOfTrafficColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_TotalPercentOfTrafficColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTOP25NetflowConversation_TotalTrafficColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTOP25NetflowConversation_TotalTrafficColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_DataSourceName {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_DataSourceName", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_Description {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_Description", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_EgressBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_EgressBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_EgressPacketsColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_EgressPacketsColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_HostNameColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_HostNameColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_IngressBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_IngressBytesColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_IngressPacketsColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_IngressPacketsColumn", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_Name {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_Name", resourceCulture);
            }
        }
        
        public static string CannedReport_GlobalTop25NetflowEndpoints_TotalBytesColumn {
            get {
                return ResourceManager.GetString("CannedReport_GlobalTop25NetflowEndpoints_TotalBytesColumn", resourceCulture);
            }
        }
        
        public static string CFGDATA_TM0_133 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_133", resourceCulture);
            }
        }
        
        public static string CFGDATA_TM0_134 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_134", resourceCulture);
            }
        }
        
        public static string CFGDATA_TM0_135 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_135", resourceCulture);
            }
        }
        
        public static string CFGDATA_TM0_136 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_136", resourceCulture);
            }
        }
        
        public static string CFGDATA_TM0_137 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_137", resourceCulture);
            }
        }
        
        public static string CFGDATA_TM0_138 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_138", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_1 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_1", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_13 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_13", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_14 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_14", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_15 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_15", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_16 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_16", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_17 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_17", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_18 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_18", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_2 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_2", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_3 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_3", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_4 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_4", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_5 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_5", resourceCulture);
            }
        }
        
        public static string CFGDATA_VT0_6 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_6", resourceCulture);
            }
        }

        public static string Charts_tooltipDateFormat {
            get {
                return ResourceManager.GetString("Charts_tooltipDateFormat", resourceCulture);
            }
        }
        
        public static string ChartStyle_chart {
            get {
                return ResourceManager.GetString("ChartStyle_chart", resourceCulture);
            }
        }
        
        public static string ChartStyle_nochart {
            get {
                return ResourceManager.GetString("ChartStyle_nochart", resourceCulture);
            }
        }
        
        public static string ChartType_area {
            get {
                return ResourceManager.GetString("ChartType_area", resourceCulture);
            }
        }
        
        public static string ChartType_VisitorsUnits {
            get {
                return ResourceManager.GetString("ChartType_VisitorsUnits", resourceCulture);
            }
        }
        
        public static string ChartTypeDescription_area {
            get {
                return ResourceManager.GetString("ChartTypeDescription_area", resourceCulture);
            }
        }
        
        public static string ConditionDirection_Both {
            get {
                return ResourceManager.GetString("ConditionDirection_Both", resourceCulture);
            }
        }
        
        public static string ConditionDirection_Destination {
            get {
                return ResourceManager.GetString("ConditionDirection_Destination", resourceCulture);
            }
        }
        
        public static string ConditionDirection_Source {
            get {
                return ResourceManager.GetString("ConditionDirection_Source", resourceCulture);
            }
        }
        
        public static string CurrentHelpLanguage {
            get {
                return ResourceManager.GetString("CurrentHelpLanguage", resourceCulture);
            }
        }
        
        public static string CustomMessageBoxDialog_CloseButton {
            get {
                return ResourceManager.GetString("CustomMessageBoxDialog_CloseButton", resourceCulture);
            }
        }
        
        public static string CustomMessageBoxDialog_NoButton {
            get {
                return ResourceManager.GetString("CustomMessageBoxDialog_NoButton", resourceCulture);
            }
        }
        
        public static string CustomMessageBoxDialog_YesButton {
            get {
                return ResourceManager.GetString("CustomMessageBoxDialog_YesButton", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_AccountConfigDescription {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_AccountConfigDescription", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_AzureNoColumnstoreSupport {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_AzureNoColumnstoreSupport", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_CheckRequirementsLink {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_CheckRequirementsLink", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ConfirmBlankPassword {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ConfirmBlankPassword", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ConfirmDatabaseExists {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ConfirmDatabaseExists", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ConfirmEnableMixedMode {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ConfirmEnableMixedMode", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ConfirmRestartSqlServer {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ConfirmRestartSqlServer", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_DatabaseConfigDescription {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_DatabaseConfigDescription", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_DlgDescription {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_DlgDescription", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_DlgTitle {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_DlgTitle", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_EncryptionLink {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_EncryptionLink", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorAccountAlreadyExists {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorAccountAlreadyExists", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorAccountPasswordInvalid {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorAccountPasswordInvalid", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorCannotConnect {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorCannotConnect", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorColumnstoreNotSupported {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorColumnstoreNotSupported", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorFailedToConnectDatabase {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorFailedToConnectDatabase", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorFailedToCreateDatabase {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorFailedToCreateDatabase", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorFailedToEnableMixedMode {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorFailedToEnableMixedMode", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorFailedToExecuteStep {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorFailedToExecuteStep", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorFailedToRestartServer {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorFailedToRestartServer", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorFlowsIntoOrionDatabase {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorFlowsIntoOrionDatabase", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorNoAccountCreatePermission {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorNoAccountCreatePermission", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorNoDatabase {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorNoDatabase", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorNoDatabaseCreatePermission {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorNoDatabaseCreatePermission", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorNoLogin {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorNoLogin", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorNoSqlServer {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorNoSqlServer", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorPasswordCannotBeBlank {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorPasswordCannotBeBlank", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ErrorPasswordDontMatch {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ErrorPasswordDontMatch", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ExistingAccountName {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ExistingAccountName", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ExistingAccountWindows {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ExistingAccountWindows", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_ExistingPasswordWindows {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_ExistingPasswordWindows", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_InvalidAzureEdition {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_InvalidAzureEdition", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelConfirmPassword {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelConfirmPassword", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelDatabase {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelDatabase", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelEncryption {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelEncryption", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelExistingDatabase {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelExistingDatabase", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelExistingDatabaseName {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelExistingDatabaseName", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelLogin {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelLogin", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelNewDatabaseName {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelNewDatabaseName", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelPassword {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelPassword", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_LabelSqlServer {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_LabelSqlServer", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_NewAccount {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_NewAccount", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_NewAccountName {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_NewAccountName", resourceCulture);
            }
        }
        
        public static string CW_ColumnStoreCfg_PasswordExpirationFailed {
            get {
                return ResourceManager.GetString("CW_ColumnStoreCfg_PasswordExpirationFailed", resourceCulture);
            }
        }
    }
}
