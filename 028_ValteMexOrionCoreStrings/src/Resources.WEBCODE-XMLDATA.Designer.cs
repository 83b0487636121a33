namespace ValteMex.Orion.Core.Strings {
    internal partial class Resources {
        
        internal static string WEBCODE_PS_01 {
            get {
                return ResourceManager.GetString("WEBCODE_PS_01", resourceCulture);
            }
        }
        
        internal static string WEBDATA_PS0_0 {
            get {
                return ResourceManager.GetString("WEBDATA_PS0_0", resourceCulture);
            }
        }
        
        internal static string WEBCODE_TP0_1 {
            get {
                return ResourceManager.GetString("WEBCODE_TP0_1", resourceCulture);
            }
        }
        
        internal static string VB_APP_ERR_MSG_CW_PCE_01 {
            get {
                return ResourceManager.GetString("VB_APP_ERR_MSG_CW_PCE_01", resourceCulture);
            }
        }
        
        internal static string VB_APP_ERR_TITLE_CW_PCE_02 {
            get {
                return ResourceManager.GetString("VB_APP_ERR_TITLE_CW_PCE_02", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_1 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_1", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_2 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_2", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_3 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_3", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_4 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_4", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_5 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_5", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_6 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_6", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_7 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_7", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_8 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_8", resourceCulture);
            }
        }
        
        internal static string UIDATA_VB0_9 {
            get {
                return ResourceManager.GetString("UIDATA_VB0_9", resourceCulture);
            }
        }
        
        internal static string WEBCODE_VB0_1 {
            get {
                return ResourceManager.GetString("WEBCODE_VB0_1", resourceCulture);
            }
        }
        
        internal static string WEBCODE_VB0_2 {
            get {
                return ResourceManager.GetString("WEBCODE_VB0_2", resourceCulture);
            }
        }
        
        internal static string WEBCODE_VB0_313 {
            get {
                return ResourceManager.GetString("WEBCODE_VB0_313", resourceCulture);
            }
        }
        
        internal static string WEBCODE_VB0_314 {
            get {
                return ResourceManager.GetString("WEBCODE_VB0_314", resourceCulture);
            }
        }
        
        internal static string WEBCODE_VB0_315 {
            get {
                return ResourceManager.GetString("WEBCODE_VB0_315", resourceCulture);
            }
        }
        
        internal static string WEBCODE_VB0_316 {
            get {
                return ResourceManager.GetString("WEBCODE_VB0_316", resourceCulture);
            }
        }
        
        internal static string ViewTitle_current_top_10_lists {
            get {
                return ResourceManager.GetString("ViewTitle_current_top_10_lists", resourceCulture);
            }
        }
        
        internal static string ViewTitle_custom_summary {
            get {
                return ResourceManager.GetString("ViewTitle_custom_summary", resourceCulture);
            }
        }
        
        internal static string ViewTitle_group_details {
            get {
                return ResourceManager.GetString("ViewTitle_group_details", resourceCulture);
            }
        }
        
        internal static string ViewGroupName_node_details {
            get {
                return ResourceManager.GetString("ViewGroupName_node_details", resourceCulture);
            }
        }
        
        internal static string ViewTitle_groups_summary {
            get {
                return ResourceManager.GetString("ViewTitle_groups_summary", resourceCulture);
            }
        }
        
        internal static string ViewTitle_network_trends {
            get {
                return ResourceManager.GetString("ViewTitle_network_trends", resourceCulture);
            }
        }
        
        internal static string ViewTitle_node_details {
            get {
                return ResourceManager.GetString("ViewTitle_node_details", resourceCulture);
            }
        }
        
        internal static string ViewTitle_orion_summary_home {
            get {
                return ResourceManager.GetString("ViewTitle_orion_summary_home", resourceCulture);
            }
        }
        
        internal static string ViewTitle_problem_areas {
            get {
                return ResourceManager.GetString("ViewTitle_problem_areas", resourceCulture);
            }
        }
        
        internal static string ViewTitle_vital_stats {
            get {
                return ResourceManager.GetString("ViewTitle_vital_stats", resourceCulture);
            }
        }
        
        internal static string TRAPSERVICECODE_YK0_8 {
            get {
                return ResourceManager.GetString("TRAPSERVICECODE_YK0_8", resourceCulture);
            }
        }
        
        internal static string TRAPSERVICECODE_YK0_9 {
            get {
                return ResourceManager.GetString("TRAPSERVICECODE_YK0_9", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_1 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_1", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_10 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_10", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_11 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_11", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_12 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_12", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_13 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_13", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_14 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_14", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_15 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_15", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_16 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_16", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_17 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_17", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_18 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_18", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_19 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_19", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_2 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_2", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_20 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_20", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_21 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_21", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_22 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_22", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_23 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_23", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_24 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_24", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_25 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_25", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_26 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_26", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_27 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_27", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_28 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_28", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_29 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_29", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_3 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_3", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_30 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_30", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_31 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_31", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_32 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_32", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_33 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_33", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_4 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_4", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_5 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_5", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_6 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_6", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_7 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_7", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_8 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_8", resourceCulture);
            }
        }
        
        internal static string UIDATA_TM0_9 {
            get {
                return ResourceManager.GetString("UIDATA_TM0_9", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_1 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_1", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_2 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_2", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_3 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_3", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_4 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_4", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_5 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_5", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_6 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_6", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_7 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_7", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_8 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_8", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_10 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_10", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_11 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_11", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_12 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_12", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_13 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_13", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_14 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_14", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_15 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_15", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_16 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_16", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_17 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_17", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_18 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_18", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_19 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_19", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_20 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_20", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_21 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_21", resourceCulture);
            }
        }
        
        internal static string WEBJS_IB0_22 {
            get {
                return ResourceManager.GetString("WEBJS_IB0_22", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_1 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_1", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_2 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_2", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_3 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_3", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_4 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_4", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_5 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_5", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_6 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_6", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_7 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_7", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_8 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_8", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_9 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_9", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_10 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_10", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_11 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_11", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_12 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_12", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_13 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_13", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_14 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_14", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_15 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_15", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_16 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_16", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_17 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_17", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_18 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_18", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_19 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_19", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_20 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_20", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_21 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_21", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_22 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_22", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_23 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_23", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_24 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_24", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_25 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_25", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_26 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_26", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_27 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_27", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_28 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_28", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_29 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_29", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_30 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_30", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_31 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_31", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_32 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_32", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_33 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_33", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_34 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_34", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_35 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_35", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_36 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_36", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_37 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_37", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_38 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_38", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_39 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_39", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_40 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_40", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_41 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_41", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_42 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_42", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_43 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_43", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_44 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_44", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_45 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_45", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_46 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_46", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_47 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_47", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_48 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_48", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_49 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_49", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_50 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_50", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_51 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_51", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_52 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_52", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_53 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_53", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_54 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_54", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_55 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_55", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_56 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_56", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_57 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_57", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_58 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_58", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_59 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_59", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_60 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_60", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_61 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_61", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_62 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_62", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_63 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_63", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_64 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_64", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_65 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_65", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_66 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_66", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_67 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_67", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_68 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_68", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_69 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_69", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_70 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_70", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_71 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_71", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_72 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_72", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_73 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_73", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_74 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_74", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_75 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_75", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_76 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_76", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_77 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_77", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_78 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_78", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_79 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_79", resourceCulture);
            }
        }
        
        internal static string WEBDATA_AK0_404 {
            get {
                return ResourceManager.GetString("WEBDATA_AK0_404", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_80 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_80", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_81 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_81", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_82 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_82", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_83 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_83", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_84 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_84", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_85 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_85", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_86 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_86", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_87 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_87", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_88 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_88", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_89 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_89", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_90 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_90", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_91 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_91", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_92 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_92", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_93 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_93", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_94 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_94", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_95 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_95", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_96 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_96", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_97 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_97", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_98 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_98", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_99 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_99", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_100 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_100", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_101 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_101", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_102 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_102", resourceCulture);
            }
        }
        
        internal static string WEBJS_AK0_103 {
            get {
                return ResourceManager.GetString("WEBJS_AK0_103", resourceCulture);
            }
        }
        
        internal static string WEBJS_BUYNEWPOLLER_URL {
            get {
                return ResourceManager.GetString("WEBJS_BUYNEWPOLLER_URL", resourceCulture);
            }
        }
        
        internal static string Volume_Not_Found_Message {
            get {
                return ResourceManager.GetString("Volume_Not_Found_Message", resourceCulture);
            }
        }
        
        internal static string VolumeType_CompactDisk {
            get {
                return ResourceManager.GetString("VolumeType_CompactDisk", resourceCulture);
            }
        }
        
        internal static string VolumeType_FixedDisk {
            get {
                return ResourceManager.GetString("VolumeType_FixedDisk", resourceCulture);
            }
        }
        
        internal static string VolumeType_FloppyDisk {
            get {
                return ResourceManager.GetString("VolumeType_FloppyDisk", resourceCulture);
            }
        }
        
        internal static string VolumeType_RemovableDisk {
            get {
                return ResourceManager.GetString("VolumeType_RemovableDisk", resourceCulture);
            }
        }
        
        internal static string VolumeType_NetworkDisk {
            get {
                return ResourceManager.GetString("VolumeType_NetworkDisk", resourceCulture);
            }
        }
        
        internal static string VolumeType_Unknown {
            get {
                return ResourceManager.GetString("VolumeType_Unknown", resourceCulture);
            }
        }
        
        internal static string VolumeType_Other {
            get {
                return ResourceManager.GetString("VolumeType_Other", resourceCulture);
            }
        }
        
        internal static string VolumeType_RAMDisk {
            get {
                return ResourceManager.GetString("VolumeType_RAMDisk", resourceCulture);
            }
        }
        
        internal static string VolumeType_VirtualMemory {
            get {
                return ResourceManager.GetString("VolumeType_VirtualMemory", resourceCulture);
            }
        }
        
        internal static string VolumeType_FlashMemory {
            get {
                return ResourceManager.GetString("VolumeType_FlashMemory", resourceCulture);
            }
        }
        
        internal static string VolumeType_RAM {
            get {
                return ResourceManager.GetString("VolumeType_RAM", resourceCulture);
            }
        }
        
        internal static string WEB_SQL_ERR_1 {
            get {
                return ResourceManager.GetString("WEB_SQL_ERR_1", resourceCulture);
            }
        }
        
        internal static string VolumeChartsV2_Title_1 {
            get {
                return ResourceManager.GetString("VolumeChartsV2_Title_1", resourceCulture);
            }
        }
        
        internal static string VolumeChartsV2_Title_2 {
            get {
                return ResourceManager.GetString("VolumeChartsV2_Title_2", resourceCulture);
            }
        }
        
        internal static string VolumeChartsV2_Title_3 {
            get {
                return ResourceManager.GetString("VolumeChartsV2_Title_3", resourceCulture);
            }
        }
        
        internal static string VolumeChartsV2_Title_4 {
            get {
                return ResourceManager.GetString("VolumeChartsV2_Title_4", resourceCulture);
            }
        }
        
        internal static string ViewTitle_volume_details {
            get {
                return ResourceManager.GetString("ViewTitle_volume_details", resourceCulture);
            }
        }
        
        internal static string AvailabilityService_Sentence_term {
            get {
                return ResourceManager.GetString("AvailabilityService_Sentence_term", resourceCulture);
            }
        }
        
        internal static string CFGDATA_PS0_1 {
            get {
                return ResourceManager.GetString("CFGDATA_PS0_1", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_12 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_12", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_132 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_132", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_133 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_133", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_134 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_134", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_135 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_135", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_136 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_136", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_137 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_137", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_138 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_138", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_139 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_139", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_14 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_14", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_140 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_140", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_141 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_141", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_142 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_142", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_143 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_143", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_144 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_144", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_145 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_145", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_146 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_146", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_147 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_147", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_148 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_148", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_149 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_149", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_150 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_150", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_18 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_18", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_19 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_19", resourceCulture);
            }
        }
        
        internal static string DATEPICKER_TM1_NEXT {
            get {
                return ResourceManager.GetString("DATEPICKER_TM1_NEXT", resourceCulture);
            }
        }
        
        internal static string DATEPICKER_TM1_PREV {
            get {
                return ResourceManager.GetString("DATEPICKER_TM1_PREV", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_307 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_307", resourceCulture);
            }
        }
        
        internal static string FILEDATA_VB1_309 {
            get {
                return ResourceManager.GetString("FILEDATA_VB1_309", resourceCulture);
            }
        }
        
        internal static string TokenSubstException_ResourceFileNotFound_HelpfulHints {
            get {
                return ResourceManager.GetString("TokenSubstException_ResourceFileNotFound_HelpfulHints", resourceCulture);
            }
        }
        
        internal static string TRAPSERVICECODE_SO_22 {
            get {
                return ResourceManager.GetString("TRAPSERVICECODE_SO_22", resourceCulture);
            }
        }
        
        internal static string TRAPSERVICECODE_SO_23 {
            get {
                return ResourceManager.GetString("TRAPSERVICECODE_SO_23", resourceCulture);
            }
        }
        
        internal static string TRAPSERVICECODE_SO_24 {
            get {
                return ResourceManager.GetString("TRAPSERVICECODE_SO_24", resourceCulture);
            }
        }
        
        internal static string TRAPSERVICECODE_SO_5 {
            get {
                return ResourceManager.GetString("TRAPSERVICECODE_SO_5", resourceCulture);
            }
        }
        
        internal static string WEBJS_VB0_12 {
            get {
                return ResourceManager.GetString("WEBJS_VB0_12", resourceCulture);
            }
        }
        
        internal static string XMLDATA_IB0_10 {
            get {
                return ResourceManager.GetString("XMLDATA_IB0_10", resourceCulture);
            }
        }
        
        internal static string XMLDATA_IB0_11 {
            get {
                return ResourceManager.GetString("XMLDATA_IB0_11", resourceCulture);
            }
        }
        
        internal static string XMLDATA_IB0_8 {
            get {
                return ResourceManager.GetString("XMLDATA_IB0_8", resourceCulture);
            }
        }
        
        internal static string XMLDATA_IB0_9 {
            get {
                return ResourceManager.GetString("XMLDATA_IB0_9", resourceCulture);
            }
        }
        
        internal static string XMLDATA_TM0_126 {
            get {
                return ResourceManager.GetString("XMLDATA_TM0_126", resourceCulture);
            }
        }
    }
}
