namespace ValteMex.Orion.Core.Strings {
    internal partial class Resources {
        
        internal static string LIBCODE_TM0_5 {
            get {
                return ResourceManager.GetString("LIBCODE_TM0_5", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TM0_6 {
            get {
                return ResourceManager.GetString("LIBCODE_TM0_6", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TM0_7 {
            get {
                return ResourceManager.GetString("LIBCODE_TM0_7", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TM0_8 {
            get {
                return ResourceManager.GetString("LIBCODE_TM0_8", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TM0_9 {
            get {
                return ResourceManager.GetString("LIBCODE_TM0_9", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TP0_1 {
            get {
                return ResourceManager.GetString("LIBCODE_TP0_1", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TP0_2 {
            get {
                return ResourceManager.GetString("LIBCODE_TP0_2", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TP0_3 {
            get {
                return ResourceManager.GetString("LIBCODE_TP0_3", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TP0_4 {
            get {
                return ResourceManager.GetString("LIBCODE_TP0_4", resourceCulture);
            }
        }
        
        internal static string LIBCODE_TP0_5 {
            get {
                return ResourceManager.GetString("LIBCODE_TP0_5", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_1 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_1", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_10 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_10", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_11 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_11", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_12 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_12", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_13 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_13", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_14 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_14", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_15 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_15", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_16 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_16", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_17 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_17", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_18 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_18", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_19 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_19", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_2 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_2", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_20 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_20", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_21 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_21", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_22 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_22", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_23 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_23", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_24 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_24", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_25 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_25", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_26 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_26", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_27 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_27", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_28 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_28", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_29 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_29", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_3 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_3", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_30 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_30", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_31 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_31", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_32 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_32", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_33 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_33", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_34 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_34", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_35 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_35", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_36 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_36", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_37 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_37", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_38 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_38", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_39 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_39", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_4 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_4", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_40 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_40", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_41 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_41", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_42 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_42", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_43 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_43", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_44 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_44", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_45 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_45", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_46 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_46", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_47 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_47", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_48 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_48", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_49 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_49", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_5 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_5", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_50 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_50", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_51 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_51", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_52 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_52", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_53 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_53", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_54 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_54", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_55 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_55", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_56 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_56", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_57 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_57", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_58 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_58", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_59 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_59", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_6 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_6", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_60 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_60", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_61 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_61", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_62 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_62", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_63 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_63", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_64 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_64", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_65 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_65", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_66 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_66", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_67 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_67", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_68 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_68", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_7 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_7", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_71 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_71", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_72 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_72", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_73 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_73", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_74 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_74", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_75 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_75", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_8 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_8", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB0_9 {
            get {
                return ResourceManager.GetString("LIBCODE_VB0_9", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_1 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_1", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_10 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_10", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_11 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_11", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_12 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_12", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_13 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_13", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_14 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_14", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_15 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_15", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_16 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_16", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_17 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_17", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_18 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_18", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_19 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_19", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_2 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_2", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_20 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_20", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_21 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_21", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_22 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_22", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_23 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_23", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_24 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_24", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_25 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_25", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_26 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_26", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_3 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_3", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_32 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_32", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_33 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_33", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_34 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_34", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_35 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_35", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_36 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_36", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_37 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_37", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_38 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_38", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_39 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_39", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_4 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_4", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_40 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_40", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_41 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_41", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_42 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_42", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_43 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_43", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_44 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_44", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_45 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_45", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_46 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_46", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_47 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_47", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_48 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_48", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_49 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_49", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_5 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_5", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_50 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_50", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_51 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_51", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_52 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_52", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_53 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_53", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_54 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_54", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_55 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_55", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_56 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_56", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_57 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_57", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_58 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_58", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_59 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_59", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_6 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_6", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_60 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_60", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_61 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_61", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_62 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_62", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_63 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_63", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_64 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_64", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_65 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_65", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_66 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_66", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_67 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_67", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_7 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_7", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_8 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_8", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VB1_9 {
            get {
                return ResourceManager.GetString("LIBCODE_VB1_9", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VS0_1 {
            get {
                return ResourceManager.GetString("LIBCODE_VS0_1", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VS0_3 {
            get {
                return ResourceManager.GetString("LIBCODE_VS0_3", resourceCulture);
            }
        }
        
        internal static string LIBCODE_VT0_1 {
            get {
                return ResourceManager.GetString("LIBCODE_VT0_1", resourceCulture);
            }
        }
        
        internal static string LIBCODE_YK0_1 {
            get {
                return ResourceManager.GetString("LIBCODE_YK0_1", resourceCulture);
            }
        }
        
        internal static string LIBCODE_YK0_2 {
            get {
                return ResourceManager.GetString("LIBCODE_YK0_2", resourceCulture);
            }
        }
        
        internal static string LIBCODE_ZT0_1 {
            get {
                return ResourceManager.GetString("LIBCODE_ZT0_1", resourceCulture);
            }
        }
        
        internal static string LICENSE_EXPIRED {
            get {
                return ResourceManager.GetString("LICENSE_EXPIRED", resourceCulture);
            }
        }
        
        internal static string LICENSE_EXPIRED_OR_MISSING {
            get {
                return ResourceManager.GetString("LICENSE_EXPIRED_OR_MISSING", resourceCulture);
            }
        }
        
        internal static string LICENSE_FATAL_ERROR {
            get {
                return ResourceManager.GetString("LICENSE_FATAL_ERROR", resourceCulture);
            }
        }
        
        internal static string LICENSE_MANAGER_NOTAVAILABLE {
            get {
                return ResourceManager.GetString("LICENSE_MANAGER_NOTAVAILABLE", resourceCulture);
            }
        }
        
        internal static string LICENSE_MISSINGFEATURE {
            get {
                return ResourceManager.GetString("LICENSE_MISSINGFEATURE", resourceCulture);
            }
        }
        
        internal static string LICENSE_NOT_FOUND {
            get {
                return ResourceManager.GetString("LICENSE_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string LICENSE_NOT_FOUND2 {
            get {
                return ResourceManager.GetString("LICENSE_NOT_FOUND2", resourceCulture);
            }
        }
        
        internal static string LICENSE_NOTALLOWED_INSTALL_TYPE {
            get {
                return ResourceManager.GetString("LICENSE_NOTALLOWED_INSTALL_TYPE", resourceCulture);
            }
        }
        
        internal static string LICENSE_TRIAL_REMINDER {
            get {
                return ResourceManager.GetString("LICENSE_TRIAL_REMINDER", resourceCulture);
            }
        }
        
        internal static string LICENSE_UNLIMITED_COUNT {
            get {
                return ResourceManager.GetString("LICENSE_UNLIMITED_COUNT", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_01 {
            get {
                return ResourceManager.GetString("LICENSORGUI_01", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_02 {
            get {
                return ResourceManager.GetString("LICENSORGUI_02", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_03 {
            get {
                return ResourceManager.GetString("LICENSORGUI_03", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_04 {
            get {
                return ResourceManager.GetString("LICENSORGUI_04", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_05 {
            get {
                return ResourceManager.GetString("LICENSORGUI_05", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_06 {
            get {
                return ResourceManager.GetString("LICENSORGUI_06", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_07 {
            get {
                return ResourceManager.GetString("LICENSORGUI_07", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_08 {
            get {
                return ResourceManager.GetString("LICENSORGUI_08", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_09 {
            get {
                return ResourceManager.GetString("LICENSORGUI_09", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_10 {
            get {
                return ResourceManager.GetString("LICENSORGUI_10", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_11 {
            get {
                return ResourceManager.GetString("LICENSORGUI_11", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_12 {
            get {
                return ResourceManager.GetString("LICENSORGUI_12", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_13 {
            get {
                return ResourceManager.GetString("LICENSORGUI_13", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_14 {
            get {
                return ResourceManager.GetString("LICENSORGUI_14", resourceCulture);
            }
        }
        
        internal static string LICENSORGUI_15 {
            get {
                return ResourceManager.GetString("LICENSORGUI_15", resourceCulture);
            }
        }
        
        internal static string LIMBUILDER_DEEFAULT_DESCRIPTION {
            get {
                return ResourceManager.GetString("LIMBUILDER_DEEFAULT_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_DP0_1 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_DP0_1", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_1 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_1", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_10 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_10", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_11 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_11", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_12 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_12", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_13 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_13", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_14 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_14", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_15 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_15", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_16 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_16", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_17 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_17", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_18 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_18", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_19 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_19", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_2 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_2", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_20 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_20", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_21 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_21", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_22 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_22", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_23 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_23", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_24 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_24", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_25 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_25", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_26 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_26", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_27 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_27", resourceCulture);
            }
        }
        
        internal static string LogAdjusterCFGDATA_TM0_28 {
            get {
                return ResourceManager.GetString("LogAdjusterCFGDATA_TM0_28", resourceCulture);
            }
        }
    }
}
