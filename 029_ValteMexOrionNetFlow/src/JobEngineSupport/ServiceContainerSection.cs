using System.Configuration;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
	/// <summary>
	/// Service registration settings from XML file
	/// </summary>
    public class ServiceContainerSection : ConfigurationSection
    {
        /// <summary>
        /// Maps the "services" element of this section to the descriptor collection.
        /// </summary>
        [ConfigurationProperty("services")]
        public ServiceDescriptorCollection Services {
            get { return (ServiceDescriptorCollection)this["services"]; }
        }
    }
}
