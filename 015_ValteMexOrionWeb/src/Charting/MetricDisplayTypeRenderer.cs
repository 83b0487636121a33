/*
 * Formats a chart label's DATA_VALUE through Utils.ConvertToMetric with the unit fixed at
 * construction; a missing key yields an empty string.
 */
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web.Charting
{
    public class MetricDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        private string _unit;

        public MetricDisplayTypeRenderer(string unit)
        {
            _unit = unit;
        }

        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            double num = (double)Context["DATA_VALUE"];

            return Utils.ConvertToMetric(num, _unit, false);    
        }
    }
}
