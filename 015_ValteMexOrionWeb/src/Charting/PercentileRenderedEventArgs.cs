/*
 * Carries a percentile value and its legend text as two public fields.
 */
using System;
using System.Web;

namespace ValteMex.Orion.Web.Charting
{
    public class PercentileRenderedEventArgs : EventArgs
    {
        public double PercentileValue;
        public string PercentileLegendText;
    }
}
