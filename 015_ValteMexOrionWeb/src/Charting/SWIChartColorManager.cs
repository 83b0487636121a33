using System.Drawing;

namespace ValteMex.Orion.Web.Charting
{
    /// <summary>
    /// Named colours of the charts.
    /// </summary>
    public static class SWIChartColorManager
    {
        /// <summary>The light grey of axis lines that only frame the legend.</summary>
        public static readonly Color awsLIGHTGRAY = Color.FromArgb(234, 234, 234);
    }
}
