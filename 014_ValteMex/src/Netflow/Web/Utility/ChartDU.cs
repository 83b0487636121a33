/*
 * Maps chart data units between short setting keys, the ChartDataUnit enum, localized labels,
 * Chart2 data types and DataUnitType. Text is parsed into the enum by CheckChartDataUnitsString,
 * or by CheckOrGetFromDAL, which falls back to the global chart setting. GetDataUnitsShortText
 * turns the enum back into the same keys, and the remaining methods derive labels and chart or
 * value types from the enum.
 */
using System;

namespace ValteMex.Netflow.Web.Utility
{
    public static class ChartDU
    {
        #region Public & Protected

        /// <summary>
        /// These short keys appear in settings and query values. Parsing compares them without
        /// regard to case, and GetDataUnitsShortText returns them in exactly this spelling.
        /// </summary>
        public const string _BITRATE = "BitRate";
        public const string _INTERFACE_UTILIZATION = "InterfaceUtilization";
        public const string _PERCENT_OF_TOTALBYTES = "PercentOfTotalBytes";
        public const string _TRANSFERRED_BYTES = "TransferredBytes";
        public const string _UNKNOWN = "Unknown";

		public enum ChartDataUnit
		{
			/// <summary>
			/// Unknown is 0, so a default or unset value means no recognised unit.
			/// </summary>
			Unknown = 0,
			BitRate,
			InterfaceUtilization,
			PercentOfTotalBytes,
			TransferredBytes
		}

        public struct ChartDataUnitText
        {
            public string Bitrate;
            public string InterfaceUtilization;
            public string PercentOfTotalBytes;
            public string TransferredBytes;
        }

        /// <summary>
        /// A new struct is built from the resource strings on each read, so the labels are never
        /// cached here.
        /// </summary>
        public static ChartDataUnitText DefaultText
        {
            get
            {
                return new ChartDataUnitText
                       {
                           Bitrate = Strings.Resources.NTALIBCODE_TM0_14,
                           InterfaceUtilization = Strings.Resources.NTALIBCODE_TM0_15,
                           PercentOfTotalBytes = Strings.Resources.NTALIBCODE_TM0_16,
                           TransferredBytes = Strings.Resources.NTALIBCODE_TM0_17
                       };
            }
        }


		public static ChartDataUnit CheckChartDataUnitsString(string pChartDataUnit)
		{
			// Null or unrecognised text gives Unknown; "bitrate" and "BITRATE" both give BitRate.
			if (pChartDataUnit == null)
				return ChartDataUnit.Unknown;

			if (pChartDataUnit.Equals(_BITRATE, StringComparison.InvariantCultureIgnoreCase))
				return ChartDataUnit.BitRate;

			if (pChartDataUnit.Equals(_INTERFACE_UTILIZATION, StringComparison.InvariantCultureIgnoreCase))
				return ChartDataUnit.InterfaceUtilization;

            if (pChartDataUnit.Equals(_PERCENT_OF_TOTALBYTES, StringComparison.InvariantCultureIgnoreCase))
				return ChartDataUnit.PercentOfTotalBytes;

            if (pChartDataUnit.Equals(_TRANSFERRED_BYTES, StringComparison.InvariantCultureIgnoreCase))
				return ChartDataUnit.TransferredBytes;

			return ChartDataUnit.Unknown;
		}

		public static ChartDataUnit CheckOrGetFromDAL(string pDataUnit)
		{
			ChartDataUnit cdu = CheckChartDataUnitsString(pDataUnit);
			if (cdu != ChartDataUnit.Unknown)
				return cdu;

			// Reached only when the argument was null or unrecognised. The global chart unit
			// setting is parsed the same way and may itself give Unknown.
			string value = ValteMex.Netflow.Common.GlobalSettingsDALCached.ChartGlobalDataUnits;
			cdu = CheckChartDataUnitsString(value);
			if (cdu!= ChartDataUnit.Unknown)
				return cdu;
			return ChartDataUnit.Unknown;
		}

		public static string GetDataUnitsShortText(ChartDataUnit pDU)
		{
			// This is the inverse of CheckChartDataUnitsString, so a parsed key round-trips.
			// Unknown and any other value give "Unknown".
			if (pDU == ChartDataUnit.BitRate)
				return _BITRATE;

			if (pDU == ChartDataUnit.InterfaceUtilization)
				return _INTERFACE_UTILIZATION;

            if (pDU == ChartDataUnit.PercentOfTotalBytes)
				return _PERCENT_OF_TOTALBYTES;

            if (pDU == ChartDataUnit.TransferredBytes)
				return _TRANSFERRED_BYTES;

			return _UNKNOWN;
		}

        public static string GetDataUnitsText(string pShortDataUnitText)
		{
		    // Matches the short key without regard to case. Anything else, null included, returns
		    // the literal "Unknown" rather than a localized label.
		    if (String.Compare(_BITRATE, pShortDataUnitText, StringComparison.InvariantCultureIgnoreCase) == 0)
				return DefaultText.Bitrate;

		    if (String.Compare(_INTERFACE_UTILIZATION, pShortDataUnitText, StringComparison.InvariantCultureIgnoreCase) == 0)
				return DefaultText.InterfaceUtilization;

		    if (String.Compare(_PERCENT_OF_TOTALBYTES, pShortDataUnitText, StringComparison.InvariantCultureIgnoreCase) == 0)
				return DefaultText.PercentOfTotalBytes;

		    if (String.Compare(_TRANSFERRED_BYTES, pShortDataUnitText, StringComparison.InvariantCultureIgnoreCase) == 0)
				return DefaultText.TransferredBytes;

			return _UNKNOWN;
		}

		public static string GetDataUnitsText(ChartDataUnit unit, ChartDataUnitText dataUnitText)
		{
			// Uses the caller's labels instead of DefaultText. Unmatched units return "Unknown".
			switch(unit)
			{
				case ChartDataUnit.BitRate:
					return dataUnitText.Bitrate;
				case ChartDataUnit.InterfaceUtilization:
					return dataUnitText.InterfaceUtilization;
				case ChartDataUnit.PercentOfTotalBytes:
					return dataUnitText.PercentOfTotalBytes;
				case ChartDataUnit.TransferredBytes:
					return dataUnitText.TransferredBytes;
			}
			return _UNKNOWN;
		}

		public static ValteMex.Netflow.Web.Chart2.Chart.DataTypes GetChartDataType(ChartDataUnit item)
		{
			// Both percentage units share the Percentage chart type, and Unknown falls back to
			// AvgBPSx, the same as BitRate.
			switch (item)
			{
				case ChartDataUnit.BitRate:
					return Web.Chart2.Chart.DataTypes.AvgBPSx;
				case ChartDataUnit.InterfaceUtilization:
				case ChartDataUnit.PercentOfTotalBytes:
					return Web.Chart2.Chart.DataTypes.Percentage;
				case ChartDataUnit.TransferredBytes:
					return Web.Chart2.Chart.DataTypes.Bytes;
				default:
					return Web.Chart2.Chart.DataTypes.AvgBPSx;
			}
		}

        public static DataUnitType CombineUnitAndType(DataType type, ChartDataUnit unit)
        {
            // Percentage units ignore the data type. BitRate turns bytes, packets and visitors
            // into per-second rates, and TransferredBytes keeps them as totals; for example,
            // BitRate with Packets gives PacketsPerSecond.
            switch(unit)
            {
                case ChartDataUnit.InterfaceUtilization:
                case ChartDataUnit.PercentOfTotalBytes:
                    return DataUnitType.Percentage;

                case ChartDataUnit.Unknown:
                    return DataUnitType.Unknown;

                case ChartDataUnit.BitRate:
                    switch (type)
                    {
						case DataType.Bytes:
                            return DataUnitType.BitsPerSecond;
                        case DataType.Packets:
                            return DataUnitType.PacketsPerSecond;
                        case DataType.Visitors:
                            return DataUnitType.VisitorsPerSecond;
                        case DataType.Unknown:
                            return DataUnitType.Unknown;
                    }
                    break;
				case ChartDataUnit.TransferredBytes:
					switch (type)
					{
						case DataType.Bytes:
							return DataUnitType.Bytes;
						case DataType.Packets:
							return DataUnitType.Packets;
						case DataType.Visitors:
							return DataUnitType.Visitors;
						case DataType.Unknown:
							return DataUnitType.Unknown;
					}
					break;
            }
            // Any pair not returned above, such as a DataType value outside the four listed, ends
            // here with NotSupportedException.
            throw new NotSupportedException(String.Format("The unit/type pair '{0}'/'{1}' is not supported.", unit.ToString(), type.ToString()));
        }
        #endregion

    }
}
