namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter which defines a source node.
    /// </summary>
    public interface INetflowSourceFilter : INetflowFilter
    {
        /// <summary>
        /// Gets the node ID.
        /// </summary>
        long NodeID { get; }
    }
}
