/*
 * Formats a chart label's DATA_VALUE as BitsPerSecond text, returning an empty string when the
 * context has no such key.
 */
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.Charting
{
    public class BitsPerSecondDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            double val = (double)Context["DATA_VALUE"];
            BitsPerSecond val2 = new BitsPerSecond(val);
            return val2.ToString();
        }
    }
}
