/*
 * Gives typed access to a resource's string settings stored either in a ResourcePropertyCollection
 * or in a string-to-object dictionary. Each constructor captures the chosen store in four
 * delegates, so every property works the same way on both. Getters return null when the key is
 * missing or its text does not parse. Most setters store an empty string for null, which later
 * reads back as null. Several keys differ from the property names, such as MaxMessages for
 * ItemCount and ResourceStyle for ChartStyle.
 */
using System;
using System.Collections.Generic;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Orion.Web;

namespace ValteMex.Netflow.Web.UI {
    public class TopResourceProperties {
        /// <summary>
        /// These delegates are bound in the constructor; every property accessor goes through them
        /// and never touches the store directly.
        /// </summary>
        private readonly Func<string, bool> containsKey;
        private readonly Func<string, string> getItem;
        private readonly Action<string, string> setItem;
        private readonly Action<string> removeItem;
        
        public TopResourceProperties(ResourcePropertyCollection properties) {
            if (properties == null) {
                throw new ArgumentNullException("properties");
            }

            containsKey = properties.ContainsKey;
            getItem = key => properties[key];
            setItem = (key, val) => properties[key] = val;
            removeItem = key => properties.Remove(key);
        }
        
        public TopResourceProperties(IDictionary<string, object> properties) {
            if (properties == null) {
                throw new ArgumentNullException("properties");
            }

            containsKey = properties.ContainsKey;
            // Dictionary values are objects, so reads call ToString on the stored value.
            getItem = key => properties[key].ToString();
            setItem = (key, val) => properties[key] = val;
            removeItem = key => properties.Remove(key);
        }

        public string TimePeriodName {
            get { 
                if (containsKey("Period")) {
                    return getItem("Period");
                }
                return null;
            }
            set { setItem("Period", value); }
        }

        public bool? UsePeriodFromView {
            get { 
                bool value;
                // bool.TryParse accepts True or false in any letter case, and the setter writes
                // True or False, so a stored empty string reads back as null.
                if (containsKey("UsePeriodFromView")
                    && bool.TryParse(getItem("UsePeriodFromView"), out value)) {
                    return value;
                }
                return null;
            }
            set {
                setItem("UsePeriodFromView", value.HasValue ? value.Value.ToString() : string.Empty);
            }
        }

        public int? ItemCount {
            get { 
                int value;
                if (containsKey("MaxMessages")
                    && Int32.TryParse(getItem("MaxMessages"), out value)) {
                    return value;
                }
                return null;
            }
            set { setItem("MaxMessages", value.HasValue ? value.Value.ToString() : string.Empty); }
        }

        /// <summary>
        /// Parsing and short text are handed to ChartDU; this property itself handles only a
        /// missing key and null.
        /// </summary>
        public ChartDU.ChartDataUnit? ChartDataUnit {
            get { 
                if (containsKey("DataUnits")) {
                    string units = getItem("DataUnits");
                    return ChartDU.CheckChartDataUnitsString(units);
                }
                return null;
            }
            set {
                setItem("DataUnits", value.HasValue ? ChartDU.GetDataUnitsShortText(value.Value) : String.Empty);
            }
        }

        public ChartFD.ChartFlowDirection? ChartFlowDirection {
            get { 
                if (containsKey("FlowDirection")) {
                    string flowDirection = getItem("FlowDirection");
                    return ChartFD.ParseShortText(flowDirection);

                }
                return null;
            }
            set {
                setItem("FlowDirection", value.HasValue ? ChartFD.GetShortText(value.Value) : String.Empty);
            }
        }
        
        public ChartStyle? ChartStyle {
            get { 
                if (containsKey("ResourceStyle")) {
                    string style = getItem("ResourceStyle");
                    // Only No Chart and Chart match, ignoring case; any other text gives null. The
                    // setter writes Chart for ChartStyle.Chart and No Chart for every other value.
                    if (style.Equals("No Chart", StringComparison.InvariantCultureIgnoreCase)) {
                        return ValteMex.Netflow.Web.Utility.ChartStyle.NoChart;
                    }
                    if (style.Equals("Chart", StringComparison.InvariantCultureIgnoreCase)) {
                        return ValteMex.Netflow.Web.Utility.ChartStyle.Chart;
                    }
                }
                return null;
            }
            set { setItem("ResourceStyle", value.HasValue ? (value.Value == ValteMex.Netflow.Web.Utility.ChartStyle.Chart ? "Chart" : "No Chart") : string.Empty); }
        }

        public ChartType? ChartType {
            get { 
                if (containsKey("ChartType")) {
                    var val = getItem("ChartType");
                    ChartType typeValue;
                    // Matching ignores case, and Enum.TryParse also accepts a numeric string such
                    // as 2.
                    if (Enum.TryParse(val, true, out typeValue)) {
                        return typeValue;
                    }
                }
                return null;
            }
            set {
                // Unlike the other setters, null removes the ChartType key rather than storing an
                // empty string, so containsKey then reports it absent.
                if (value == null) {
                    removeItem("ChartType");
                } else {
                    setItem("ChartType", value.Value.ToString());
                }
            }
        }
        public AreaChartType? AreaChartType {
            get { 
                // Reads the AreaType key; parsing works as it does for ChartType.
                if (containsKey("AreaType")) {
                    var val = getItem("AreaType");
                    AreaChartType type;
                    if (Enum.TryParse(val, true, out type)) {
                        return type;
                    }
                }
                return null;
            }
            set { setItem("AreaType", value.HasValue ? value.Value.ToString() : string.Empty); }
        }
        public bool? UseDefaultChartType {
            get { 
                bool value;
                // Backed by the UseDefaultChartStyle key, not a key named after the property.
                if (containsKey("UseDefaultChartStyle")
                    && bool.TryParse(getItem("UseDefaultChartStyle"), out value)) {
                    return value;
                }
                return null;
            }
            set {
                setItem("UseDefaultChartStyle", value.HasValue ? value.Value.ToString() : string.Empty);
            }
        }
    }
}
