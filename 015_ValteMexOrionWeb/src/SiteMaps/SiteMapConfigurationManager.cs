/*
 * A process-wide singleton collects sitemap configurations from module XML documents, groups them
 * by key, and keeps each group ordered by SiteMapConfigurationComparer. LoadModuleConfig parses
 * each siteMap element, creates its data manager by reflection, collects script and style sheet
 * paths, and only then stores the configuration. A malformed element is logged and skipped.
 * Callers either ask for the first configuration whose data manager accepts the current
 * HttpContext, which also returns its position, or fetch one directly by key and that position.
 */
using System;
using System.Collections.Generic;
using ValteMex.Logging;
using System.Configuration;
using System.Xml;
using System.Reflection;
using System.Web;

namespace ValteMex.Orion.Web.SiteMaps
{
	public class SiteMapConfigurationManager
	{
        private static SiteMapConfigurationManager instance;
        private static readonly object syncRoot = new object();

        /// <summary>
        /// The lock is taken on every read of Instance, not only while the instance is first
        /// created.
        /// </summary>
        public static SiteMapConfigurationManager Instance
        {
            get 
            {   // syncRoot prevents double initialization of singleton instance in the way, that only one instance is created
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new SiteMapConfigurationManager();
                    }
                    return instance;
                }
            }
        }
        /// <summary>
        /// One key can hold several configurations, for example from different modules. Each list
        /// stays in comparer order.
        /// </summary>
        private Dictionary<string, List<SiteMapConfiguration>> configurations = new Dictionary<string, List<SiteMapConfiguration>>();
        private static Log log = new Log();
        private SiteMapConfigurationManager()
        {
        }

        /// <summary>
        /// Sorting after every add keeps the first-match scan in comparer order. An index handed
        /// out earlier can point at a different entry after a later add.
        /// </summary>
        private void AddSiteMapConfiguration(SiteMapConfiguration siteMapConfiguration)
        {
            if (!configurations.ContainsKey(siteMapConfiguration.Key))
            {
                configurations[siteMapConfiguration.Key] = new List<SiteMapConfiguration>();
                
            }
            configurations[siteMapConfiguration.Key].Add(siteMapConfiguration);
            configurations[siteMapConfiguration.Key].Sort(new SiteMapConfigurationComparer());
        }

		public void LoadModuleConfig(string moduleName, XmlDocument doc)
		{
			try
			{
				// Only a siteMaps element directly under the root configuration element is read;
				// if it is absent, only a debug message is logged.
				XmlNode statusIconProvidersNode = doc.SelectSingleNode("configuration/siteMaps");

				if (statusIconProvidersNode != null)
				{
					XmlNodeList statusIconProviderNodes = statusIconProvidersNode.SelectNodes("siteMap");

					if (statusIconProviderNodes != null)
					{
						foreach (XmlNode statusIconProviderNode in statusIconProviderNodes)
						{
							// Each siteMap element has its own try, so one bad element does not
							// stop the others, and nothing from it is stored, because the add
							// happens last.
							try
							{
								// Key is compulsory
                                if (statusIconProviderNode.Attributes["key"] == null)
                                {
                                    throw new ConfigurationErrorsException(
                                        "Missing siteMapNode 'key' attribute");
                                }
                                string key = statusIconProviderNode.Attributes["key"].Value;
                                // Priority defaults to 0, and an unparsable value also ends as 0
                                // through TryParse.
                                int priority = 0;
                                if (statusIconProviderNode.Attributes["priority"] != null)
                                {
                                    int.TryParse(statusIconProviderNode.Attributes["priority"].Value, out priority);
                                }
                                log.InfoFormat("Found siteMapConfiguration [key={0}].", key);
                                
                                XmlNode dataManagerNode = statusIconProviderNode.SelectSingleNode("dataManager");

                                // A missing dataManager element or type attribute, a type name
                                // that does not resolve, or a type with no parameterless
                                // constructor each throws here or just below. The per-element
                                // catch logs it.
                                string assemblyQualifiedName = dataManagerNode.Attributes["type"].Value;

                                Type type = Type.GetType(assemblyQualifiedName);

                                ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
                                object dataManagerObj = constructor.Invoke(null);

                                // The type is checked only after an instance has been constructed.
                                if (!(dataManagerObj is ISiteMapDataManager))
                                {
                                    throw new ConfigurationErrorsException(
                                        string.Format("object '{0}' is not of 'ISiteMapDataManager' type.",
                                                      assemblyQualifiedName));
                                }

                                SiteMapConfiguration siteMapConfiguration = new SiteMapConfiguration(key, priority, 
                                                                            (ISiteMapDataManager) dataManagerObj);
                                // A single script or style sheet entry without a path throws and
                                // drops the whole siteMap configuration.
                                XmlNodeList scriptNodes = statusIconProviderNode.SelectNodes("scripts/script");
                                if (scriptNodes != null)
                                {
                                    foreach (XmlNode scriptNode in scriptNodes)
                                    {
                                        if (scriptNode.Attributes["path"] == null)
                                        {
                                            throw new ConfigurationErrorsException(
                                                "Missing scriptNode 'path' attribute");
                                        }
                                        string path = scriptNode.Attributes["path"].Value;
                                        siteMapConfiguration.Scripts.Add(path);
                                    }
                                }

                                XmlNodeList styleSheetNodes = statusIconProviderNode.SelectNodes("styleSheets/styleSheet");
                                if (styleSheetNodes != null)
                                {
                                    foreach (XmlNode styleSheetNode in styleSheetNodes)
                                    {
                                        if (styleSheetNode.Attributes["path"] == null)
                                        {
                                            throw new ConfigurationErrorsException(
                                                "Missing styleSheetNode 'path' attribute");
                                        }
                                        string path = styleSheetNode.Attributes["path"].Value;
                                        siteMapConfiguration.StyleSheets.Add(path);
                                    }
                                }
                                AddSiteMapConfiguration(siteMapConfiguration);
							}
							catch (Exception exception)
							{
								log.ErrorFormat(
										"Problem parsing siteMap configuration provider specification.\n" +
										"\tType Specification: {0}\n" +
										"\tError: {1}",
										statusIconProviderNode.OuterXml, exception);
							}
						}
					}
				}
				else
				{
					log.DebugFormat(
							"No siteMap configuration providers found for module {0}.",
							moduleName);
				}
			}
			catch (Exception e)
			{
				log.WarnFormat(
						"Failure locating statusIconProviders for for module {0}: {1}",
						moduleName, e);
			}
		}

        /// <summary>
        /// Scans the key's list in sorted order and returns the first configuration whose data
        /// manager accepts the context. Its position comes back through index so it can later be
        /// passed to the other overload. An unknown key, or no accepting configuration, throws
        /// ArgumentException. Keys are compared case-sensitively.
        /// </summary>
        public SiteMapConfiguration GetSiteMapConfiguration(string key, HttpContext context, out int index)
        {
            if (!configurations.ContainsKey(key))
            {
                throw new ArgumentException(string.Format("SiteMap key not found [key={0}]", key));
            }
            index = 0;
            while (index < configurations[key].Count)
            {
                SiteMapConfiguration config = configurations[key][index];
                if (config.DataManager.AcceptsHttpContext(context))
                {
                    return config;
                }
                index++;
            }
            throw new ArgumentException(string.Format("There is not sitemap configuration accepting current http context [key={0}]", key));
        }

        public SiteMapConfiguration GetSiteMapConfiguration(string key, int index)
        {
            if (!configurations.ContainsKey(key))
            {
                throw new ArgumentException(string.Format("SiteMap key not found [key={0}]", key));
            }
            // A negative index passes this check, but the list indexer then throws
            // ArgumentOutOfRangeException as well.
            if (configurations[key].Count <= index)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return configurations[key][index];
        }
	}
}
