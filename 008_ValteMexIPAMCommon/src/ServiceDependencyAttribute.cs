/*
 * Marks a service class with a type it depends on, which ServiceContainer.Initialize initializes
 * first. The attribute may be repeated and is inherited by subclasses.
 */
using System;

namespace ValteMex.IPAM.Common
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class ServiceDependencyAttribute : Attribute
    {
        private readonly Type dependsOn;

        public Type DependsOn
        {
            get { return dependsOn; }
        }

        public ServiceDependencyAttribute(Type dependsOn)
        {
            if(dependsOn == null)
                throw new ArgumentNullException("dependsOn");

            this.dependsOn = dependsOn;
        }
    }
}
