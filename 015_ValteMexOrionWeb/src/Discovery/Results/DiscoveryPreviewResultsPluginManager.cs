/*
 * Collects the discovery preview result plugins declared in module configurations and exposes them
 * by name through one lazily created instance. The first read of Instance runs the constructor. It
 * walks each module from OrionModuleManager, reads its
 * discoveryPreviewResultsPlugins/discoveryPreviewResultsPlugin entries and creates one object per
 * valid type. Later callers get the same dictionary object, which is static and filled only by
 * that first load. That first access needs a current HTTP request, because the loader reads
 * HttpContext.Current.Server.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.Discovery.Results
{
    /// <summary>
    /// Provides an interface to work with DiscoveryPreviewResultsPlugin which located in modules and custom-code
    /// </summary>
    public class DiscoveryPreviewResultsPluginManager
    {
        #region Static members

        private static readonly Log _log = new Log();

        private static DiscoveryPreviewResultsPluginManager _instance;
        private static object _syncRoot = new object();

        /// <summary>
        /// Returns instance of DiscoveryPreviewResultsPluginManager object. DiscoveryPreviewResultsPluginManager follows Singleton pattern
        /// </summary>
        /// <returns></returns>
        public static DiscoveryPreviewResultsPluginManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops a thread that waited on the lock from creating and
                // loading a second time.
                if (null == _instance)
                {
                    lock (_syncRoot)
                    {
                        if (null == _instance)
                        {
                            _instance = new DiscoveryPreviewResultsPluginManager();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion
        #region Members

        /// <summary>
        /// Maps a plugin name to its instance. Keys come from the name attribute, so an entry
        /// without one is stored under the empty string.
        /// </summary>
        private static Dictionary<string, IDiscoveryPreviewResultsPlugin> _discoveryResultsPlugins = new Dictionary<string, IDiscoveryPreviewResultsPlugin>();

        #endregion
        #region Constructors

        private DiscoveryPreviewResultsPluginManager()
        {
            LoadDiscoveryResultsPugins();
        }

        #endregion

        #region Interface

        /// <summary>
        /// Enumerates and returns all loaded DiscoveryPreviewResultsPlugin.
        /// </summary>
        /// <returns>A dictionary with key - name of plugin, value - instance of plugin.</returns>
        public Dictionary<string, IDiscoveryPreviewResultsPlugin> GetDiscoveryResultsPlugins()
        {
            // The shared dictionary itself is returned, so a change made by one caller is seen by
            // every other caller.
            return _discoveryResultsPlugins;
        }

        #endregion

        private static void LoadDiscoveryResultsPugins()
        {
            string custchartPath = System.Web.HttpContext.Current.Server.MapPath("/Orion");
            var doc = new XmlDocument();

            foreach (OrionModule module in OrionModuleManager.GetModules())
            {
                try
                {
                    // Each module has its own try block. A failure anywhere in it is logged and
                    // skips the rest of that module's entries, while the next module is still
                    // read.
                    doc = module.GetModuleConfiguration().ToXmlDocument();

                    if (doc.DocumentElement == null)
                        continue;

                    XmlNodeList nodeList = doc.DocumentElement.SelectNodes(@"discoveryPreviewResultsPlugins/discoveryPreviewResultsPlugin");
                    if (nodeList != null && nodeList.Count > 0)
                    {
                        foreach (XmlNode node in nodeList)
                        {
                            // Missing name or type attributes leave these empty, and an entry
                            // without a type is skipped without a log entry.
                            string pluginName = string.Empty;
                            string pluginTypeName = string.Empty;

                            // Check if the plugin name attribute exists
                            if (node.Attributes["name"] != null)
                                pluginName = node.Attributes["name"].Value;

                            // Check if the plugin type attribute exists
                            if (node.Attributes["type"] != null)
                                pluginTypeName = node.Attributes["type"].Value;

                            // Try to get the type of plugin
                            if (!string.IsNullOrEmpty(pluginTypeName))
                            {
                                // A type name that Type.GetType cannot resolve is logged as a
                                // warning, and only that entry is skipped.
                                Type pluginType = Type.GetType(pluginTypeName);
                                if (pluginType == null)
                                {
                                    _log.WarnFormat("LoadDiscoveryResultsPugins: Type \"{0}\" can't be found.", pluginTypeName);
                                    continue;
                                }

                                // Check if plugin type inherits IDiscoveryPreviewResultsPlugin
                                if (typeof(IDiscoveryPreviewResultsPlugin).IsAssignableFrom(pluginType))
                                {
                                    // Reached only for types that implement the interface; other
                                    // types are skipped without a log entry. A later module that
                                    // declares the same name replaces the earlier plugin here.
                                    _discoveryResultsPlugins[pluginName] = (IDiscoveryPreviewResultsPlugin)Activator.CreateInstance(pluginType);

                                    _log.DebugFormat("LoadDiscoveryResultsPugins: Added discovery results pugin \"{0}\", type \"{1}\".", pluginName, pluginTypeName);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _log.ErrorFormat("Error while loading discovery results plugin for module {0}. Details: {1}", module.Name, ex.ToString());
                }
            }
        }
    }
}
