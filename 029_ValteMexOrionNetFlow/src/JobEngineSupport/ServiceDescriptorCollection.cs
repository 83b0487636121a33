/*
 * Lets the .NET configuration system read a list of ServiceDescriptor elements: each one is
 * created empty for the reader to fill and is keyed by its Interface value.
 */
namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    using System.Configuration;
    using ValteMex.IPAM.Common.Configuration;

    /// <summary>
    /// Configuration of Information Service servers.
    /// </summary>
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
