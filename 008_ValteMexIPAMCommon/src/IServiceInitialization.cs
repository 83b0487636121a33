namespace ValteMex.IPAM.Common
{
    /// <summary>
    /// Service may require initialization with another, it can use this interface to obtain other services.
    /// </summary>
    public interface IServiceInitialization
    {
        /// <summary>
        /// Service provider is passed to this method before service is used.
        /// </summary>
        /// <param name="serviceProvider">
        /// Provider or <see cref="IServiceProvider"/> instance
        /// </param>
        void Initialize(IServiceProvider serviceProvider);
    }
}
