/*
 * Gives process-wide access to one shared ServiceContainer. The container is either supplied once
 * through Initialize or, on the first GetService call, built from the "nta.serviceLocator"
 * configuration section. Both paths set the static container under a lock on the ServiceLocator
 * type, and every later call reuses it.
 */
using System;
using System.Configuration;

using ValteMex.Logging;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
    /// <summary>
    /// ServiceLocator class provides way to obtain any service.
    /// </summary>
    public static class ServiceLocator
    {
        private static readonly Log Log = 
            new Log("ServiceLocator");

        private static ServiceContainer _container;

        /// <summary>
        /// Initialize ServiceLocator with given <see cref="ServiceContainer"/>.
        /// </summary>
        public static void Initialize(ServiceContainer container)
        {
            // The lock serialises initialisation with the lazy setup in GetService. A second call,
            // even with the same container, throws.
            lock (typeof(ServiceLocator))
            {
                if (_container != null)
                    throw new InvalidOperationException("ServiceLocator already initialized.");

                _container = container;
            }
        }

        /// <summary>
        /// Retrieves instance of given service type.
        /// </summary>
        public static T GetService<T>()
        {
            // Double-checked lookup: the outer test skips the lock once a container exists, and
            // the inner test stops two threads from both running AutoConfiguration.
            if (_container == null)
            {
                lock (typeof(ServiceLocator))
                {
                    if (_container == null)
                    {
                        AutoConfiguration();

                        // AutoConfiguration returns without setting a container when the section
                        // is absent, so this throws and the next call tries the configuration
                        // again.
                        if (_container == null)
                            throw new InvalidOperationException("ServiceLocator not initialized.");
                    }
                }
            }

            return _container.GetService<T>();
        }
        private static void AutoConfiguration()
        {
            ServiceContainerSection section =
                 ConfigurationManager.GetSection("nta.serviceLocator")
                   as ServiceContainerSection;

            if (section == null)
            {
                Log.WarnFormat("ServiceLocator configuration not found. [Section={0}]", "nta.serviceLocator");
                return;
            }

            // The container is loaded and initialised before it is published. Initialize runs
            // inside the lock GetService already holds, which is allowed because the lock is
            // re-entrant.
            ServiceContainer container = new ServiceContainer();
            container.Load(section);
            container.Initialize();

            Initialize(container);
        }
    }
}
