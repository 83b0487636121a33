/*
 * Builds a nested chart option tree out of ListDictionary and ArrayList nodes and exposes its root
 * as an IDictionary, so callers can pass the whole tree on as one dictionary. The constructor
 * seeds the tooltip date format. Each setter walks down from the root with GetOrCreate, creating
 * any missing level, and then writes its leaf values. Setters can be called in any order, and
 * repeated calls overwrite the same keys. The setters never remove a key written earlier, so a
 * value set by one call survives later calls.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;

using ValteMex.Netflow.DAL;
using Resources = ValteMex.Netflow.Strings.Resources;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Logging;
using ValteMex.Orion.Web;

namespace ValteMex.Netflow.Web.CoreCharts
{
    public sealed class ChartOptions : IDictionary
    {
        /// <summary>
        /// Root of the option tree; every setter and every IDictionary member works on this one
        /// instance.
        /// </summary>
        private readonly System.Collections.Specialized.ListDictionary _root = new System.Collections.Specialized.ListDictionary();

        public ChartOptions()
        {
            ListDictionary tooltipDictionary = GetOrCreate<ListDictionary>(_root, "tooltip");
            tooltipDictionary["xDateFormat"] = Resources.Charts_tooltipDateFormat;
        }

        public void SetYAxisTitleText(int yAxisIndex, string title)
        {
            // Negative indexes are rejected before the yAxis list is created, so a bad call leaves
            // the tree untouched.
            if (yAxisIndex < 0) { throw new ArgumentOutOfRangeException(); }
            ArrayList yAxisArray = GetOrCreate<ArrayList>(_root, "yAxis");
            // Pads the list with empty axis dictionaries up to the requested index. For example,
            // index 2 on an empty list adds three entries and leaves axes 0 and 1 empty.
            while (yAxisArray.Count <= yAxisIndex)
                yAxisArray.Add(new ListDictionary());

            ListDictionary titleDictionary = GetOrCreate<ListDictionary>((ListDictionary)yAxisArray[yAxisIndex], "title");
            titleDictionary["text"] = title;
        }

        public void SetYAxisUnit(int yAxisIndex, DataUnitType unit)
        {
            if (yAxisIndex < 0) { throw new ArgumentOutOfRangeException(); }
            string resultUnit;
            ArrayList yAxisArray = GetOrCreate<ArrayList>(_root, "yAxis");
            while (yAxisArray.Count <= yAxisIndex)
                yAxisArray.Add(new ListDictionary());
            ListDictionary dict = (ListDictionary)yAxisArray[yAxisIndex];
            switch (unit)
            {
                case DataUnitType.Bytes:
                    resultUnit = "bytes";
                    // Only Bytes and BitsPerSecond set a base conversion value of 1000. The other
                    // units leave any value set earlier on this axis unchanged.
                    dict["baseConversionValue"] = 1000;
                    break;
                case DataUnitType.Packets:
                    resultUnit = "NTA_packets";
                    break;
                case DataUnitType.BitsPerSecond:
                    resultUnit = "NTA_bps";
                    dict["baseConversionValue"] = 1000;
                    break;
                case DataUnitType.PacketsPerSecond:
                    resultUnit = "NTA_pps";
                    break;
                case DataUnitType.Visitors:
                    resultUnit = "NTA_visitors";
                    break;
                case DataUnitType.VisitorsPerSecond:
                    resultUnit = "NTA_vps";
                    break;
                case DataUnitType.Percentage:
                    resultUnit = "%";
                    break;
                default:
                    // The axis list is already padded by this point, so an unsupported unit throws
                    // but leaves the new empty axes behind.
                    throw new NotSupportedException(String.Format("Unknown unit '{0}' for core charts.", unit.ToString()));
            }
            dict["unit"] = resultUnit;
        }

        public void SetAreaChartType(string serieTagName, AreaChartType value, string stackingGroup, int seriesCount)
        {
            if (serieTagName == null || serieTagName.Length == 0) { throw new ArgumentNullException(); }
            ListDictionary seriesTemplatesDictionary = GetOrCreate<ListDictionary>(_root, "seriesTemplates");
            // Each series tag gets its own template under seriesTemplates. The entry is created
            // before the switch, so an unknown chart type still leaves an empty template behind.
            ListDictionary serieDictionary = GetOrCreate<ListDictionary>(seriesTemplatesDictionary, serieTagName);
            string typeValue;
            bool isStackingAllowed;
            switch (value)
            {
                case AreaChartType.BarChart:
                    typeValue = "column";
                    isStackingAllowed = false;
                    break;
                case AreaChartType.LineChart:
                    typeValue = "line";
                    isStackingAllowed = false;
                    break;
                case AreaChartType.StackLineChart:
                    typeValue = "line";
                    isStackingAllowed = true;
                    break;
                case AreaChartType.SplineChart:
                    typeValue = "spline";
                    isStackingAllowed = false;
                    break;
                case AreaChartType.StackAreaChart:
                    typeValue = "area";
                    isStackingAllowed = true;
                    break;
                case AreaChartType.StackSplineAreaChart:
                    typeValue = "areaspline";
                    isStackingAllowed = true;
                    break;
                default:
                    throw new InvalidOperationException("ChartOptions unexpected value " + value.ToString());
            }
            serieDictionary["type"] = typeValue;
            // With a null stackingGroup no stack key is written, and a stack set by an earlier
            // call for this tag stays as it was.
            if (stackingGroup != null)
            {
                // Example: tag "x" as LineChart with group "g" gets stack "__x" and sits alone,
                // while a StackAreaChart with group "g" shares "g" with other series.
                if (isStackingAllowed)
                {
                    serieDictionary["stack"] = stackingGroup;
                }
                else
                {
                    // We always need StackingGroup, but the StackingGroup name is of no importance - therefore can be the belowe jiberish.
                    serieDictionary["stack"] = "__" + serieTagName;
                }
            }
            // Stacking is switched on for all series through plotOptions.series, and only when a
            // stackable type has more than one series. Later calls never switch it back off.
            if (isStackingAllowed && seriesCount > 1)
            {
                ListDictionary plotOptionsDictionary = GetOrCreate<ListDictionary>(_root, "plotOptions");
                ListDictionary seriesDictionary = GetOrCreate<ListDictionary>(plotOptionsDictionary, "series");
                seriesDictionary["stacking"] = "normal";
            }
        }

        /// <summary>
        /// Returns the child stored under key. When the key is missing or holds a value of another
        /// type, a new T is stored first, replacing that value. The returned object is the one in
        /// the tree, so changes to it appear in the output.
        /// </summary>
        private static T GetOrCreate<T>(ListDictionary dictionary, string key) where T : class, new()
        {
            T result = dictionary[key] as T;
            if (result == null) { dictionary[key] = result = new T(); }
            return result;
        }

        /// <summary>
        /// These members are explicit and pass straight through to _root, so they are reached only
        /// through an IDictionary or ICollection reference. Writing through them can replace nodes
        /// the setters built.
        /// </summary>
        void IDictionary.Add(object key, object value)
        {
            _root.Add(key, value);
        }

        void IDictionary.Clear()
        {
            _root.Clear();
        }

        bool IDictionary.Contains(object key)
        {
            return _root.Contains(key);
        }

        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return _root.GetEnumerator();
        }

        bool IDictionary.IsFixedSize
        {
            get { return _root.IsFixedSize; }
        }

        bool IDictionary.IsReadOnly
        {
            get { return _root.IsFixedSize; }
        }

        ICollection IDictionary.Keys
        {
            get { return _root.Keys; }
        }

        void IDictionary.Remove(object key)
        {
            _root.Remove(key);
        }

        ICollection IDictionary.Values
        {
            get { return _root.Values; }
        }

        object IDictionary.this[object key]
        {
            get { return _root[key]; }
            set { _root[key] = value; }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            _root.CopyTo(array, index);
        }

        int ICollection.Count
        {
            get { return _root.Count; }
        }

        bool ICollection.IsSynchronized
        {
            get { return _root.IsSynchronized; }
        }

        object ICollection.SyncRoot
        {
            get { return _root.SyncRoot; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _root.GetEnumerator();
        }
    }
}
