/*
 * Static access point to one process-wide ServiceContainer. Initialize sets the container
 * explicitly and succeeds only while none is set. Otherwise the first GetService builds the
 * container from the "IPAM.ServiceLocator" configuration section using double-checked locking, and
 * every lookup is then forwarded to it.
 */
using System;
using System.Configuration;
using ValteMex.IPAM.Common.Configuration;
using ValteMex.Logging;

namespace ValteMex.IPAM.Common
{
    public static class ServiceLocator
    {
        private static ServiceContainer _container = null;
        // ReSharper disable InconsistentNaming
        private static readonly Log Log = new Log("ServiceLocator");
        // ReSharper restore InconsistentNaming

        public static void Initialize(ServiceContainer container)
        {
            // Locks on the type object, as GetService does, so explicit and automatic setup cannot
            // both install a container.
            lock(typeof(ServiceLocator))
            {
                if(_container != null)
                    throw new InvalidOperationException("ServiceLocator already initialized.");

                _container = container;
            }
        }

        public static T GetService<T>()
        {
            // The unlocked check is the fast path once the container is set; the second check
            // inside the lock stops two threads from both running AutoConfiguration.
            if(_container == null)
            {
                lock(typeof(ServiceLocator))
                {
                    if(_container == null)
                    {
                        AutoConfiguration();

                        if(_container == null)
                            throw new InvalidOperationException("ServiceLocator not initialized.");
                    }
                }
            }

            return _container.GetService<T>();
        }

        private static void AutoConfiguration()
        {
            const string configurationSectionName = "IPAM.ServiceLocator";
            var section = ConfigurationManager.GetSection(configurationSectionName) as ServiceContainerSection;

            // A missing section, or one of another type, only logs a warning and leaves the
            // container unset, so GetService then throws.
            if(section == null)
            {
                Log.WarnFormat("ServiceLocator configuration not found. [Section={0}]", configurationSectionName);
                return;
            }

            var container = new ServiceContainer();
            container.Load(section);
            container.Initialize();

            // Must call from within the lock to prevent re-entrance.
            Initialize(container);
        }
    }
}
