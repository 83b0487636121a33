/*
 * Builds one pie-chart point as a string-keyed dictionary holding name, key and numeric y, and
 * adds a customTooltip entry only when that text is non-empty.
 */
using System.Collections.Generic;

namespace ValteMex.Netflow.Web.CoreCharts
{
    public class PieChartDataPoint : Dictionary<string, object>
    {
        public PieChartDataPoint(string name, string key, double value, string customTooltip)
        {
            this["name"] = name;
            this["key"] = key;
            this["y"] = value;
            if (!string.IsNullOrEmpty(customTooltip))
            {
                this["customTooltip"] = customTooltip;
            }
        }
    }
}
