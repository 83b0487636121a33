/*
 * Configuration collection of ServiceDescriptor elements in which each entry is identified by its
 * Interface value, which serves as the collection key.
 */
using System.Configuration;

namespace ValteMex.IPAM.Common.Configuration
{
    [ConfigurationCollection(typeof(ServiceDescriptor))]
    public class ServiceDescriptorCollection : ConfigurationElementCollection
    {

        protected override ConfigurationElement CreateNewElement()
        {
            return new ServiceDescriptor();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ServiceDescriptor)element).Interface;
        }
    }
}
