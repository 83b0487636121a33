/*
 * Extends the linear chart so that the default layers legend is hidden whenever any chart subset
 * carries status color information.
 */
namespace ValteMex.Orion.Web.Charting
{
    using System.Drawing;
    using System.Web.UI;

    using Infragistics.WebUI.UltraWebChart;

    using ValteMex.Orion.Web.DisplayTypes;

    public class GroupAvailabilityChart : LinearChart
    {
        private Bitmap _bitmap;
        private Graphics _graphics;

        public GroupAvailabilityChart(ChartInfo chartInfo) : base(chartInfo)
        {
            _bitmap = new Bitmap(20, 20);
            _graphics = Graphics.FromImage(_bitmap);
        }

        protected override bool ShowDefaultLayersLegend
        {
            get
            {
                // Returns false as soon as one subset has StatusColorInfo; with no subsets the
                // loop never runs and the default legend is shown.
                foreach (Subset subset in _chartSubsets)
                {
                    if (subset.StatusColorInfo != null)
                        return false;
                }

                return true;
            }
        }
    }
}
