namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter which defines applications.
    /// </summary>
    public interface INetflowApplicationFilter : INetflowFilter
    {
        /// <summary>
        /// Indicates, whether the filter contains an unknown application.
        /// </summary>
        bool ExistUnknownApplication { get; }
    }
}
