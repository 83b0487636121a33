/*
 * Formats a chart label's DATA_VALUE as Dimensionless text, or returns an empty string when the
 * key is missing.
 */
namespace ValteMex.Orion.Web.Charting
{
    public class DimensionlessDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            double val = (double)Context["DATA_VALUE"];
            DisplayTypes.Dimensionless val2 = new DisplayTypes.Dimensionless(val);
            return val2.ToString();
        }
    }
}
