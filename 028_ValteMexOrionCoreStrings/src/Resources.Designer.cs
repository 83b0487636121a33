#pragma warning disable 1591

namespace ValteMex.Orion.Core.Strings {
    internal partial class Resources {
        
        internal static string CFGDATA_TM0_90 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_90", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_91 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_91", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_92 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_92", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_93 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_93", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_94 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_94", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_95 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_95", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_96 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_96", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_97 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_97", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_98 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_98", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TM0_99 {
            get {
                return ResourceManager.GetString("CFGDATA_TM0_99", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TP0_01 {
            get {
                return ResourceManager.GetString("CFGDATA_TP0_01", resourceCulture);
            }
        }
        
        internal static string CFGDATA_TP0_02 {
            get {
                return ResourceManager.GetString("CFGDATA_TP0_02", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_1 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_1", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_10 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_10", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_11 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_11", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_12 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_12", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_13 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_13", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_14 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_14", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_15 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_15", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_16 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_16", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_17 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_17", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_18 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_18", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_19 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_19", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_2 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_2", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_20 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_20", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_21 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_21", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_22 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_22", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_23 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_23", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_24 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_24", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_25 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_25", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_26 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_26", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_27 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_27", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_28 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_28", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_29 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_29", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_3 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_3", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_30 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_30", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_31 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_31", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_32 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_32", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_33 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_33", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_34 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_34", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_35 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_35", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_36 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_36", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_37 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_37", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_38 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_38", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_39 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_39", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_4 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_4", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_40 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_40", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_41 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_41", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_42 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_42", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_43 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_43", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_44 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_44", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_45 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_45", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_46 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_46", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_47 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_47", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_5 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_5", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_6 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_6", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_7 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_7", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_8 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_8", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VB0_9 {
            get {
                return ResourceManager.GetString("CFGDATA_VB0_9", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VS0_01 {
            get {
                return ResourceManager.GetString("CFGDATA_VS0_01", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VS0_02 {
            get {
                return ResourceManager.GetString("CFGDATA_VS0_02", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VS0_03 {
            get {
                return ResourceManager.GetString("CFGDATA_VS0_03", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VS0_04 {
            get {
                return ResourceManager.GetString("CFGDATA_VS0_04", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_1 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_1", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_10 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_10", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_11 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_11", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_12 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_12", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_13 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_13", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_14 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_14", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_15 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_15", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_16 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_16", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_17 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_17", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_18 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_18", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_19 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_19", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_2 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_2", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_20 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_20", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_21 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_21", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_22 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_22", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_23 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_23", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_24 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_24", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_25 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_25", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_26 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_26", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_27 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_27", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_28 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_28", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_3 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_3", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_4 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_4", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_5 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_5", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_6 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_6", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_7 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_7", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_8 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_8", resourceCulture);
            }
        }
        
        internal static string CFGDATA_VT0_9 {
            get {
                return ResourceManager.GetString("CFGDATA_VT0_9", resourceCulture);
            }
        }
        
        internal static string CFGDATA_WmiAutoCorrectReverseDNS {
            get {
                return ResourceManager.GetString("CFGDATA_WmiAutoCorrectReverseDNS", resourceCulture);
            }
        }
        
        internal static string CFGDATA_WmiRetries {
            get {
                return ResourceManager.GetString("CFGDATA_WmiRetries", resourceCulture);
            }
        }
        
        internal static string CFGDATA_WmiRetryInterval {
            get {
                return ResourceManager.GetString("CFGDATA_WmiRetryInterval", resourceCulture);
            }
        }
        
        internal static string Charts_dateTimeLabelFormats_day {
            get {
                return ResourceManager.GetString("Charts_dateTimeLabelFormats_day", resourceCulture);
            }
        }
        
        internal static string Charts_dateTimeLabelFormats_month {
            get {
                return ResourceManager.GetString("Charts_dateTimeLabelFormats_month", resourceCulture);
            }
        }
        
        internal static string Charts_dateTimeLabelFormats_week {
            get {
                return ResourceManager.GetString("Charts_dateTimeLabelFormats_week", resourceCulture);
            }
        }
        
        internal static string Charts_dateTimeLabelFormats_year {
            get {
                return ResourceManager.GetString("Charts_dateTimeLabelFormats_year", resourceCulture);
            }
        }
        
        internal static string Charts_decimalPoint {
            get {
                return ResourceManager.GetString("Charts_decimalPoint", resourceCulture);
            }
        }
        
        internal static string Charts_DOW_YK0_1 {
            get {
                return ResourceManager.GetString("Charts_DOW_YK0_1", resourceCulture);
            }
        }
        
        internal static string Charts_DOW_YK0_2 {
            get {
                return ResourceManager.GetString("Charts_DOW_YK0_2", resourceCulture);
            }
        }
        
        internal static string Charts_DOW_YK0_3 {
            get {
                return ResourceManager.GetString("Charts_DOW_YK0_3", resourceCulture);
            }
        }
        
        internal static string Charts_DOW_YK0_4 {
            get {
                return ResourceManager.GetString("Charts_DOW_YK0_4", resourceCulture);
            }
        }
        
        internal static string Charts_DOW_YK0_5 {
            get {
                return ResourceManager.GetString("Charts_DOW_YK0_5", resourceCulture);
            }
        }
        
        internal static string Charts_DOW_YK0_6 {
            get {
                return ResourceManager.GetString("Charts_DOW_YK0_6", resourceCulture);
            }
        }
        
        internal static string Charts_DOW_YK0_7 {
            get {
                return ResourceManager.GetString("Charts_DOW_YK0_7", resourceCulture);
            }
        }
        
        internal static string Charts_inputDateFormat {
            get {
                return ResourceManager.GetString("Charts_inputDateFormat", resourceCulture);
            }
        }
        
        internal static string Charts_inputEditDateFormat {
            get {
                return ResourceManager.GetString("Charts_inputEditDateFormat", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_1 {
            get {
                return ResourceManager.GetString("Charts_LF0_1", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_2 {
            get {
                return ResourceManager.GetString("Charts_LF0_2", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_3 {
            get {
                return ResourceManager.GetString("Charts_LF0_3", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_4 {
            get {
                return ResourceManager.GetString("Charts_LF0_4", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_5 {
            get {
                return ResourceManager.GetString("Charts_LF0_5", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_6 {
            get {
                return ResourceManager.GetString("Charts_LF0_6", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_7 {
            get {
                return ResourceManager.GetString("Charts_LF0_7", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_8 {
            get {
                return ResourceManager.GetString("Charts_LF0_8", resourceCulture);
            }
        }
        
        internal static string Charts_LF0_9 {
            get {
                return ResourceManager.GetString("Charts_LF0_9", resourceCulture);
            }
        }
        
        internal static string Charts_rangeSelectorWidth {
            get {
                return ResourceManager.GetString("Charts_rangeSelectorWidth", resourceCulture);
            }
        }
        
        internal static string Charts_thousandsSep {
            get {
                return ResourceManager.GetString("Charts_thousandsSep", resourceCulture);
            }
        }
        
        internal static string Charts_TM1_ZoomButtonWidth {
            get {
                return ResourceManager.GetString("Charts_TM1_ZoomButtonWidth", resourceCulture);
            }
        }
        
        internal static string Charts_TM1_ZoomRangeDateTimeFormat {
            get {
                return ResourceManager.GetString("Charts_TM1_ZoomRangeDateTimeFormat", resourceCulture);
            }
        }
        
        internal static string Charts_tooltipDateFormat {
            get {
                return ResourceManager.GetString("Charts_tooltipDateFormat", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_1 {
            get {
                return ResourceManager.GetString("Charts_VT0_1", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_11 {
            get {
                return ResourceManager.GetString("Charts_VT0_11", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_12 {
            get {
                return ResourceManager.GetString("Charts_VT0_12", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_13 {
            get {
                return ResourceManager.GetString("Charts_VT0_13", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_14 {
            get {
                return ResourceManager.GetString("Charts_VT0_14", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_15 {
            get {
                return ResourceManager.GetString("Charts_VT0_15", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_16 {
            get {
                return ResourceManager.GetString("Charts_VT0_16", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_17 {
            get {
                return ResourceManager.GetString("Charts_VT0_17", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_18 {
            get {
                return ResourceManager.GetString("Charts_VT0_18", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_19 {
            get {
                return ResourceManager.GetString("Charts_VT0_19", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_2 {
            get {
                return ResourceManager.GetString("Charts_VT0_2", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_21 {
            get {
                return ResourceManager.GetString("Charts_VT0_21", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_22 {
            get {
                return ResourceManager.GetString("Charts_VT0_22", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_23 {
            get {
                return ResourceManager.GetString("Charts_VT0_23", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_24 {
            get {
                return ResourceManager.GetString("Charts_VT0_24", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_25 {
            get {
                return ResourceManager.GetString("Charts_VT0_25", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_26 {
            get {
                return ResourceManager.GetString("Charts_VT0_26", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_27 {
            get {
                return ResourceManager.GetString("Charts_VT0_27", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_28 {
            get {
                return ResourceManager.GetString("Charts_VT0_28", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_29 {
            get {
                return ResourceManager.GetString("Charts_VT0_29", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_3 {
            get {
                return ResourceManager.GetString("Charts_VT0_3", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_31 {
            get {
                return ResourceManager.GetString("Charts_VT0_31", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_32 {
            get {
                return ResourceManager.GetString("Charts_VT0_32", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_33 {
            get {
                return ResourceManager.GetString("Charts_VT0_33", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_34 {
            get {
                return ResourceManager.GetString("Charts_VT0_34", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_35 {
            get {
                return ResourceManager.GetString("Charts_VT0_35", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_36 {
            get {
                return ResourceManager.GetString("Charts_VT0_36", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_37 {
            get {
                return ResourceManager.GetString("Charts_VT0_37", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_38 {
            get {
                return ResourceManager.GetString("Charts_VT0_38", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_39 {
            get {
                return ResourceManager.GetString("Charts_VT0_39", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_4 {
            get {
                return ResourceManager.GetString("Charts_VT0_4", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_40 {
            get {
                return ResourceManager.GetString("Charts_VT0_40", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_5 {
            get {
                return ResourceManager.GetString("Charts_VT0_5", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_6 {
            get {
                return ResourceManager.GetString("Charts_VT0_6", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_7 {
            get {
                return ResourceManager.GetString("Charts_VT0_7", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_8 {
            get {
                return ResourceManager.GetString("Charts_VT0_8", resourceCulture);
            }
        }
        
        internal static string Charts_VT0_9 {
            get {
                return ResourceManager.GetString("Charts_VT0_9", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_1 {
            get {
                return ResourceManager.GetString("Charts_YK0_1", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_10 {
            get {
                return ResourceManager.GetString("Charts_YK0_10", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_11 {
            get {
                return ResourceManager.GetString("Charts_YK0_11", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_12 {
            get {
                return ResourceManager.GetString("Charts_YK0_12", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_13 {
            get {
                return ResourceManager.GetString("Charts_YK0_13", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_14 {
            get {
                return ResourceManager.GetString("Charts_YK0_14", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_15 {
            get {
                return ResourceManager.GetString("Charts_YK0_15", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_16 {
            get {
                return ResourceManager.GetString("Charts_YK0_16", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_17 {
            get {
                return ResourceManager.GetString("Charts_YK0_17", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_18 {
            get {
                return ResourceManager.GetString("Charts_YK0_18", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_19 {
            get {
                return ResourceManager.GetString("Charts_YK0_19", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_2 {
            get {
                return ResourceManager.GetString("Charts_YK0_2", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_20 {
            get {
                return ResourceManager.GetString("Charts_YK0_20", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_21 {
            get {
                return ResourceManager.GetString("Charts_YK0_21", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_22 {
            get {
                return ResourceManager.GetString("Charts_YK0_22", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_23 {
            get {
                return ResourceManager.GetString("Charts_YK0_23", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_24 {
            get {
                return ResourceManager.GetString("Charts_YK0_24", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_25 {
            get {
                return ResourceManager.GetString("Charts_YK0_25", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_26 {
            get {
                return ResourceManager.GetString("Charts_YK0_26", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_27 {
            get {
                return ResourceManager.GetString("Charts_YK0_27", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_28 {
            get {
                return ResourceManager.GetString("Charts_YK0_28", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_29 {
            get {
                return ResourceManager.GetString("Charts_YK0_29", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_3 {
            get {
                return ResourceManager.GetString("Charts_YK0_3", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_30 {
            get {
                return ResourceManager.GetString("Charts_YK0_30", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_31 {
            get {
                return ResourceManager.GetString("Charts_YK0_31", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_32 {
            get {
                return ResourceManager.GetString("Charts_YK0_32", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_33 {
            get {
                return ResourceManager.GetString("Charts_YK0_33", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_34 {
            get {
                return ResourceManager.GetString("Charts_YK0_34", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_35 {
            get {
                return ResourceManager.GetString("Charts_YK0_35", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_36 {
            get {
                return ResourceManager.GetString("Charts_YK0_36", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_38 {
            get {
                return ResourceManager.GetString("Charts_YK0_38", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_4 {
            get {
                return ResourceManager.GetString("Charts_YK0_4", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_40 {
            get {
                return ResourceManager.GetString("Charts_YK0_40", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_41 {
            get {
                return ResourceManager.GetString("Charts_YK0_41", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_42 {
            get {
                return ResourceManager.GetString("Charts_YK0_42", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_43 {
            get {
                return ResourceManager.GetString("Charts_YK0_43", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_44 {
            get {
                return ResourceManager.GetString("Charts_YK0_44", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_45 {
            get {
                return ResourceManager.GetString("Charts_YK0_45", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_46 {
            get {
                return ResourceManager.GetString("Charts_YK0_46", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_47 {
            get {
                return ResourceManager.GetString("Charts_YK0_47", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_48 {
            get {
                return ResourceManager.GetString("Charts_YK0_48", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_49 {
            get {
                return ResourceManager.GetString("Charts_YK0_49", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_5 {
            get {
                return ResourceManager.GetString("Charts_YK0_5", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_50 {
            get {
                return ResourceManager.GetString("Charts_YK0_50", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_51 {
            get {
                return ResourceManager.GetString("Charts_YK0_51", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_52 {
            get {
                return ResourceManager.GetString("Charts_YK0_52", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_53 {
            get {
                return ResourceManager.GetString("Charts_YK0_53", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_54 {
            get {
                return ResourceManager.GetString("Charts_YK0_54", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_55 {
            get {
                return ResourceManager.GetString("Charts_YK0_55", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_56 {
            get {
                return ResourceManager.GetString("Charts_YK0_56", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_57 {
            get {
                return ResourceManager.GetString("Charts_YK0_57", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_58 {
            get {
                return ResourceManager.GetString("Charts_YK0_58", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_59 {
            get {
                return ResourceManager.GetString("Charts_YK0_59", resourceCulture);
            }
        }
        
        internal static string Charts_YK0_6 {
            get {
                return ResourceManager.GetString("Charts_YK0_6", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
