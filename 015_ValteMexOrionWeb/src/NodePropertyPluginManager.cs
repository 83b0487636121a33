using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Xml;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// One manager per user session, stored in Session under SessionKeyName; all public members are
    /// static and act on that session's instance, so two browser tabs sharing a session share one
    /// plugin list and one mode.
    /// </summary>
    public class NodePropertyPluginManager
    {
        private const string SessionKeyName = "NodePropertyPluginManager";

        #region Members

        // all available node properties plugins
        private List<NodePropertyPluginWrapper> _plugins;
        // mode in which node property plugins are used
        private NodePropertyPluginExecutionMode _currentMode;
        // all visible node property plugin controls
        private Dictionary<NodePropertyPluginWrapper, INodePropertyPlugin> _pluginControls;

        private static Log _log;

        #endregion

        #region Properties and private methods

        /// <summary>
        /// Returns null when there is no session or Init has not run yet; every public method
        /// checks for null and then returns its "nothing to do" value instead of throwing.
        /// </summary>
        protected static NodePropertyPluginManager Instance
        {
            get
            {
                if (HttpContext.Current.Session == null)
                {
                    MyLog.Error("NodePropertyPluginManager may not be created because Session is null");
                    return null;
                }
                return HttpContext.Current.Session[SessionKeyName] as NodePropertyPluginManager;
            }
            set
            {
                if (HttpContext.Current.Session == null)
                {
                    return;
                }
                // Assigning null removes the session entry, so the next Init builds a new manager
                // and rereads the plugin configuration.
                if (value == null)
                {
                    HttpContext.Current.Session.Remove(SessionKeyName);
                }
                else
                {
                    HttpContext.Current.Session[SessionKeyName] = value;
                }
            }
        }

        protected static Log MyLog
        {
            // Lazy creation without a lock: two requests racing here may each create a Log, and
            // the last write wins.
            get { return _log ?? (_log = new Log()); }
        }

        #endregion

        #region Public properties

        public static string PluginsRootPath { get; set; }

        public static List<NodePropertyPluginWrapper> Plugins
        {
            get
            {
                var mgr = Instance;
                if (mgr == null)
                {
                    return null;
                }
                return mgr._plugins;
            }
        }

        public static NodePropertyPluginExecutionMode CurrentMode
        {
            get
            {
                var mgr = Instance;
                if (mgr == null)
                {
                    return NodePropertyPluginExecutionMode.Undefined;
                }
                return mgr._currentMode;
            }
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Initializes the NodePropertyPluginManager for the given mode.
        /// </summary>
        /// <param name="mode">current mode</param>
        public static void Init(NodePropertyPluginExecutionMode mode)
        {
            Init(mode, null);
        }

        /// <summary>
        /// Initializes the NodePropertyPluginManager for the given mode and set of plugins
        /// </summary>
        /// <param name="mode">current mode</param>
        /// <param name="plugins">node property plugins to use</param>
        public static void Init(NodePropertyPluginExecutionMode mode, List<NodePropertyPluginWrapper> plugins)
        {
            // An existing manager is reused, so the plugins argument only counts on the first Init
            // in a session; later calls keep the cached plugin list and change only the mode.
            var mgr = Instance;
            if (mgr == null)
            {
                // The config root is a static shared by all sessions; the first Init maps it to
                // the physical folder of /Orion, and each module's config is then read from
                // <root>\<Module>\<Module>.config.
                if (string.IsNullOrEmpty(PluginsRootPath))
                {
                    PluginsRootPath = HttpContext.Current.Server.MapPath(@"/Orion");
                }

                mgr = plugins != null ? new NodePropertyPluginManager(plugins) : new NodePropertyPluginManager();
                Instance = mgr;
            }

            // Clearing the loaded controls forces LoadControls to run again for the new mode;
            // until then InitPlugins, Validate and Update do nothing.
            mgr._pluginControls = null;
            mgr._currentMode = mode;
        }

        /// <summary>
        /// Resets the NodePropertyPluginManager for the current session,
        /// must be a public method for situations when we don't know whether the manager was already initialized
        /// </summary>
        public static void Reset()
        {
            // Instance reads HttpContext.Current, which can be null outside a request; any
            // exception is swallowed so Reset can be called without knowing the state.
            try
            {
                var mgr = Instance;
                if (mgr != null)
                {
                    mgr._plugins = null;
                    mgr._pluginControls = null;
                    Instance = null;
                }

            }
            catch (Exception)
            {
                // Do nothing - if not initialized, we will not reset it
            }
        }

        /// <summary>
        /// Loads user controls from all currently visible node property plugins,
        /// which work in current mode (see CurrentMode field) supported by the plugin
        /// NOTE: IsSupported() method for each plugin is expected to be called before (its result is cached in the field Plugins)
        /// </summary>
        /// <param name="controlLoader">Page.LoadControl method</param>
        /// <returns>list of loaded controls that should be added to the web page</returns>
        public static List<Control> LoadControls(Converter<string, Control> controlLoader)
        {
            var result = new List<Control>();
            var mgr = Instance;
            if (mgr == null || controlLoader == null)
            {
                return result;
            }

            // Rebuilt on every call, so only controls from the latest page load are initialized,
            // validated and updated.
            mgr._pluginControls = new Dictionary<NodePropertyPluginWrapper, INodePropertyPlugin>();
            List<NodePropertyPluginWrapper> pluginsToRemove = null;

            // Throws if _plugins is null, for example when the list passed to Init was null; this
            // happens outside the per-plugin try block.
            foreach (NodePropertyPluginWrapper plugin in mgr._plugins)
            {
                try
                {
                    // load the control
                    var loadedControl = controlLoader(plugin.UserControlPath);

                    // check whether the control implements required interface INodePropertyPlugin
                    if (!(loadedControl is INodePropertyPlugin))
                    {
                        // Plugins whose control lacks the interface are collected and removed
                        // after the loop, because removing them from _plugins while enumerating it
                        // would throw. Removal is permanent for the session.
                        if (pluginsToRemove == null)
                        {
                            pluginsToRemove = new List<NodePropertyPluginWrapper>();
                        }
                        pluginsToRemove.Add(plugin);

                        MyLog.DebugFormat("Node property plugin control {0} does not implement required interface - INodePropertyPlugin", plugin.UserControlPath);
                        continue;
                    }
                    // check that plugin is visible for CurrentMode, otherwise never Init nor Validate nor Update it 
                    if (plugin.Modes.Contains(mgr._currentMode))
                    {
                        // A control that loads but does not support the current mode is neither
                        // returned nor tracked, so it is never added to the page or called.
                        result.Add(loadedControl);
                        mgr._pluginControls.Add(plugin, (INodePropertyPlugin)loadedControl);
                    }
                }
                catch (Exception ex)
                {
                    // A plugin that throws while loading is logged and skipped but stays in
                    // _plugins, so it is tried again on the next load.
                    MyLog.ErrorFormat("Failed to load plugin Control for node properties plugin {0} from path {1}. Details: {2}", plugin.Name, plugin.UserControlPath, ex.ToString());
                }
            }

            if (pluginsToRemove != null)
            {
                foreach (var pluginToRemove in pluginsToRemove)
                {
                    mgr._plugins.Remove(pluginToRemove);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the visibility of each loaded plugin control according to its plugin's Visible setting
        /// </summary>
        public static void AdjustPluginVisibility()
        {
            var mgr = Instance;
            if (mgr == null || mgr._pluginControls == null || mgr._pluginControls.Count < 1)
            {
                return;
            }

            foreach (var pair in mgr._pluginControls)
            {
                ((Control)pair.Value).Visible = pair.Key.Visible;
            }
        }

        /// <summary>
        /// Calls Initialize(...) on all created plugin controls
        /// </summary>
        public static void InitPlugins(IList<Node> nodes)
        {
            var mgr = Instance;
            if (mgr == null || mgr._pluginControls == null || mgr._pluginControls.Count < 1)
            {
                return;
            }

            // initialize all visible plugins
            foreach (var pair in mgr._pluginControls)
            {
                try
                {
                    // The first non-null node list is stored in every plugin's State. A later call
                    // with null reuses the list stored per plugin; that is how pages that load
                    // several plugin tables get the nodes to each one. If nothing was stored, the
                    // plugin gets null.
                    if (nodes != null)
                    {
                        // Cache the nodes for the page in the plugin state. We have to do it, because in Node Management multiple tables of plugins are loaded.
                        pair.Key.State["__nodes"] = nodes;
                    }
                    else
                    {
                        nodes = (IList<Node>)pair.Key.State["__nodes"];
                    }
                    pair.Value.Initialize(nodes, mgr._currentMode, pair.Key.State);
                }
                catch (Exception ex)
                {
                    MyLog.ErrorFormat("Unexpected exception while initializing Node Property Plugin {0}. Details: {1}", pair.Key.Name, ex.ToString());
                }
            }
        }

        /// <summary>
        /// Calls Validate() on all visible plugin controls
        /// </summary>
        /// <returns>null when all visible plugins pass validation, otherwise the error message</returns>
        public static string Validate()
        {
            var mgr = Instance;
            if (mgr == null || mgr._pluginControls == null || mgr._pluginControls.Count < 1)
            {
                return null;
            }

            foreach (var pair in mgr._pluginControls)
            {
                try
                {
                    // Controls of hidden plugins are loaded and initialized but never validated or
                    // saved.
                    if (pair.Key.Visible)
                    {
                        pair.Value.Validate();
                    }
                }
                catch (ArgumentException e)
                {
                    // catch all exceptions caused by validation and return the message that will be shown in the alert
                    return e.Message;
                }
                catch (Exception ex)
                {
                    MyLog.ErrorFormat("Unexpected exception while validating input for Node Property Plugin {0}. Details: {1}", pair.Key.Name, ex.ToString());
                    // Other exceptions are logged and turned into a generic localized message with
                    // the plugin name inserted.
                    return string.Format(ValteMex.Orion.Core.Strings.Resources.LIBCODE_VB0_68, pair.Key.Name);
                }
            }
            // everything OK
            return null;
        }

        /// <summary>
        /// Calls Update() on all visible plugin controls
        /// NOTE. it should be called only if the Validate() method was called first and returned positive result
        /// </summary>
        /// <returns>false if some unexpected exception occurred, true otherwise</returns>
        public static bool Update()
        {
            var mgr = Instance;
            if (mgr == null || mgr._pluginControls == null || mgr._pluginControls.Count < 1)
            {
                return true;
            }

            var ret = true;
            // Unlike Validate, one failure does not stop the loop; the other plugins still save
            // and the result becomes false.
            foreach (var pair in mgr._pluginControls)
            {
                try
                {
                    if (pair.Key.Visible)
                    {
                        pair.Value.Update();
                    }
                }
                catch (Exception ex)
                {
                    MyLog.ErrorFormat("Unexpected exception while calling Update() for Node Property Plugin {0}. Details: {1}", pair.Key.Name, ex.ToString());
                    // still finish the loop
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the subset of Plugins for the current mode
        /// </summary>
        public static List<NodePropertyPluginWrapper> GetPluginsForCurrentMode()
        {
            
            NodePropertyPluginManager mgr = Instance;
            if (mgr == null || mgr._plugins == null)
            {
                return null;
            }

            var query = mgr._plugins.Where(p => p.Modes.Contains(mgr._currentMode));
            return query.ToList();
        }

        #region static methods for initializing property _plugins

        /// <summary>
        /// Reads the node property plugins declared in the configuration files of the given modules, sorted by their Order.
        /// </summary>
        public static List<NodePropertyPluginWrapper> GetNodePropertyPlugins(IEnumerable<OrionModule> modules)
        {
            // One XmlDocument is reused for every module; each LoadXml replaces its contents.
            var doc = new XmlDocument();
            var plugins = new List<NodePropertyPluginWrapper>();

            foreach (var module in modules)
            {
                TokenSubstitution.LoadXml(doc, GetConfigPath(module));

                // Throws if a module's config has no root element; nothing inside this loop
                // catches that, so the whole read fails.
                var pluginNodes = doc.DocumentElement.SelectNodes("nodePropertyPlugins/nodePropertyPlugin");

                if (pluginNodes.Count != 0)
                {
                    foreach (XmlNode pluginNode in pluginNodes)
                    {
                        // Entries without a control attribute are skipped silently. Every other
                        // listed attribute is required: a missing one makes .Value throw a
                        // NullReferenceException, and that plugin alone is logged and dropped.
                        if (pluginNode.Attributes["control"] != null)
                        {
                            try
                            {
                                // obligatory properties
                                var plugin = new NodePropertyPluginWrapper
                                {
                                    Modes = new List<NodePropertyPluginExecutionMode>(),
                                    State = new Dictionary<string, object>()
                                };

                                plugin.Name = pluginNode.Attributes["name"].Value;
                                plugin.UserControlPath = pluginNode.Attributes["control"].Value;

                                // control path is required and must not be empty
                                if (string.IsNullOrEmpty(plugin.UserControlPath))
                                {
                                    throw new ArgumentException("Plugin UserControlPath is empty");
                                }

                                plugin.Title = pluginNode.Attributes["title"].Value;
                                plugin.Hint = pluginNode.Attributes["hint"].Value;
                                plugin.Order = int.Parse(pluginNode.Attributes["order"].Value);
                                plugin.Visible = bool.Parse(pluginNode.Attributes["visible"].Value);
                                // Comma-separated enum names with the spaces trimmed, e.g. "Add,
                                // Edit" gives two modes. An unknown name makes Enum.Parse throw
                                // and drops the plugin.
                                var modesString = pluginNode.Attributes["modes"].Value.Split(',');
                                foreach (var mode in modesString)
                                {
                                    plugin.Modes.Add((NodePropertyPluginExecutionMode)Enum.Parse(typeof(NodePropertyPluginExecutionMode), mode.Trim()));
                                }

                                plugins.Add(plugin);
                            }
                            catch (Exception ex)
                            {
                                MyLog.ErrorFormat("Failed to load node property plugin for module {0}. Details: {1}", module.Name, ex.ToString());
                            }
                        }
                    }

                    // Sort plugins by their Order.
                    var sortedPlugins = plugins.ToArray().OrderBy(plugin => plugin.Order);
                    plugins.Clear();
                    plugins.AddRange(sortedPlugins);
                }
            }
            return plugins;
        }
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Protected constructor, use static Init method instead
        /// </summary>
        protected NodePropertyPluginManager()
        {
            _plugins = GetNodePropertyPlugins(OrionModuleManager.GetModules());
        }

        protected NodePropertyPluginManager(List<NodePropertyPluginWrapper> plugins)
        {
            _plugins = plugins;
        }

        /// <returns>
        /// The path to a plugin configuration file for the specified module.
        /// </returns>
        private static string GetConfigPath(OrionModule module)
        {
            // With PluginsRootPath "C:\Web\Orion" and module "NPM", this gives
            // "C:\Web\Orion\NPM\NPM.config".
            return string.Format(@"{0}\{1}\{1}.config", PluginsRootPath, module.Name);
        }
        #endregion
    }
}
