/*
 * Formats a chart label's DATA_VALUE as BitsPerSecond fixed to the Mega magnitude, returning an
 * empty string when the key is absent.
 */
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.Charting
{
    public class MBitsPerSecondDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            double val = (double)Context["DATA_VALUE"];
            BitsPerSecond val2 = new BitsPerSecond(val, DataUnitMagnitude.Mega);
            return val2.ToString();
        }
    }
}
