/*
 * Builds WCF binding objects from the serviceModel bindings section of the web configuration.
 * GetBinding finds the binding collection whose type is TBinding, picks the configured element
 * with the requested name and applies its settings to a new TBinding. If the section or element is
 * missing or the search throws, it returns either a default-constructed binding or null, depending
 * on fallbackToDefault. GetClientEndpoint returns default(TBinding) whatever endpointName is
 * given.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.Web.Configuration;

using ValteMex.Logging;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// Helper functions for client-side WCF configurations.
    /// </summary>
    public static class WcfHelper
    {
        #region Private fields

        static readonly Log log = new Log();

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets client endpoint binding.
        /// </summary>
        /// <typeparam name="TBinding">Type of client endpoint binding.</typeparam>
        /// <param name="endpointName">Client endpoint name.</param>
        /// <returns></returns>
        public static TBinding GetClientEndpoint<TBinding>(string endpointName)
        {
            return default(TBinding);
        }

        /// <summary>
        /// Gets the binding section.
        /// </summary>
        /// <typeparam name="TBinding">The binding type</typeparam>
        /// <param name="bindingName">Name of the binding.</param>
        /// <param name="fallbackToDefault">Fallback to binding defaults if binding not found</param>
        public static TBinding GetBinding<TBinding>(string bindingName, bool fallbackToDefault) where TBinding : Binding, new()
        {
            // A null or empty name is rejected before any configuration is read.
            if (String.IsNullOrEmpty(bindingName))
                throw new ArgumentException("bindingName");

            log.InfoFormat("Loading binding '{0}'...", bindingName);
            // The "as" cast gives null when the section is absent, which skips the search and goes
            // straight to the fallback.
            var bindings = WebConfigurationManager.GetSection("system.serviceModel/bindings") as BindingsSection;
            if (bindings != null)
            {
                try
                {
                    // Types are compared with Equals, so only a collection for exactly TBinding
                    // matches; if none exists, the null collection makes the next line throw, and
                    // the catch below handles it.
                    var collection = bindings.BindingCollections.FirstOrDefault(c => c.BindingType.Equals(typeof(TBinding)));
                    var configurationElement = collection.ConfiguredBindings.FirstOrDefault(binding => binding.Name == bindingName);
                    // Names are compared with ==, which is ordinal and case-sensitive.
                    if (configurationElement != null)
                    {
                        log.InfoFormat("Binding found, type '{0}'.", collection.BindingType.Name);
                        var bindingInstance = new TBinding();
                        configurationElement.ApplyConfiguration(bindingInstance);
                        log.Info("Binding loaded successfully.");
                        return bindingInstance;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so control continues to the
                    // fallback.
                    log.Error("Binding search failed on an exception. Fallback to default", ex);
                }
            }
            // Reached when the section is missing, no element matches or the search threw; for
            // example, an unconfigured name with fallbackToDefault true gives new TBinding(), and
            // with false gives null.
            if (fallbackToDefault)
            {
                log.WarnFormat("Binding '{0}' not found, fallback to default...", bindingName);
                return new TBinding();
            }
            return null;
        }
        #endregion
    }
}
