#pragma warning disable 1591

namespace ValteMex.Orion.Core.Strings {
    internal partial class Resources {
        
        internal static string DIAGNCFGDATA_VB1_17 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_17", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_18 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_18", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_19 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_19", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_2 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_2", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_20 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_20", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_21 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_21", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_22 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_22", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_23 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_23", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_24 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_24", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_25 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_25", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_26 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_26", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_27 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_27", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_28 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_28", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_29 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_29", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_3 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_3", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_30 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_30", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_31 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_31", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_32 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_32", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_33 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_33", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_34 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_34", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_35 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_35", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_36 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_36", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_37 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_37", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_38 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_38", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_39 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_39", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_4 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_4", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_40 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_40", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_41 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_41", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_42 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_42", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_43 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_43", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_44 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_44", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_45 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_45", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_46 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_46", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_47 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_47", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_48 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_48", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_49 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_49", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_5 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_5", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_50 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_50", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_51 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_51", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_52 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_52", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_53 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_53", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_54 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_54", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_55 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_55", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_56 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_56", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_57 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_57", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_58 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_58", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_59 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_59", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_6 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_6", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_60 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_60", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_61 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_61", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_62 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_62", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_63 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_63", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_64 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_64", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_65 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_65", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_66 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_66", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_67 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_67", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_68 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_68", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_69 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_69", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_7 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_7", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_70 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_70", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_71 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_71", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_72 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_72", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_73 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_73", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_74 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_74", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_75 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_75", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_76 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_76", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_77 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_77", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_78 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_78", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_79 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_79", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_8 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_8", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_80 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_80", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_81 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_81", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_82 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_82", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_83 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_83", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_84 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_84", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_85 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_85", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_86 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_86", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_87 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_87", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_88 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_88", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_89 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_89", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_9 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_9", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_90 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_90", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_91 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_91", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_92 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_92", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_93 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_93", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_94 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_94", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_95 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_95", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_96 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_96", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_97 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_97", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_98 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_98", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VB1_99 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VB1_99", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VS0_1 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VS0_1", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VS0_2 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VS0_2", resourceCulture);
            }
        }
        
        internal static string DIAGNCFGDATA_VS0_3 {
            get {
                return ResourceManager.GetString("DIAGNCFGDATA_VS0_3", resourceCulture);
            }
        }
        
        internal static string DIAGNCODE_VB1_1 {
            get {
                return ResourceManager.GetString("DIAGNCODE_VB1_1", resourceCulture);
            }
        }
        
        internal static string DIAGNCODE_VB1_2 {
            get {
                return ResourceManager.GetString("DIAGNCODE_VB1_2", resourceCulture);
            }
        }
        
        internal static string DIAGNCODE_VB1_3 {
            get {
                return ResourceManager.GetString("DIAGNCODE_VB1_3", resourceCulture);
            }
        }
        
        internal static string DIAGNCODE_VB1_4 {
            get {
                return ResourceManager.GetString("DIAGNCODE_VB1_4", resourceCulture);
            }
        }
        
        internal static string DIAGNCODE_VB1_5 {
            get {
                return ResourceManager.GetString("DIAGNCODE_VB1_5", resourceCulture);
            }
        }
        
        internal static string Discovery_NetworkSonarWizard_DiscoveryScheduling {
            get {
                return ResourceManager.GetString("Discovery_NetworkSonarWizard_DiscoveryScheduling", resourceCulture);
            }
        }
        
        internal static string Discovery_NetworkSonarWizard_DiscoverySettings {
            get {
                return ResourceManager.GetString("Discovery_NetworkSonarWizard_DiscoverySettings", resourceCulture);
            }
        }
        
        internal static string Discovery_NetworkSonarWizard_Network {
            get {
                return ResourceManager.GetString("Discovery_NetworkSonarWizard_Network", resourceCulture);
            }
        }
        
        internal static string Discovery_NetworkSonarWizard_SNMP {
            get {
                return ResourceManager.GetString("Discovery_NetworkSonarWizard_SNMP", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DicoveryDeletingJobError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DicoveryDeletingJobError", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryDeletingIgnoredInterfaceError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryDeletingIgnoredInterfaceError", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryDeletingIgnoredNodeError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryDeletingIgnoredNodeError", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryDeletingIgnoredNodeError_Engine {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryDeletingIgnoredNodeError_Engine", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryDeletingIgnoredVolumeError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryDeletingIgnoredVolumeError", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryHostAddressMissingError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryHostAddressMissingError", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryInsertingIgnoredInterfaceError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryInsertingIgnoredInterfaceError", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryInsertingIgnoredNodeError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryInsertingIgnoredNodeError", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryInsertingIgnoredVolumeError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryInsertingIgnoredVolumeError", resourceCulture);
            }
        }
        
        internal static string DiscoveryBL_DiscoveryJobCancellationError {
            get {
                return ResourceManager.GetString("DiscoveryBL_DiscoveryJobCancellationError", resourceCulture);
            }
        }
        
        internal static string DISCOVERYPLUGIN_TMR001_Unknown_Vendor {
            get {
                return ResourceManager.GetString("DISCOVERYPLUGIN_TMR001_Unknown_Vendor", resourceCulture);
            }
        }
        
        internal static string DISCOVERYPLUGIN_TMR002_Unknown_MachineType {
            get {
                return ResourceManager.GetString("DISCOVERYPLUGIN_TMR002_Unknown_MachineType", resourceCulture);
            }
        }
        
        internal static string DISCOVERYPLUGIN_TMR003_SNMPv3_Credentials_Name {
            get {
                return ResourceManager.GetString("DISCOVERYPLUGIN_TMR003_SNMPv3_Credentials_Name", resourceCulture);
            }
        }
        
        internal static string DiscoveryWizardResultsStep_1 {
            get {
                return ResourceManager.GetString("DiscoveryWizardResultsStep_1", resourceCulture);
            }
        }
        
        internal static string DiscoveryWizardResultsStep_2 {
            get {
                return ResourceManager.GetString("DiscoveryWizardResultsStep_2", resourceCulture);
            }
        }
        
        internal static string DiscoveryWizardResultsStep_3 {
            get {
                return ResourceManager.GetString("DiscoveryWizardResultsStep_3", resourceCulture);
            }
        }
        
        internal static string DiscoveryWizardResultsStep_4 {
            get {
                return ResourceManager.GetString("DiscoveryWizardResultsStep_4", resourceCulture);
            }
        }
        
        internal static string DiscoveryWizardResultsStep_5 {
            get {
                return ResourceManager.GetString("DiscoveryWizardResultsStep_5", resourceCulture);
            }
        }
        
        internal static string Entity_interfaces {
            get {
                return ResourceManager.GetString("Entity_interfaces", resourceCulture);
            }
        }
        
        internal static string Entity_nodes {
            get {
                return ResourceManager.GetString("Entity_nodes", resourceCulture);
            }
        }
        
        internal static string Entity_volumes {
            get {
                return ResourceManager.GetString("Entity_volumes", resourceCulture);
            }
        }
        
        internal static string EvaluationMethod_Best {
            get {
                return ResourceManager.GetString("EvaluationMethod_Best", resourceCulture);
            }
        }
        
        internal static string EvaluationMethod_Mixed {
            get {
                return ResourceManager.GetString("EvaluationMethod_Mixed", resourceCulture);
            }
        }
        
        internal static string EvaluationMethod_Worst {
            get {
                return ResourceManager.GetString("EvaluationMethod_Worst", resourceCulture);
            }
        }
        
        internal static string EvaluatonBanner_Title {
            get {
                return ResourceManager.GetString("EvaluatonBanner_Title", resourceCulture);
            }
        }
        
        internal static string Events_SubTitle {
            get {
                return ResourceManager.GetString("Events_SubTitle", resourceCulture);
            }
        }
        
        internal static string Events_Title {
            get {
                return ResourceManager.GetString("Events_Title", resourceCulture);
            }
        }
        
        internal static string Events_Title_1 {
            get {
                return ResourceManager.GetString("Events_Title_1", resourceCulture);
            }
        }
        
        internal static string Events_Title_2 {
            get {
                return ResourceManager.GetString("Events_Title_2", resourceCulture);
            }
        }
        
        internal static string Events_Title_3 {
            get {
                return ResourceManager.GetString("Events_Title_3", resourceCulture);
            }
        }
        
        internal static string Events_Title_4 {
            get {
                return ResourceManager.GetString("Events_Title_4", resourceCulture);
            }
        }
        
        internal static string Events_Title_5 {
            get {
                return ResourceManager.GetString("Events_Title_5", resourceCulture);
            }
        }
        
        internal static string Events_Title_6 {
            get {
                return ResourceManager.GetString("Events_Title_6", resourceCulture);
            }
        }
        
        internal static string Events_Title_7 {
            get {
                return ResourceManager.GetString("Events_Title_7", resourceCulture);
            }
        }
        
        internal static string FILEDATA_IB0_1 {
            get {
                return ResourceManager.GetString("FILEDATA_IB0_1", resourceCulture);
            }
        }
        
        internal static string FILEDATA_IB0_2 {
            get {
                return ResourceManager.GetString("FILEDATA_IB0_2", resourceCulture);
            }
        }
        
        internal static string FILEDATA_IB0_3 {
            get {
                return ResourceManager.GetString("FILEDATA_IB0_3", resourceCulture);
            }
        }
        
        internal static string FILEDATA_IB0_4 {
            get {
                return ResourceManager.GetString("FILEDATA_IB0_4", resourceCulture);
            }
        }
        
        internal static string FILEDATA_IB0_5 {
            get {
                return ResourceManager.GetString("FILEDATA_IB0_5", resourceCulture);
            }
        }
        
        internal static string FILEDATA_IB0_6 {
            get {
                return ResourceManager.GetString("FILEDATA_IB0_6", resourceCulture);
            }
        }
        
        internal static string FILEDATA_IB0_7 {
            get {
                return ResourceManager.GetString("FILEDATA_IB0_7", resourceCulture);
            }
        }
        
        internal static string FILEDATA_SO0_0 {
            get {
                return ResourceManager.GetString("FILEDATA_SO0_0", resourceCulture);
            }
        }
        
        internal static string FILEDATA_SO0_1 {
            get {
                return ResourceManager.GetString("FILEDATA_SO0_1", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_1 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_1", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_10 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_10", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_100 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_100", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_101 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_101", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_102 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_102", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_103 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_103", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_104 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_104", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_105 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_105", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_106 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_106", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_107 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_107", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_108 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_108", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_109 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_109", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_11 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_11", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_110 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_110", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_111 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_111", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_112 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_112", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_113 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_113", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_114 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_114", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_115 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_115", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_116 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_116", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_117 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_117", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_118 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_118", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_119 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_119", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_12 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_12", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_120 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_120", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_121 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_121", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_122 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_122", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_123 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_123", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_124 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_124", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_125 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_125", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_126 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_126", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_127 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_127", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_128 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_128", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_129 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_129", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_13 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_13", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_130 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_130", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_131 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_131", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_132 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_132", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
