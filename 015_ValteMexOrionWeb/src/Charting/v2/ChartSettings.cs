namespace ValteMex.Orion.Web.Charting.v2
{
    /// <summary>
    /// The stored definition of a v2 chart: where its data comes from, its client options, its
    /// legend control, help link and rendering event handler.
    /// </summary>
    public class ChartSettings
    {
        public string ChartName { get; set; }
        public string DataUrl { get; set; }
        public string ChartOptions { get; set; }
        public string LegendUserControl { get; set; }
        public string HelpLinkFragment { get; set; }
        public string ChartRenderingEventHandler { get; set; }
    }
}
