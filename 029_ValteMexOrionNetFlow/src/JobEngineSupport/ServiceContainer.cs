/*
 * Maps service interface types to single instances, filled either directly through AddService or
 * from a ServiceContainerSection in the application configuration. Every read and write of the map
 * runs under a lock on the dictionary itself, which SyncRoot returns. After registration,
 * Initialize walks each service's ServiceDependencyAttribute list depth-first. Dependencies are
 * therefore initialized before a service's own IServiceInitialization.Initialize runs with this
 * container. GetService looks a type up by exact key and calls the overridable OnServiceNotFound
 * when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using ValteMex.IPAM.Common;
using ValteMex.IPAM.Common.Configuration;
using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    public class ServiceContainer : IServiceProvider 
    {
        private static readonly Log Log = new Log("ServiceContainer");

        /// <summary>
        /// Keys are the registered interface types; a value may be null, which registers the type
        /// without an implementation.
        /// </summary>
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Returns the dictionary itself, so outside code locking on SyncRoot blocks the same
        /// operations as the container's own methods.
        /// </summary>
        public object SyncRoot
        {
            get { return this.services; }
        }

        public void AddService(Type serviceType, object service)
        {
            if (serviceType == null)
                throw new ArgumentNullException("serviceType");

            // object being null are ok, this can be used to have default implementations
            if (service != null && !serviceType.IsAssignableFrom(service.GetType()))
            {
                throw new ArgumentException(string.Format("Service not implementing the interface {0}.", serviceType.Name));
            }

            lock (this.SyncRoot)
            {
                // Dictionary.Add throws ArgumentException if the type is already registered, so
                // each type can be added only once until it is removed.
                this.services.Add(serviceType, service);
            }
        }

        public void AddService<T>(object service)
        {
            this.AddService(typeof(T), service);
        }

        public void AddService<T>(Type serviceImplementationType)
        {
            if (serviceImplementationType == null)
                throw new ArgumentNullException("serviceImplementationType");

            // The true argument lets Activator use a non-public parameterless constructor.
            this.AddService(typeof(T), Activator.CreateInstance(serviceImplementationType, true));
        }

        public void RemoveService(Type serviceType)
        {
            if (serviceType == null)
                throw new ArgumentNullException("serviceType");

            lock (this.SyncRoot)
            {
                // Removing an unregistered type is silently ignored.
                this.services.Remove(serviceType);
            }
        }

        public void RemoveService<T>()
        {
            this.RemoveService(typeof(T));
        }

        public void Clear()
        {
            lock (this.SyncRoot)
            {
                this.services.Clear();
            }
        }

        #region IServiceProvider Members

        public T GetService<T>()
        {
            lock (this.SyncRoot)
            {
                object service;
                if (this.services.TryGetValue(typeof(T), out service))
                {
                    // A type registered with null returns null here instead of reaching
                    // OnServiceNotFound.
                    return (T)service;
                }
            }

            // Runs outside the lock; the base implementation throws, so default(T) is returned
            // only when an override returns normally.
            this.OnServiceNotFound(typeof(T));
            return default(T);
        }

        public void Initialize()
        {
            lock (this.SyncRoot)
            {
                // The two fresh sets track, for this one call, the current dependency chain and
                // the instances already initialized.
                this.InitializeInternal(this.services.Keys, new HashSet<Type>(), new HashSet<object>());
            }
        }

        private void InitializeInternal(IEnumerable<Type> serviceTypes, HashSet<Type> dependents, HashSet<object> initialized)
        {
            foreach (Type serviceType in serviceTypes)
            {
                // A type already on the current chain means the dependencies loop, for example A
                // depends on B and B depends on A.
                if (dependents.Contains(serviceType))
                    throw new InvalidOperationException("Circular dependency detected.");

                object service;
                // A declared dependency must itself be registered, even if only as null.
                if (!this.services.TryGetValue(serviceType, out service))
                    throw new InvalidOperationException(string.Format("Service type required. [Type={0}]", serviceType.Name));

                // Null services and instances already handled are skipped, so one instance
                // registered under two types is initialized once.
                if (service != null && !initialized.Contains(service))
                {
                    var dependencies = service.GetType().GetCustomAttributes(typeof(ServiceDependencyAttribute), true).Select(
                            attribute => ((ServiceDependencyAttribute)attribute).DependsOn);

                    // The type stays on the chain only while its dependencies are walked, so
                    // reaching it again through a separate branch is not treated as a cycle.
                    dependents.Add(serviceType);
                    this.InitializeInternal(dependencies, dependents, initialized);
                    dependents.Remove(serviceType);

                    IServiceInitialization serviceInitialization = service as IServiceInitialization;
                    if (serviceInitialization != null)
                    {
                        // Called only after every dependency of this service has been initialized.
                        serviceInitialization.Initialize(this);
                    }

                    initialized.Add(service);
                }
            }
        }

        #endregion

        public void Load(string configurationSectionName)
        {
            if (configurationSectionName == null)
                throw new ArgumentNullException("configurationSectionName");

            // the returned value is defined by the sectionHandler, but we expect that
            // if the section is defined, then it exists... od course not defined thing
            // can be null
            object section = ConfigurationManager.GetSection(configurationSectionName);
            if (section == null)
            {
                throw new ArgumentException(
                    string.Format("Configuration section missing. [SectionName={0}]", configurationSectionName));
            }

            ServiceContainerSection serviceContainerSection = section as ServiceContainerSection;
            if (serviceContainerSection == null)
            {
                throw new ArgumentException(
                    string.Format(
                        "Configuration section type mismatch. [SectionName={0},SectionType={1},RequiredType={2}]",
                        configurationSectionName, section.GetType().Name, typeof(ServiceContainerSection).Name));
            }

            // do the work
            this.Load(serviceContainerSection);
        }

        public void Load(ServiceContainerSection configurationSection)
        {
            if (configurationSection == null)
                throw new ArgumentNullException("configurationSection");

            lock (this.SyncRoot)
            {
                foreach (ServiceDescriptor serviceDescriptor in configurationSection.Services)
                {
                    object existing;
                    // An interface already registered, earlier in the section or before Load, is
                    // logged and skipped rather than replaced.
                    if (this.services.TryGetValue(serviceDescriptor.Interface, out existing))
                    {
                        Log.WarnFormat(
                            "Service already exists. [Type={0},Existing={1},Ignored={2}]",
                            serviceDescriptor.Interface.Name,
                            (existing != null) ? existing.GetType().Name : "(null)",
                            serviceDescriptor.Type.Name);
                    }
                    else
                    {
                        // AddService takes the same lock again, which a Monitor allows on the
                        // thread that already holds it.
                        this.AddService(serviceDescriptor.Interface, Activator.CreateInstance(serviceDescriptor.Type, true));
                    }
                }
            }
        }

        /// <summary>
        /// Derived classes can override this to return instead of throwing, which makes GetService
        /// yield default(T) for unknown types.
        /// </summary>
        protected virtual void OnServiceNotFound(Type serviceType)
        {
            throw new ArgumentException(string.Format("No such service available in Service Locator. [Type={0}]", serviceType.Name));
        }
    }
}
