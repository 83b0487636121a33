/*
 * Formats a chart label's DATA_VALUE as Watts, or returns empty text when there is no value.
 */
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.Charting
{
    public class WattsDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            // The cast truncates, so 99.7 becomes 99 watts.
            long num = (long)(double)Context["DATA_VALUE"];
            Watts val = new Watts(num);
            return val.ToString();
        }
    }
}
