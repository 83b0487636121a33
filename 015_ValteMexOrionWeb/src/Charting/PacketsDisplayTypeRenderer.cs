/*
 * Formats a chart label's DATA_VALUE as Packets, or returns empty text when there is no value.
 */
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.Charting
{
    public class PacketsDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            // The cast truncates toward zero, so 12.9 becomes 12 packets.
            long num = (long)(double)Context["DATA_VALUE"];
            Packets val = new Packets(num);
            return val.ToString();
        }
    }
}
