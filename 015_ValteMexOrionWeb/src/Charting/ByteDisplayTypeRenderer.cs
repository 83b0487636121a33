/*
 * Formats a chart label's DATA_VALUE as Bytes text, returning an empty string when the context
 * carries no value.
 */
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.Charting
{
    public class ByteDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            double num = (double)Context["DATA_VALUE"];
            Bytes val = new Bytes(num);
            return val.ToString();
        }
    }
}
