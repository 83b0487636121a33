/*
 * Formats a chart label's DATA_VALUE as ResponseTime text, or returns empty text without the key.
 */
using System;
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.Charting
{
    public class ResponseTimeDisplayTypeRenderer : Infragistics.UltraChart.Resources.IRenderLabel
    {
        public string ToString(System.Collections.Hashtable Context)
        {
            if (!Context.ContainsKey("DATA_VALUE"))
                return "";

            double x = (double)Context["DATA_VALUE"];
            // Reads the value as milliseconds: 250 gives 2,500,000 ticks, a quarter second.
            TimeSpan timeElapsed = TimeSpan.FromTicks((long)(x * 10000));
            ResponseTime val = new ResponseTime(timeElapsed);
            return val.ToString();
        }
    }
}
