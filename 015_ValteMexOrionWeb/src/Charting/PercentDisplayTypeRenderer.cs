/*
 * Formats a chart label's DATA_VALUE as a Percentage after narrowing it to float; unlike the other
 * renderers, a missing key gives the text none.
 */
namespace ValteMex.Orion.Web.Charting
{
    public class PercentDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "none";

            double num = (double)Context["DATA_VALUE"];
            DisplayTypes.Percentage val = new DisplayTypes.Percentage((float)num);
            return val.ToString();
        }
    }
}
