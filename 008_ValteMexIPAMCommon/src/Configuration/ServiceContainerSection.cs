/*
 * Configuration section whose "services" element holds the service descriptors that
 * ServiceContainer.Load walks to register services.
 */
using System.Configuration;

namespace ValteMex.IPAM.Common.Configuration
{
    public class ServiceContainerSection : ConfigurationSection
    {
        [ConfigurationProperty("services")]
        public ServiceDescriptorCollection Services
        {
            get { return (ServiceDescriptorCollection)this["services"]; }
        }
    }
}
