namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// A report being read in the background for a core-chart resource.
    /// </summary>
    public interface IAsyncNTAResultCoreCharts : IAsyncNTAResult
    {
    }
}
