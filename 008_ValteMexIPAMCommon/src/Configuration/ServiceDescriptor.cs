/*
 * One configuration entry that pairs a required interface type with a required implementation
 * type. The interface type is the element key, and TypeNameConverter turns each attribute's type
 * name string into a Type.
 */
using System;
using System.ComponentModel;
using System.Configuration;

namespace ValteMex.IPAM.Common.Configuration
{
    public class ServiceDescriptor : ConfigurationElement 
    {
        [ConfigurationProperty("interface", IsKey = true, IsRequired = true)]
        [TypeConverter(typeof(TypeNameConverter))]
        public Type Interface
        {
            get { return (Type)this["interface"]; }
        }

        [ConfigurationProperty("type", IsRequired = true)]
        [TypeConverter(typeof(TypeNameConverter))]
        public Type Type
        {
            get { return (Type)this["type"]; }
        }
    }
}
