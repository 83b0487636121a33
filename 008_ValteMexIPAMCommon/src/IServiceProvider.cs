namespace ValteMex.IPAM.Common
{
    /// <summary>
    /// Provider of services.
    /// </summary>
    public interface IServiceProvider
    {
        /// <summary>
        /// Returns service object of requested type.
        /// </summary>
        /// <typeparam name="T">The type of requested service.</typeparam>
        /// <returns>
        /// Service instance, typically described by the given parameter T.
        /// If the service object could not be found then null is returned.
        /// </returns>
        T GetService<T>();
    }
}
