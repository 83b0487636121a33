namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter which defines a CBQoS class map.
    /// </summary>
    public interface INetflowCBQoSClassMapFilter : INetflowFilter
    {
        /// <summary>
        /// Gets the class ID.
        /// </summary>
        long ClassID { get; }
    }
}
