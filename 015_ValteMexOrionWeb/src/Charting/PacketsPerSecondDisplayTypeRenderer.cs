/*
 * Formats a chart label's DATA_VALUE as PacketsPerSecond text; when the context lacks the key, the
 * label is empty.
 */
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.Charting
{
    public class PacketsPerSecondDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            double val = (double)Context["DATA_VALUE"];
            PacketsPerSecond val2 = new PacketsPerSecond(val);
            return val2.ToString();
        }
    }
}
