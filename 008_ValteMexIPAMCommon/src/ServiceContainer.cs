/*
 * A type-keyed registry of service instances, guarded by a lock on its dictionary. Services are
 * registered directly, by creating an implementation type, or from a ServiceContainerSection
 * through Load. Initialize visits every registered type: it first initializes the types named by
 * ServiceDependencyAttribute on each instance's class, then calls
 * IServiceInitialization.Initialize on each instance at most once per run. GetService returns the
 * registered instance or defers to the overridable OnServiceNotFound, which throws unless a
 * subclass changes it. The expected order is register or Load, then Initialize, then lookups.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using ValteMex.IPAM.Common.Configuration;
using ValteMex.Logging;

namespace ValteMex.IPAM.Common
{
    public class ServiceContainer : IServiceProvider
    {
        // ReSharper disable InconsistentNaming
        private static readonly Log Log = new Log("ServiceContainer");
        // ReSharper restore InconsistentNaming
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>
        /// Exposes the dictionary that serves as the lock, so callers can hold it across several
        /// calls; the methods here take the same lock, and Monitor locks are re-entrant.
        /// </summary>
        public object SyncRoot
        {
            get { return services; }
        }

        /// <summary>
        /// A null service passes the type check and is later skipped by Initialize; registering the
        /// same type twice throws from Dictionary.Add.
        /// </summary>
        public void AddService(Type serviceType, object service)
        {
            if(serviceType == null)
                throw new ArgumentNullException("serviceType");

            if(service != null && !serviceType.IsAssignableFrom(service.GetType()))
                throw new ArgumentException(string.Format("Service not implementing the interface {0}.", serviceType.Name));

            lock(services)
                services.Add(serviceType, service);
        }

        public void AddService<T>(object service)
        {
            AddService(typeof(T), service);
        }

        /// <summary>
        /// Passing true to Activator.CreateInstance allows a non-public parameterless constructor.
        /// </summary>
        public void AddService<T>(Type serviceImplementationType)
        {
            if(serviceImplementationType == null)
                throw new ArgumentNullException("serviceImplementationType");

            AddService(typeof(T), Activator.CreateInstance(serviceImplementationType, true));
        }

        /// <summary>
        /// Removing a type that is not registered does nothing.
        /// </summary>
        public void RemoveService(Type serviceType)
        {
            if(serviceType == null)
                throw new ArgumentNullException("serviceType");

            lock(services)
                services.Remove(serviceType);
        }

        public void RemoveService<T>()
        {
            RemoveService(typeof(T));
        }

        public void Clear()
        {
            lock(services)
                services.Clear();
        }

        public T GetService<T>()
        {
            object service;

            // Only the lookup runs under the lock; OnServiceNotFound runs after the lock is
            // released.
            lock(services)
            {
                if(services.TryGetValue(typeof (T), out service))
                {
                    return (T)service;
                }
            }

            OnServiceNotFound(typeof(T));

            // NOTE: Code here means a subclass of ServiceContainer decided not to throw
            //       on a service not found, and returned library user has to check for
            //       default / null of T.
            return default(T);
        }

        /// <summary>
        /// The whole dependency walk runs under the lock, so registrations from other threads wait
        /// until it finishes.
        /// </summary>
        public void Initialize()
        {
            lock(services)
            {
                InitializeInternal(services.Keys, new HashSet<Type>(), new HashSet<object>());
            }
        }

        /// <summary>
        /// dependents holds the chain of types currently being walked, for cycle detection.
        /// initialized holds the instances already done, so an instance registered under two types
        /// is initialized once. A dependency type that is not registered throws.
        /// </summary>
        private void InitializeInternal(IEnumerable<Type> serviceTypes, HashSet<Type> dependents, HashSet<object> initialized)
        {
            foreach(var serviceType in serviceTypes)
            {
                // Circular dependency detection.
                if(dependents.Contains(serviceType))
                    throw new InvalidOperationException("Circular dependency detected.");

                object service;

                if(!services.TryGetValue(serviceType, out service))
                    throw new InvalidOperationException(string.Format("Service type required. [Type={0}]", serviceType.Name));

                // True initialization once and only once.
                if(service == null || initialized.Contains(service))
                    continue;

                // Determine dependencies' types, via the dependency attributes.
                var dependsOn = service.GetType().GetCustomAttributes(typeof(ServiceDependencyAttribute), true).
                    Select(attribute => ((ServiceDependencyAttribute)attribute).DependsOn);

                // The type is pushed before its dependencies are walked and popped after; e.g. if
                // A depends on B and B depends on A, the walk reaches A while A is still in
                // dependents and throws.
                dependents.Add(serviceType);
                InitializeInternal(dependsOn, dependents, initialized);
                dependents.Remove(serviceType);

                var initialization = service as IServiceInitialization;

                if(initialization != null)
                {
                    // Called only after all of the instance's dependencies are initialized, so it
                    // can fetch them from this container on the same thread despite the held lock.
                    initialization.Initialize(this);
                }

                initialized.Add(service);
            }
        }

        /// <summary>
        /// Looks up the named section through ConfigurationManager and requires it to be a
        /// ServiceContainerSection before loading it.
        /// </summary>
        public void Load(string configurationSectionName)
        {
            if(configurationSectionName == null)
                throw new ArgumentNullException("configurationSectionName");

            object configurationSection = ConfigurationManager.GetSection(configurationSectionName);

            if(configurationSection == null)
                throw new ArgumentException(string.Format("Configuration section missing. [SectionName={0}]", configurationSectionName));

            var sectionType = configurationSection as ServiceContainerSection;
            
            if(sectionType == null)
                throw new ArgumentException(string.Format("Configuration section type mismatch. [SectionName={0},SectionType={1},RequiredType={2}]", configurationSectionName, configurationSection.GetType().Name, typeof(ServiceContainerSection).Name));

            Load(sectionType);
        }

        public void Load(ServiceContainerSection configurationSection)
        {
            if(configurationSection == null)
                throw new ArgumentNullException("configurationSection");

            object service;

            lock(services)
            {
                // A type that is already registered keeps its existing instance, and the duplicate
                // entry is only logged; each new entry's implementation is created with Activator,
                // which allows non-public constructors.
                foreach(ServiceDescriptor serviceDescriptor in configurationSection.Services)
                {
                    if(services.TryGetValue(serviceDescriptor.Interface, out service))
                    {
                        Log.WarnFormat("Service already exists. [Type={0},Existing={1},Ignored={2}]", serviceDescriptor.Interface.Name, service != null ? service.GetType().Name : "(null)", serviceDescriptor.Type.Name);
                        continue;
                    }

                    // AddService takes the same lock again, which is allowed because the lock is
                    // re-entrant on the same thread.
                    AddService(serviceDescriptor.Interface, Activator.CreateInstance(serviceDescriptor.Type, true));
                }
            }
        }

        /// <summary>
        /// The default behaviour throws ArgumentException naming the missing type.
        /// </summary>
        protected virtual void OnServiceNotFound(Type serviceType)
        {
            throw new ArgumentException(string.Format("No such service available in Service Locator. [Type={0}]", serviceType.Name));
        }
    }
}
