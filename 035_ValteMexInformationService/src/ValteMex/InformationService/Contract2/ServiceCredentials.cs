using System.ServiceModel;

namespace ValteMex.InformationService.Contract2
{
    /// <summary>
    /// Credentials a client presents to the information service.
    /// </summary>
    public abstract class ServiceCredentials
    {
        /// <summary>
        /// Sets these credentials on the channel factory before it opens.
        /// </summary>
        public abstract void ApplyTo(ChannelFactory factory);
    }
}
