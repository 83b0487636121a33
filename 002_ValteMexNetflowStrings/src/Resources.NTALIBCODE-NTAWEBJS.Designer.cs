namespace ValteMex.Netflow.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Šis resursa klase ģenerēta automātiski ar StronglyTypedResourceBuilder
    // klase ar Visual Studio ceļā. Lai izveidotu vai noņemtu dalībnieku, rediģējiet savu .ResX failu,
    // tad palaidiet pārbūvi vai pārģenerējiet VS izstrādātāja rīkā.
    public partial class Resources {
        
        public static string NTALIBCODE_Event_SamplingRateChanged_AutoDetect {
            get {
                return ResourceManager.GetString("NTALIBCODE_Event_SamplingRateChanged_AutoDetect", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_Event_SamplingRateChanged_Custom {
            get {
                return ResourceManager.GetString("NTALIBCODE_Event_SamplingRateChanged_Custom", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_EventDescription_UnmonitoredFlowSource {
            get {
                return ResourceManager.GetString("NTALIBCODE_EventDescription_UnmonitoredFlowSource", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_EventDescription_UnmonitoredFlowSourceAdded {
            get {
                return ResourceManager.GetString("NTALIBCODE_EventDescription_UnmonitoredFlowSourceAdded", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_EXCLUDEDFILTERFORMAT {
            get {
                return ResourceManager.GetString("NTALIBCODE_EXCLUDEDFILTERFORMAT", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_FilterName_AccessPoint_Plural {
            get {
                return ResourceManager.GetString("NTALIBCODE_FilterName_AccessPoint_Plural", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_FilterName_AccessPoint_Singular {
            get {
                return ResourceManager.GetString("NTALIBCODE_FilterName_AccessPoint_Singular", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_FilterName_AdvancedApplication_Plural {
            get {
                return ResourceManager.GetString("NTALIBCODE_FilterName_AdvancedApplication_Plural", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_FilterName_AdvancedApplication_Singular {
            get {
                return ResourceManager.GetString("NTALIBCODE_FilterName_AdvancedApplication_Singular", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_INCLUDEDFILTERFORMAT {
            get {
                return ResourceManager.GetString("NTALIBCODE_INCLUDEDFILTERFORMAT", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_IPVERSION {
            get {
                return ResourceManager.GetString("NTALIBCODE_IPVERSION", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_AbsoluteTimePeriodFormat {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_AbsoluteTimePeriodFormat", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_Days {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_Days", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_Hours {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_Hours", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_LastFormat {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_LastFormat", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_LastHour {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_LastHour", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_Minutes {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_Minutes", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_Months {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_Months", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_Today {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_Today", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK_TP_Years {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK_TP_Years", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK0_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK0_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MK0_2 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MK0_2", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_13 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_13", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_14 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_14", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_15 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_15", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_16 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_16", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_19 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_19", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_2 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_2", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_20 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_20", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_21 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_21", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_22 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_22", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_25 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_25", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_26 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_26", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_27 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_27", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_28 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_28", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_29 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_29", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_3 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_3", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_30 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_30", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_31 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_31", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_32 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_32", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_33 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_33", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_34 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_34", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_35 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_35", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_36 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_36", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_37 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_37", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_39 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_39", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_4 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_4", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_40 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_40", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_41 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_41", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_42 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_42", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_43 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_43", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_44 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_44", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_45 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_45", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_46 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_46", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_47 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_47", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_48 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_48", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_5 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_5", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_6 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_6", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_7 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_7", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_8 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_8", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_9 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_9", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_NO_DATA_LEGEND {
            get {
                return ResourceManager.GetString("NTALIBCODE_NO_DATA_LEGEND", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_OSC_2 {
            get {
                return ResourceManager.GetString("NTALIBCODE_OSC_2", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_Plugin_MacroParsing_UTCSortableDateTimeFormat {
            get {
                return ResourceManager.GetString("NTALIBCODE_Plugin_MacroParsing_UTCSortableDateTimeFormat", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_ProbeDefaultInterfaceCaption {
            get {
                return ResourceManager.GetString("NTALIBCODE_ProbeDefaultInterfaceCaption", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_TM0_14 {
            get {
                return ResourceManager.GetString("NTALIBCODE_TM0_14", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_TM0_15 {
            get {
                return ResourceManager.GetString("NTALIBCODE_TM0_15", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_TM0_16 {
            get {
                return ResourceManager.GetString("NTALIBCODE_TM0_16", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_TM0_17 {
            get {
                return ResourceManager.GetString("NTALIBCODE_TM0_17", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_TM0_18 {
            get {
                return ResourceManager.GetString("NTALIBCODE_TM0_18", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_TM1_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_TM1_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_TV1_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_TV1_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_UndefinedAdvancedApplicationName {
            get {
                return ResourceManager.GetString("NTALIBCODE_UndefinedAdvancedApplicationName", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_UnknownAccessPoint {
            get {
                return ResourceManager.GetString("NTALIBCODE_UnknownAccessPoint", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_UnknownAdvancedApplication {
            get {
                return ResourceManager.GetString("NTALIBCODE_UnknownAdvancedApplication", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB0_2 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB0_2", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB0_3 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB0_3", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB0_4 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB0_4", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB0_5 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB0_5", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB0_6 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB0_6", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB0_7 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB0_7", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_10 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_10", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_11 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_11", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_12 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_12", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_13 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_13", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_14 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_14", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_15 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_15", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_16 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_16", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_17 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_17", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_18 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_18", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_19 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_19", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_2 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_2", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_20 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_20", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_21 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_21", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_22 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_22", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_23 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_23", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_25 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_25", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_26 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_26", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_27 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_27", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_28 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_28", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_29 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_29", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_3 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_3", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_30 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_30", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_31 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_31", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_32 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_32", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_33 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_33", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_34 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_34", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_35 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_35", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_36 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_36", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_37 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_37", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_38 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_38", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_39 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_39", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_4 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_4", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_40 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_40", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_41 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_41", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_42 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_42", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_43 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_43", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_44 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_44", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_45 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_45", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_46 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_46", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_47 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_47", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_48 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_48", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_49 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_49", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_5 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_5", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_50 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_50", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_51 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_51", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_52 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_52", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_6 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_6", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_7 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_7", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_8 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_8", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_VB1_9 {
            get {
                return ResourceManager.GetString("NTALIBCODE_VB1_9", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_Apps {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_Apps", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_BGP {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_BGP", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_CBQoSPollingManagement {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_CBQoSPollingManagement", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_Conversations {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_Conversations", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_Countries {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_Countries", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_Endpoints {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_Endpoints", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_FlowSourcesManagement {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_FlowSourcesManagement", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_IpGroups {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_IpGroups", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_Protocols {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_Protocols", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_Receivers {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_Receivers", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_Summary {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_Summary", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_Transmitters {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_Transmitters", resourceCulture);
            }
        }
        
        public static string NTAMenuItemDesc_TypesOfService {
            get {
                return ResourceManager.GetString("NTAMenuItemDesc_TypesOfService", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_Apps {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_Apps", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_BGP {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_BGP", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_CBQoSPollingManagement {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_CBQoSPollingManagement", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_Conversations {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_Conversations", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_Countries {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_Countries", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_Endpoints {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_Endpoints", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_FlowSourcesManagement {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_FlowSourcesManagement", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_IpGroups {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_IpGroups", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_Protocols {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_Protocols", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_Receivers {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_Receivers", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_Summary {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_Summary", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_Transmitters {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_Transmitters", resourceCulture);
            }
        }
        
        public static string NTAMenuItemTitle_TypesOfService {
            get {
                return ResourceManager.GetString("NTAMenuItemTitle_TypesOfService", resourceCulture);
            }
        }
        
        public static string NTASQLDATA_AuditingType_FlowInterfaceSourceExporterDirection {
            get {
                return ResourceManager.GetString("NTASQLDATA_AuditingType_FlowInterfaceSourceExporterDirection", resourceCulture);
            }
        }
        
        public static string NTASQLDATA_AuditingType_FlowNodeSourceSamplingRateChanged {
            get {
                return ResourceManager.GetString("NTASQLDATA_AuditingType_FlowNodeSourceSamplingRateChanged", resourceCulture);
            }
        }
        
        public static string NTASQLDATA_AuditingType_FlowSourceDisabled {
            get {
                return ResourceManager.GetString("NTASQLDATA_AuditingType_FlowSourceDisabled", resourceCulture);
            }
        }
        
        public static string NTASQLDATA_AuditingType_FlowSourceEnabled {
            get {
                return ResourceManager.GetString("NTASQLDATA_AuditingType_FlowSourceEnabled", resourceCulture);
            }
        }
        
        public static string NTASQLDATA_TM0_1 {
            get {
                return ResourceManager.GetString("NTASQLDATA_TM0_1", resourceCulture);
            }
        }
        
        public static string NTAUnsupportedDbVersion {
            get {
                return ResourceManager.GetString("NTAUnsupportedDbVersion", resourceCulture);
            }
        }
        
        public static string NTAUnsupportedMaximumDbVersion {
            get {
                return ResourceManager.GetString("NTAUnsupportedMaximumDbVersion", resourceCulture);
            }
        }
        
        public static string NTAUnsupportedMaximumFlowStorageVersion {
            get {
                return ResourceManager.GetString("NTAUnsupportedMaximumFlowStorageVersion", resourceCulture);
            }
        }
        
        public static string NTAUnsupportedMinimumFlowStorageVersion {
            get {
                return ResourceManager.GetString("NTAUnsupportedMinimumFlowStorageVersion", resourceCulture);
            }
        }
        
        public static string NTAWeb_AlertBuilderAppInTopXAppsFilterValidator_AppsAndNbar2Combination {
            get {
                return ResourceManager.GetString("NTAWeb_AlertBuilderAppInTopXAppsFilterValidator_AppsAndNbar2Combination", resourceCulture);
            }
        }
        
        public static string NTAWeb_AlertBuilderAppInTopXAppsFilterValidator_CustomPortUsed {
            get {
                return ResourceManager.GetString("NTAWeb_AlertBuilderAppInTopXAppsFilterValidator_CustomPortUsed", resourceCulture);
            }
        }
        
        public static string NTAWeb_AlertBuilderAppInTopXAppsFilterValidator_EmptyFilters {
            get {
                return ResourceManager.GetString("NTAWeb_AlertBuilderAppInTopXAppsFilterValidator_EmptyFilters", resourceCulture);
            }
        }
        
        public static string NTAWeb_AlertBuilderAppInTopXAppsFilterValidator_MultipleApps {
            get {
                return ResourceManager.GetString("NTAWeb_AlertBuilderAppInTopXAppsFilterValidator_MultipleApps", resourceCulture);
            }
        }
        
        public static string NTAWeb_FlowTypeVersion11 {
            get {
                return ResourceManager.GetString("NTAWeb_FlowTypeVersion11", resourceCulture);
            }
        }
        
        public static string NTAWeb_FlowTypeVersion15 {
            get {
                return ResourceManager.GetString("NTAWeb_FlowTypeVersion15", resourceCulture);
            }
        }
        
        public static string NTAWeb_FlowTypeVersion19 {
            get {
                return ResourceManager.GetString("NTAWeb_FlowTypeVersion19", resourceCulture);
            }
        }
        
        public static string NTAWeb_FlowTypeVersion22 {
            get {
                return ResourceManager.GetString("NTAWeb_FlowTypeVersion22", resourceCulture);
            }
        }
        
        public static string NTAWeb_FlowTypeVersion24 {
            get {
                return ResourceManager.GetString("NTAWeb_FlowTypeVersion24", resourceCulture);
            }
        }
        
        public static string NTAWeb_FlowTypeVersion25 {
            get {
                return ResourceManager.GetString("NTAWeb_FlowTypeVersion25", resourceCulture);
            }
        }
        
        public static string NTAWeb_FlowTypeVersion310 {
            get {
                return ResourceManager.GetString("NTAWeb_FlowTypeVersion310", resourceCulture);
            }
        }
        
        public static string NTAWeb_FlowTypeVersion41 {
            get {
                return ResourceManager.GetString("NTAWeb_FlowTypeVersion41", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_ChooseSource_Warning {
            get {
                return ResourceManager.GetString("NTAWEB_JS_ChooseSource_Warning", resourceCulture);
            }
        }
        
        public static string NTAWEB_JS_Ext4Grid_Egress {
            get {
                return ResourceManager.GetString("NTAWEB_JS_Ext4Grid_Egress", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_0 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_0", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_1 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_1", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_18 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_18", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_24 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_24", resourceCulture);
            }
        }
        
        public static string NTALIBCODE_MM0_38 {
            get {
                return ResourceManager.GetString("NTALIBCODE_MM0_38", resourceCulture);
            }
        }
        
        public static string NTAWEBJS_MM0_3 {
            get {
                return ResourceManager.GetString("NTAWEBJS_MM0_3", resourceCulture);
            }
        }
    }
}
