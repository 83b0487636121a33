namespace ValteMex.Orion.Core.Strings
{
    internal partial class Resources
    {
        internal static string LogAdjusterCFGDATA_TM0_29 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_29", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_3 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_3", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_30 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_30", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_31 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_31", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_32 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_32", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_33 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_33", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_34 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_34", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_35 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_35", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_36 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_36", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_37 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_37", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_38 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_38", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_39 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_39", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_4 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_4", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_40 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_40", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_41 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_41", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_42 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_42", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_43 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_43", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_44 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_44", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_45 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_45", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_46 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_46", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_47 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_47", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_48 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_48", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_49 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_49", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_5 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_5", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_50 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_50", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_51 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_51", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_53 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_53", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_54 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_54", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_55 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_55", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_56 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_56", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_57 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_57", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_58 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_58", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_59 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_59", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_6 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_6", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_60 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_60", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_61 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_61", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_62 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_62", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_7 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_7", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_8 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_8", resourceCulture);
            }
        }

        internal static string LogAdjusterCFGDATA_TM0_9 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_9", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_1 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_1", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_2 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_2", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_3 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_3", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_4 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_4", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_5 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_5", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_6 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_6", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_7 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_7", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_8 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_8", resourceCulture);
            }
        }

        internal static string LogAdjusterGUIDATA_TM0_9 {
            get {
                return ResourceManager.GetString("LogAdjusterGUIDATA_TM0_9", resourceCulture);
            }
        }

        internal static string LogLevel_alert {
            get {
                return ResourceManager.GetString("LogLevel_alert", resourceCulture);
            }
        }

        internal static string LogLevel_all {
            get {
                return ResourceManager.GetString("LogLevel_all", resourceCulture);
            }
        }

        internal static string LogLevel_critical {
            get {
                return ResourceManager.GetString("LogLevel_critical", resourceCulture);
            }
        }

        internal static string LogLevel_debug {
            get {
                return ResourceManager.GetString("LogLevel_debug", resourceCulture);
            }
        }

        internal static string LogLevel_emergency {
            get {
                return ResourceManager.GetString("LogLevel_emergency", resourceCulture);
            }
        }

        internal static string LogLevel_error {
            get {
                return ResourceManager.GetString("LogLevel_error", resourceCulture);
            }
        }

        internal static string LogLevel_fatal {
            get {
                return ResourceManager.GetString("LogLevel_fatal", resourceCulture);
            }
        }

        internal static string LogLevel_fine {
            get {
                return ResourceManager.GetString("LogLevel_fine", resourceCulture);
            }
        }

        internal static string LogLevel_finer {
            get {
                return ResourceManager.GetString("LogLevel_finer", resourceCulture);
            }
        }

        internal static string LogLevel_finest {
            get {
                return ResourceManager.GetString("LogLevel_finest", resourceCulture);
            }
        }

        internal static string LogLevel_info {
            get {
                return ResourceManager.GetString("LogLevel_info", resourceCulture);
            }
        }

        internal static string LogLevel_notice {
            get {
                return ResourceManager.GetString("LogLevel_notice", resourceCulture);
            }
        }

        internal static string LogLevel_off {
            get {
                return ResourceManager.GetString("LogLevel_off", resourceCulture);
            }
        }

        internal static string LogLevel_severe {
            get {
                return ResourceManager.GetString("LogLevel_severe", resourceCulture);
            }
        }

        internal static string LogLevel_trace {
            get {
                return ResourceManager.GetString("LogLevel_trace", resourceCulture);
            }
        }

        internal static string LogLevel_verbose {
            get {
                return ResourceManager.GetString("LogLevel_verbose", resourceCulture);
            }
        }

        internal static string LogLevel_warn {
            get {
                return ResourceManager.GetString("LogLevel_warn", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_1 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_1", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_2 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_2", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_3 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_3", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_4 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_4", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_5 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_5", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_6 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_6", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_7 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_7", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_8 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_8", resourceCulture);
            }
        }

        internal static string MACROPARSERCODE_IBO_9 {
            get {
                return ResourceManager.GetString("MACROPARSERCODE_IBO_9", resourceCulture);
            }
        }

        internal static string MapName_groups_sample_map {
            get {
                return ResourceManager.GetString("MapName_groups_sample_map", resourceCulture);
            }
        }

        internal static string MapName_sample_map {
            get {
                return ResourceManager.GetString("MapName_sample_map", resourceCulture);
            }
        }

        internal static string Misc_SubTitle {
            get {
                return ResourceManager.GetString("Misc_SubTitle", resourceCulture);
            }
        }

        internal static string Misc_Title {
            get {
                return ResourceManager.GetString("Misc_Title", resourceCulture);
            }
        }

        internal static string ModuleXml_DisplayName {
            get {
                return ResourceManager.GetString("ModuleXml_DisplayName", resourceCulture);
            }
        }

        internal static string NavigationTab_apm {
            get {
                return ResourceManager.GetString("NavigationTab_apm", resourceCulture);
            }
        }

        internal static string NavigationTab_devicetracker {
            get {
                return ResourceManager.GetString("NavigationTab_devicetracker", resourceCulture);
            }
        }

        internal static string NavigationTab_home {
            get {
                return ResourceManager.GetString("NavigationTab_home", resourceCulture);
            }
        }

        internal static string NavigationTab_ipam {
            get {
                return ResourceManager.GetString("NavigationTab_ipam", resourceCulture);
            }
        }

        internal static string NavigationTab_ipslam {
            get {
                return ResourceManager.GetString("NavigationTab_ipslam", resourceCulture);
            }
        }

        internal static string NavigationTab_ncm {
            get {
                return ResourceManager.GetString("NavigationTab_ncm", resourceCulture);
            }
        }

        internal static string NavigationTab_network {
            get {
                return ResourceManager.GetString("NavigationTab_network", resourceCulture);
            }
        }

        internal static string NavigationTab_nta {
            get {
                return ResourceManager.GetString("NavigationTab_nta", resourceCulture);
            }
        }

        internal static string NavigationTab_storage {
            get {
                return ResourceManager.GetString("NavigationTab_storage", resourceCulture);
            }
        }

        internal static string NavigationTab_transactions {
            get {
                return ResourceManager.GetString("NavigationTab_transactions", resourceCulture);
            }
        }

        internal static string NavigationTab_virtualization {
            get {
                return ResourceManager.GetString("NavigationTab_virtualization", resourceCulture);
            }
        }

        internal static string NavigationTab_voip {
            get {
                return ResourceManager.GetString("NavigationTab_voip", resourceCulture);
            }
        }

        internal static string Net_Object_Unknown_Prefix_PCE {
            get {
                return ResourceManager.GetString("Net_Object_Unknown_Prefix_PCE", resourceCulture);
            }
        }

        internal static string NetworkMap_SubTitle {
            get {
                return ResourceManager.GetString("NetworkMap_SubTitle", resourceCulture);
            }
        }

        internal static string NetworkMap_Title {
            get {
                return ResourceManager.GetString("NetworkMap_Title", resourceCulture);
            }
        }

        internal static string Node_Not_Found_Message {
            get {
                return ResourceManager.GetString("Node_Not_Found_Message", resourceCulture);
            }
        }

        internal static string NodeAddWizard_APM_AddApplicationMonitors {
            get {
                return ResourceManager.GetString("NodeAddWizard_APM_AddApplicationMonitors", resourceCulture);
            }
        }

        internal static string NodeAddWizard_ChangeProperties {
            get {
                return ResourceManager.GetString("NodeAddWizard_ChangeProperties", resourceCulture);
            }
        }

        internal static string NodeAddWizard_ChooseResources {
            get {
                return ResourceManager.GetString("NodeAddWizard_ChooseResources", resourceCulture);
            }
        }

        internal static string NodeAddWizard_DefineNode {
            get {
                return ResourceManager.GetString("NodeAddWizard_DefineNode", resourceCulture);
            }
        }

        internal static string NodeAddWizard_NPM_AddPollers {
            get {
                return ResourceManager.GetString("NodeAddWizard_NPM_AddPollers", resourceCulture);
            }
        }

        internal static string NodeAddWizard_NPM_PollForUCS {
            get {
                return ResourceManager.GetString("NodeAddWizard_NPM_PollForUCS", resourceCulture);
            }
        }

        internal static string NodeAddWizard_UDT_AddUDTPorts {
            get {
                return ResourceManager.GetString("NodeAddWizard_UDT_AddUDTPorts", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_1 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_1", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_10 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_10", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_11 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_11", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_12 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_12", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_13 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_13", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_14 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_14", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_15 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_15", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_16 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_16", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_17 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_17", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_2 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_2", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_3 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_3", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_6 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_6", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_7 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_7", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_8 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_8", resourceCulture);
            }
        }

        internal static string NodeChartsV2_Title_9 {
            get {
                return ResourceManager.GetString("NodeChartsV2_Title_9", resourceCulture);
            }
        }

        internal static string NodeGauges_SubTitle {
            get {
                return ResourceManager.GetString("NodeGauges_SubTitle", resourceCulture);
            }
        }

        internal static string NodeGauges_Title {
            get {
                return ResourceManager.GetString("NodeGauges_Title", resourceCulture);
            }
        }

        internal static string NodeOverviewStyle_avgresponsetime {
            get {
                return ResourceManager.GetString("NodeOverviewStyle_avgresponsetime", resourceCulture);
            }
        }

        internal static string NodeOverviewStyle_cpuload {
            get {
                return ResourceManager.GetString("NodeOverviewStyle_cpuload", resourceCulture);
            }
        }

        internal static string NodeOverviewStyle_machinetype {
            get {
                return ResourceManager.GetString("NodeOverviewStyle_machinetype", resourceCulture);
            }
        }

        internal static string NodeOverviewStyle_maxresponsetime {
            get {
                return ResourceManager.GetString("NodeOverviewStyle_maxresponsetime", resourceCulture);
            }
        }

        internal static string NodeOverviewStyle_nodestatus {
            get {
                return ResourceManager.GetString("NodeOverviewStyle_nodestatus", resourceCulture);
            }
        }

        internal static string NodeOverviewStyle_percentloss {
            get {
                return ResourceManager.GetString("NodeOverviewStyle_percentloss", resourceCulture);
            }
        }

        internal static string NodeOverviewStyle_percentmemoryused {
            get {
                return ResourceManager.GetString("NodeOverviewStyle_percentmemoryused", resourceCulture);
            }
        }

        internal static string NodeOverviewStyle_responsetime {
            get {
                return ResourceManager.GetString("NodeOverviewStyle_responsetime", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_AdvAlert_Long {
            get {
                return ResourceManager.GetString("OrionMessageLabel_AdvAlert_Long", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_AdvAlert_Long_Plural {
            get {
                return ResourceManager.GetString("OrionMessageLabel_AdvAlert_Long_Plural", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_AdvAlert_Short {
            get {
                return ResourceManager.GetString("OrionMessageLabel_AdvAlert_Short", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_Audit {
            get {
                return ResourceManager.GetString("OrionMessageLabel_Audit", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_BasicAlert_Long {
            get {
                return ResourceManager.GetString("OrionMessageLabel_BasicAlert_Long", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_BasicAlert_Short {
            get {
                return ResourceManager.GetString("OrionMessageLabel_BasicAlert_Short", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_Event {
            get {
                return ResourceManager.GetString("OrionMessageLabel_Event", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_Syslog {
            get {
                return ResourceManager.GetString("OrionMessageLabel_Syslog", resourceCulture);
            }
        }

        internal static string OrionMessageLabel_Trap {
            get {
                return ResourceManager.GetString("OrionMessageLabel_Trap", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_1 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_1", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_10 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_10", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_11 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_11", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_12 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_12", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_13 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_13", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_14 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_14", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_15 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_15", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_16 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_16", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_17 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_17", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_18 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_18", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_19 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_19", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_2 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_2", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_20 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_20", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_21 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_21", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_22 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_22", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_23 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_23", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_24 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_24", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_25 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_25", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_26 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_26", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_27 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_27", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_3 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_3", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_4 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_4", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_5 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_5", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_6 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_6", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_7 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_7", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_8 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_8", resourceCulture);
            }
        }

        internal static string PCDATA_VB1_9 {
            get {
                return ResourceManager.GetString("PCDATA_VB1_9", resourceCulture);
            }
        }

        internal static string Period_custom {
            get {
                return ResourceManager.GetString("Period_custom", resourceCulture);
            }
        }

        internal static string Period_last_12_months {
            get {
                return ResourceManager.GetString("Period_last_12_months", resourceCulture);
            }
        }

        internal static string Period_last_2_hours {
            get {
                return ResourceManager.GetString("Period_last_2_hours", resourceCulture);
            }
        }

        internal static string Period_last_24_hours {
            get {
                return ResourceManager.GetString("Period_last_24_hours", resourceCulture);
            }
        }

        internal static string Period_last_3_months {
            get {
                return ResourceManager.GetString("Period_last_3_months", resourceCulture);
            }
        }

        internal static string Period_last_30_days {
            get {
                return ResourceManager.GetString("Period_last_30_days", resourceCulture);
            }
        }

        internal static string Period_last_7_days {
            get {
                return ResourceManager.GetString("Period_last_7_days", resourceCulture);
            }
        }

        internal static string Period_last_hour {
            get {
                return ResourceManager.GetString("Period_last_hour", resourceCulture);
            }
        }

        internal static string Period_last_month {
            get {
                return ResourceManager.GetString("Period_last_month", resourceCulture);
            }
        }

        internal static string Period_past_hour {
            get {
                return ResourceManager.GetString("Period_past_hour", resourceCulture);
            }
        }

        internal static string Period_past_minute {
            get {
                return ResourceManager.GetString("Period_past_minute", resourceCulture);
            }
        }

        internal static string Period_this_month {
            get {
                return ResourceManager.GetString("Period_this_month", resourceCulture);
            }
        }

        internal static string Period_this_year {
            get {
                return ResourceManager.GetString("Period_this_year", resourceCulture);
            }
        }

        internal static string Period_today {
            get {
                return ResourceManager.GetString("Period_today", resourceCulture);
            }
        }

        internal static string Period_yesterday {
            get {
                return ResourceManager.GetString("Period_yesterday", resourceCulture);
            }
        }

        internal static string Property_Name_AgentPort {
            get {
                return ResourceManager.GetString("Property_Name_AgentPort", resourceCulture);
            }
        }

        internal static string Property_Name_Allow64BitCounters {
            get {
                return ResourceManager.GetString("Property_Name_Allow64BitCounters", resourceCulture);
            }
        }

        internal static string Property_Name_AvgResponseTime {
            get {
                return ResourceManager.GetString("Property_Name_AvgResponseTime", resourceCulture);
            }
        }

        internal static string Property_Name_BlockUntil {
            get {
                return ResourceManager.GetString("Property_Name_BlockUntil", resourceCulture);
            }
        }

        internal static string Property_Name_BufferBgMissThisHour {
            get {
                return ResourceManager.GetString("Property_Name_BufferBgMissThisHour", resourceCulture);
            }
        }

        internal static string Property_Name_BufferBgMissToday {
            get {
                return ResourceManager.GetString("Property_Name_BufferBgMissToday", resourceCulture);
            }
        }

        internal static string Property_Name_BufferHgMissThisHour {
            get {
                return ResourceManager.GetString("Property_Name_BufferHgMissThisHour", resourceCulture);
            }
        }

        internal static string Property_Name_BufferHgMissToday {
            get {
                return ResourceManager.GetString("Property_Name_BufferHgMissToday", resourceCulture);
            }
        }

        internal static string Property_Name_BufferLgMissThisHour {
            get {
                return ResourceManager.GetString("Property_Name_BufferLgMissThisHour", resourceCulture);
            }
        }

        internal static string Property_Name_BufferLgMissToday {
            get {
                return ResourceManager.GetString("Property_Name_BufferLgMissToday", resourceCulture);
            }
        }

        internal static string Property_Name_BufferMdMissThisHour {
            get {
                return ResourceManager.GetString("Property_Name_BufferMdMissThisHour", resourceCulture);
            }
        }

        internal static string Property_Name_BufferMdMissToday {
            get {
                return ResourceManager.GetString("Property_Name_BufferMdMissToday", resourceCulture);
            }
        }

        internal static string Property_Name_BufferNoMemThisHour {
            get {
                return ResourceManager.GetString("Property_Name_BufferNoMemThisHour", resourceCulture);
            }
        }

        internal static string Property_Name_BufferNoMemToday {
            get {
                return ResourceManager.GetString("Property_Name_BufferNoMemToday", resourceCulture);
            }
        }

        internal static string Property_Name_BufferSmMissThisHour {
            get {
                return ResourceManager.GetString("Property_Name_BufferSmMissThisHour", resourceCulture);
            }
        }

        internal static string Property_Name_BufferSmMissToday {
            get {
                return ResourceManager.GetString("Property_Name_BufferSmMissToday", resourceCulture);
            }
        }

        internal static string Property_Name_Caption {
            get {
                return ResourceManager.GetString("Property_Name_Caption", resourceCulture);
            }
        }
    }
}
