namespace ValteMex.Orion.Web.Charting
{
    /// <summary>
    /// A chart a module offers: its name, the name shown for it and the entity it charts.
    /// </summary>
    public class CoreEntityChartInfo
    {
        public string ChartName { get; set; }
        public string DisplayName { get; set; }
        public string EntityType { get; set; }
    }
}
