namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter which defines an interface.
    /// </summary>
    public interface INetflowInterfaceFilter : INetflowFilter
    {
        /// <summary>
        /// Gets the interface ID.
        /// </summary>
        long InterfaceID { get; }
    }
}
