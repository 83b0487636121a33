/*
 * Serves entity status icon paths by sending each request to the registered provider chosen for
 * that entity name. InitializeModule reads provider types from a module's XML configuration,
 * creates them by reflection and adds them to the shared singleton. Every add rebuilds the
 * entity-to-provider map, where the highest priority wins and, among equal priorities, the first
 * added wins. Lookups without a hint are cached by entity, status and size. Lookups with a hint
 * always go to the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using ValteMex.Logging;

namespace ValteMex.Orion.Web.UI.StatusIcons
{
    /// <summary>
    /// Represents prvider for entity status icons. It uses composite pattern to leverage multiple status icon providers.
    /// All providers need to implement ValteMex.Orion.Web.UI.StatusIcons.IStatusIconProvider interface. Set of 
    /// providers is defined through configuration file in 'statusIconProviders' as shown below.
    /// <statusIconProvider type="ValteMex.APM.Web.Providers.InstanceStatusIconProvider, ValteMex.APM.Web" priority="20" />
    /// <statusIconProvider type="ValteMex.APM.Web.Providers.NodeStatusIconProvider, ValteMex.APM.Web" priority="10" />
    /// </summary>
    public class StatusIconProvider : IStatusIconProvider
    {
        /// <summary>
        /// Created lazily by Instance and cleared by Reset.
        /// </summary>
        private static StatusIconProvider instance;
        /// <summary>
        /// Every registered provider in the order it was added, kept so the map can be rebuilt in
        /// full.
        /// </summary>
        private List<ProviderInfo> providers;
        /// <summary>
        /// Maps each entity name to the one provider that won it.
        /// </summary>
        private Dictionary<string, IStatusIconProvider> providersMapping;
        /// <summary>
        /// Keyed by the strings from GetCacheKey, and holds results of the no-hint lookup only.
        /// </summary>
        private Dictionary<string, string> cache;

        public static StatusIconProvider Instance
        {
            get
            {
                if (instance == null)
                    instance = new StatusIconProvider();
                return instance;
            }
        }

        /// <summary>
        /// Reset singleton for testing purposes only!
        /// </summary>
        internal static void Reset()
        {
            // The next Instance access builds an empty provider, which drops all registered
            // providers and cached paths.
            StatusIconProvider.instance = null;
        }

        /// <summary>
        /// Guards the map rebuild and the cache reads and writes.
        /// </summary>
        private object syncRoot = new object();

        private StatusIconProvider()
        {
            cache = new Dictionary<string, string>();
            providers = new List<ProviderInfo>();
            providersMapping = new Dictionary<string, IStatusIconProvider>();
        }

        public static void InitializeModule(string moduleName, XmlDocument doc)
        {
            try
            {
                // Expects configuration/statusIconProviders/statusIconProvider elements. When the
                // section is missing, only a debug message is written.
                XmlNode resourcePlugins = doc.SelectSingleNode(@"configuration/statusIconProviders");
                if (resourcePlugins != null)
                {
                    foreach (XmlNode plugin in resourcePlugins.SelectNodes("statusIconProvider"))
                    {
                        // A try for each element, so one bad entry does not stop the rest from
                        // loading.
                        try
                        {
                            // A missing type attribute throws here and is caught below for this
                            // entry only.
                            string type = plugin.Attributes["type"].Value;
                            int priority = 0;
                            // Priority stays 0 when the attribute is absent, and also when it does
                            // not parse, because TryParse sets it to 0 on failure.
                            if (plugin.Attributes["priority"] != null)
                                int.TryParse(plugin.Attributes["priority"].Value, out priority);

                            log.InfoFormat("Found status info provider \"{0}\".", type);
                            // Type.GetType returns null for a type it cannot resolve.
                            // GetConstructor returns null when there is no public parameterless
                            // constructor. Either case throws on the next step and ends in the
                            // catch.
                            Type statusIconProviderType = Type.GetType(type);
                            System.Reflection.ConstructorInfo constructorInfo = statusIconProviderType.GetConstructor(Type.EmptyTypes);
                            object instance = constructorInfo.Invoke(null);

                            // Only StatusIconProviderBase subclasses are accepted here, even
                            // though AddProvider takes any IStatusIconProvider.
                            if (instance is StatusIconProviderBase)
                            {
                                Instance.AddProvider(instance as StatusIconProviderBase, priority);
                            }
                            else
                            {
                                log.ErrorFormat("Status icon provider \"{0}\" is not of \"StatusIconProviderBase\" type.", type);
                            }
                            
                        }
                        catch (Exception ex2)
                        {
                            log.ErrorFormat("Problem parsing status info provider specification.\n\tType Specification: {0}\n\tError: {1}", plugin.OuterXml, ex2);
                        }
                    }
                }
                else
                    log.DebugFormat("No status info providers found for module {0}.", moduleName);
            }
            catch (Exception ex)
            {
                log.WarnFormat("Failure locating statusIconProviders for for module {0}: {1}", moduleName, ex);
            }
        }

        public void AddProvider(IStatusIconProvider provider, int priority)
        {
            ProviderInfo info = new ProviderInfo { Provider = provider, Priority = priority };
            providers.Add(info);
            // Rebuilt on every add. A priority-20 provider added after a priority-10 provider that
            // claims the same entity name takes that name over.
            InitializeInternal();
        }

        private void InitializeInternal()
        {
            lock (syncRoot)
            {
                providersMapping.Clear();

                // OrderByDescending keeps insertion order among equal priorities, and ContainsKey
                // keeps the first claim, so the earlier of two equal-priority providers wins.
                foreach (ProviderInfo info in providers.OrderByDescending(p => p.Priority))
                {
                    foreach (string entityName in info.Provider.EntityNames)
                    {
                        if (!providersMapping.ContainsKey(entityName))
                            providersMapping[entityName] = info.Provider;
                    }
                }
            }
        }

        #region Implementation of IStatusIconProvider

        public IEnumerable<string> EntityNames
        {
            // Every entity name that some provider claims.
            get { return providersMapping.Keys; }
        }

        public string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize)
        {
            if (entityName == null)
                throw new ArgumentException("entityName", "Parameter can't be null.");

            // Unknown entities return null without touching the cache.
            if (!providersMapping.ContainsKey(entityName))
                return null;

            // For example, "Node", status 2 and a size value give the key "Node|2|" followed by
            // the size's enum name.
            string key = GetCacheKey(entityName, entityStatus, imageSize);

            lock (syncRoot)
            {
                // A null result is not treated as final, so the provider is asked again on the
                // next call.
                if (!cache.ContainsKey(key) || cache[key] == null)
                    cache[key] = providersMapping[entityName].GetImagePath(entityName, entityStatus, imageSize);
                return cache[key];
            }
        }

        public string GetImagePath(string entityName, int entityStatus, StatusIconSize imageSize, string hint)
        {
            if (entityName == null)
                throw new ArgumentException("entityName", "Parameter can't be null.");

            // Results for this overload are not cached, because the hint can vary per request.
            if (hint == null)
                throw new ArgumentNullException("hint", "Parameter can't be null.");

            if (!providersMapping.ContainsKey(entityName))
                return null;

            // Goes straight to the mapped provider with no caching.
            return providersMapping[entityName].GetImagePath(entityName, entityStatus, imageSize, hint);
        }

        #endregion

        #region Private methods

        private string GetCacheKey(string entityName, int entityStatus, StatusIconSize imageSize)
        {
            return GetCacheKey(entityName, entityStatus, imageSize, null);
        }

        private string GetCacheKey(string entityName, int entityStatus, StatusIconSize imageSize, string hint)
        {
            if (hint == null)
                return string.Format("{0}|{1}|{2}", entityName, entityStatus, imageSize);
            else
                return string.Format("{0}|{1}|{2}|{3}", entityName, entityStatus, imageSize, hint);
        }

        #endregion

        /// <summary>
        /// Used by InitializeModule to report what was found and what failed.
        /// </summary>
        private static Log log = new Log();

        #region Types

        /// <summary>
        /// Pairs a provider with its priority. As a struct it is stored in the list by value.
        /// </summary>
        private struct ProviderInfo
        {
            public IStatusIconProvider Provider { get; set; }

            public int Priority { get; set; }
        }

        /// <summary>
        /// Matches the signature of the hint overload of GetImagePath.
        /// </summary>
        private delegate string GetImagePathDelgate(string entityName, int entityStatus, StatusIconSize imageSize, string hint);

        #endregion
    }
}
