using System;

namespace ValteMex.Netflow.Reporting.Filters
{
    /// <summary>
    /// Helper class for native dbFlowStatistics filter (e.g part of WHERE clause that could be applied without join table)
    /// </summary>
    public class NativeFilterInfo
    {
        /// <summary>
        /// Marks that no native filter applies, leaving both column names empty.
        /// </summary>
        public NativeFilterInfo(Type nativeFilterType)
        {
            DontApplyNativeFilter = true;
            Init(String.Empty, String.Empty, nativeFilterType);
        }

        /// <summary>
        /// The ArgumentException objects below are created but not thrown, so empty column names
        /// still reach Init.
        /// </summary>
        public NativeFilterInfo(String nativeFilterColumn1FullName, String nativeFilterColumn2FullName, Type nativeFilterType)
        {
            if (String.IsNullOrEmpty(nativeFilterColumn1FullName))
            {
                new ArgumentException("You have to specify nativeFilterColumn1FullName", "nativeFilterColumn1FullName");
            }
            if (String.IsNullOrEmpty(nativeFilterColumn2FullName))
            {
                new ArgumentException("You have to specify nativeFilterColumn2FullName", "nativeFilterColumn2FullName");
            }

            DontApplyNativeFilter = false;
            Init(nativeFilterColumn1FullName, nativeFilterColumn2FullName, nativeFilterType);

        }

        private void Init(String nativeFilterColumn1FullName, String nativeFilterColumn2FullName, Type nativeFilterType)
        {
            NativeFilterColumn1FullName = nativeFilterColumn1FullName;
            NativeFilterColumn2FullName = nativeFilterColumn2FullName;
            NativeFilterType = nativeFilterType;
        }

        /// <summary>
        /// True only when built through the type-only constructor.
        /// </summary>
        public bool DontApplyNativeFilter { get; private set; }

        /// <summary>
        /// It shows what could be as FQ name for first column.
        /// </summary>
        public String NativeFilterColumn1FullName { get; private set; }

        /// <summary>
        /// It shows what could be as FQ name for second column.
        /// </summary>
        public String NativeFilterColumn2FullName { get; private set; }

        /// <summary>
        /// Defines what type of native filter SQL provider needs.
        /// </summary>
        public Type NativeFilterType { get; private set; }

    }
}
