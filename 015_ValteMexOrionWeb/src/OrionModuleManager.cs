using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Internationalization.Exceptions;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Web.Charting;
using ValteMex.Orion.Web.SiteMaps;
using ValteMex.Orion.Web.UI;
using ValteMex.Orion.Web.UI.Localizer;
using ValteMex.Orion.Web.UI.StatusIcons;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Central place for managing Orion modules.  
    /// </summary>
    public class OrionModuleManager
    {
        private static Log _log = new Log();

        private static Dictionary<string, OrionModule> _modules
            = new Dictionary<string, OrionModule>(StringComparer.OrdinalIgnoreCase);

        private static bool _initialized;
        private static ProfilePluginCollection _profilePlugins;
        private static PropertyInfoCollection _allUserPropertyInfo;

        private static string _rootPath;

        internal static string applicationName;

        private const string _RESOURCE_PATH_FORMAT =
            @"[/|\\]{0}[/|\\](.*)[/|\\]Resources[/|\\]";
        /// <summary>
        /// Group 1 is the greedy text between "Orion" and the last "Resources" segment. For
        /// example, "/Orion/NPM/Resources/x.ascx" gives "NPM", but
        /// "/Orion/A/Resources/B/Resources/" gives "A/Resources/B", which matches no module.
        /// </summary>
        static readonly Regex _regexp =
            new Regex(string.Format(_RESOURCE_PATH_FORMAT, "Orion"),
                      RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);


        /// <summary>
        /// Returns a collection of all the installed profile property plug-ins.
        /// 
        /// NOTE:  This collection is NOT filtered based on whether or not the modules are enabled!
        /// </summary>
        public static ProfilePluginCollection ProfilePlugins
        {
            get { return _profilePlugins; }
        }

        /// <summary>
        /// Returns whether or not the module manager has successfully initialized.
        /// By it's nature, will only return false very early in the application's startup.
        /// </summary>
        public static bool IsInitialized
        {
            get { return _initialized; }
        }

        /// <summary>
        /// Simplified initialization that assumes Orion is located at /Orion within the web server
        /// IIS specific -- uses HttpContext.Current.Server
        /// </summary>
        public static void Initialize()
        {
            string directory = HttpContext.Current.Server.MapPath("/Orion");
            Initialize(directory, String.Empty);
        }

        /// <summary>
        /// <param name="orionDirectory">The full path to the Orion directory</param>
        /// <param name="appName">Change the name of the application - optional</param>
        /// </summary>
        public static void Initialize(string orionDirectory, string appName)
        {
            _log.DebugFormat("OrionModuleManager running from AppDomain {0}, with base directory {1}", AppDomain.CurrentDomain.FriendlyName, AppDomain.CurrentDomain.BaseDirectory);

            _rootPath = orionDirectory;
            applicationName = appName;

            // initialize modules
            InitModules();

            // initialize profile plugins
            // these are managed as a special case
            InitProfilePlugins();

            // initialize view types
            InitViewTypes();

            // initialize the net object type factory
            InitNetObjectTypeFactory();

            // initialize the status icon provider
            InitStatusIconProvider();

            // initialize the chart info factory plugin manager
            InitChartInfoFactoryPluginManager();

            // initialize the site map manager
            InitSiteMapManager();

            ResourceHostManager.Initialize();

            InitWebFileLocator();

            // This is set only after every step succeeds. An exception in any step leaves
            // IsInitialized false.
            _initialized = true;
        }

        public static string GetTitle(string moduleID)
        {
            // The indexer throws KeyNotFoundException for an unknown ID, unlike GetModule, which
            // returns null. The lookup ignores case.
            return _modules[moduleID].Title;
        }

        protected static void BusinessLayerExceptionHandler(Exception ex)
        {
            _log.Error(ex);
        }

        /// <summary>
        /// Returns the installed Orion modules and removes the ones that are not installed.
        /// </summary>
        public static IEnumerable<OrionModule> GetModules()
        {
            IList<OrionModule> installedModules = new List<OrionModule>();
            IList<string> notInstalledModules = new List<string>();
            bool isInstalled = false;
            // Enabled is changed inside the loop, but removal waits for the second loop. Removing
            // from a Dictionary while enumerating it throws InvalidOperationException.
            foreach (KeyValuePair<string, OrionModule> selectedModule in _modules)
            {
                isInstalled = ModulesCollector.IsModuleInstalled(selectedModule.Value.ShortTitle);
                if (isInstalled)
                {
                    installedModules.Add(selectedModule.Value);
                    continue;
                }
                
                _modules[selectedModule.Key].Enabled = false;
                notInstalledModules.Add(selectedModule.Key);
            }
            // This removal is permanent for the AppDomain. Later GetModule calls return null for
            // these names, and GetTitle throws for them.
            if (notInstalledModules.Count > 0)
            {
                var remainingModules = new Dictionary<string, OrionModule>(_modules, StringComparer.OrdinalIgnoreCase);
                foreach (string modulename in notInstalledModules)
                    remainingModules.Remove(modulename);
                _modules = remainingModules;
            }
                         
            return installedModules;
        }

        /// <summary>
        /// Returns whether or not there are any configuration pages, regardless of security 
        /// and whether or not the module is even enabled for that matter.
        /// </summary>
        /// <param name="moduleID">an Orion module ID</param>
        public static bool HasConfigPages(string moduleID)
        {
            IList<ConfigPage> confPages = GetConfigPagesByModule(moduleID);
            return (confPages != null) && (confPages.Count != 0);
        }

        /// <summary>
        /// Retrieves an Orion module with a specified ID, or null if not found
        /// </summary>
        public static OrionModule GetModule(string name)
        {
            OrionModule module = null;
            // The guard is needed because TryGetValue throws on a null key. Null and empty names
            // both return null.
            if (!String.IsNullOrEmpty(name))
                _modules.TryGetValue(name, out module);
            return module;
        }

        /// <summary>
        /// Checks if module with given name is installed. Shortname of the product should be supplied.
        /// </summary>
        public static bool IsInstalled(string moduleName)
        {
            return ModulesCollector.IsModuleInstalled(moduleName);
        }

        /// <summary>
        /// Checks if the module of the given name exists and if it does whether or not its
        /// version is the same or greater than the version provided.
        /// </summary>
        public static bool IsModuleVersionAtLeast(string name, string version)
        {
            // new Version throws on a null or malformed string before any module lookup happens.
            return IsModuleVersionAtLeast(name, new Version(version));
        }

        /// <summary>
        /// Checks if the module of the given name exists and if it does whether or not its
        /// version is the same or greater than the version provided.
        /// </summary>
        public static bool IsModuleVersionAtLeast(string name, Version version)
        {
            bool result = false;
            OrionModule module = GetModule(name);
            // An unknown module, a module without a version element, or a null version argument
            // all give false.
            if (module != null && module.Version != null && version != null)
                result = module.Version >= version;
            return result;
        }

        public static PropertyInfoCollection GetUserPropertyInfo()
        {
            return _allUserPropertyInfo;
        }

        public static PropertyInfoCollection GetModuleUserPropertyInfo(string moduleID)
        {
            List<PropertyInfo> list = new List<PropertyInfo>();
            foreach (PropertyInfo info in _allUserPropertyInfo)
            {
                if (info.ModuleID.Equals(moduleID, StringComparison.InvariantCultureIgnoreCase))
                {
                    list.Add(info);
                }
            }
            return new PropertyInfoCollection(list);
        }

        public static PropertyInfo GetPropertyInfo(string propertyName)
        {
            foreach (PropertyInfo info in _allUserPropertyInfo)
            {
                // This matches "ModuleID.Name" exactly and is case-sensitive, so "Mod.Prop" and
                // "mod.prop" differ. In contrast, GetModuleUserPropertyInfo ignores case.
                if (propertyName == String.Format("{0}.{1}", info.ModuleID, info.Name))
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets config pages by module.
        /// </summary>
        /// <param name="moduleID">The module ID.</param>
        /// <returns></returns>
        public static IList<ConfigPage> GetConfigPagesByModule(string moduleID)
        {
            // This throws KeyNotFoundException for an unknown module ID, so HasConfigPages throws
            // as well rather than returning false.
            return _modules[moduleID].ConfigPages;
        }

        /// <summary>
        /// Enumerates all stylesheets that should be universally available to all user control resource hosts
        /// </summary>
        public static IEnumerable<string> GetGlobalStylesheets()
        {
            // This is lazy and reads the map at enumeration time. It includes disabled modules
            // that are still in the map, because Enabled is not checked.
            foreach (OrionModule module in _modules.Values)
                foreach (string css in module.GlobalStylesheets)
                    yield return css;
        }

        /// <summary>
        /// Gets the report types.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<ReportType> GetReportTypes()
        {
            foreach (var module in _modules.Values)
                foreach (ReportType reportType in module.ReportTypes)
                    yield return reportType;
        }

        /// <summary>
        /// Gets the URL redirects dictionary, 
        /// where the key is the original URL to be redirected,
        /// and the value is the new redirect destination
        /// </summary>
        /// <returns></returns>
        public static IDictionary<string, string> GetUrlRedirects()
        {
            var redirects =
                new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // When two modules redirect the same URL, compared ignoring case, whichever module is
            // enumerated last wins.
            foreach (var module in _modules.Values)
                foreach (KeyValuePair<string, string> redirect in module.UrlRedirects)
                    redirects[redirect.Key] = redirect.Value;

            return redirects;
        }

        /// <summary>
        /// Gets the node details title decorators.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<string> GetNodeDetailsTitleDecorators()
        {
            foreach (var module in _modules.Values)
                foreach (string dec in module.NodeDetailsTitleDecorators)
                    yield return dec;
        }

        /// <summary>
        /// Gets the installed modules version string.
        /// </summary>
        /// <returns></returns>
        public static string GetInstalledModulesVersionString()
        {
            // The string is cached in application state for all requests. A null result returns
            // the default without caching, so the next call retries.
            string result = HttpContext.Current.Application["OrionModuleManager-InstalledModulesVersionString"] as string;

            if (string.IsNullOrEmpty(result))
            {
                result = InternalGetInstalledModulesVersionString();
                if (result == null)
                {
                    _log.Warn("Unable to load version string.  Returning default for now.");
                    return "ValteMex Orion";
                }
                _log.DebugFormat("Adding Installed Modules Version String to cache: {0}", result);
                HttpContext.Current.Application["OrionModuleManager-InstalledModulesVersionString"] = result;
            }

            return result;
        }

        /// <summary>
        /// Gets the core configuration.
        /// </summary>
        /// <returns></returns>
        public static XDocument GetCoreConfiguration()
        {
            string coreConfigFile = _rootPath + @"\orion.config";
            XDocument doc = TokenSubstitution.LoadXDoc(coreConfigFile);
            
            // The file is assumed to sit at "<root>\orion.config". A null document is turned into
            // a FileNotFoundException.
            if (doc == null)
                throw new FileNotFoundException("Orion Core configuration file not found.");

            return doc;
        }

        /// <summary>
        /// Retrieves and then assembles the Version String for installed modules.
        /// Returns null if the version information cannot be retrieved.
        /// </summary>
        /// <returns></returns>
        private static string InternalGetInstalledModulesVersionString()
        {
            try
            {
                List<ModuleInfo> installedModuleList;
                // The list is copied out before the proxy is disposed. Nothing below uses the
                // service.
                using (var service = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                    installedModuleList = service.GetInstalledModules();

                var versionList = new List<string>(installedModuleList.Count);


                _log.Debug("Getting installed modules version string");
                // determine what version information to load depending on what has been installed
                foreach (ModuleInfo moduleInfo in installedModuleList)
                {
                    _log.DebugFormat(
                        "Getting info for module ProductTag: {0}, ProductName: {1}, ProductShortName: {2}, Version: {3}",
                        moduleInfo.ProductTag, moduleInfo.ProductName, moduleInfo.ProductShortName,
                        moduleInfo.Version);
                    string productName = moduleInfo.ProductShortName;
                    // core uses its full product name
                    if (moduleInfo.ProductTag.Equals("Orion", StringComparison.OrdinalIgnoreCase))
                        productName = moduleInfo.ProductName;

                    var hotfixVerString = !moduleInfo.HotfixVersionNumber.HasValue
                        ? string.Empty
                        : "SP" + moduleInfo.HotfixVersionNumber;

                    versionList.Add(string.Format("{0} {1} {2}", productName, moduleInfo.Version, hotfixVerString)
                        .Trim());
                }
                // Each module adds "name version SPn", trimmed when there is no hotfix. For
                // example, short name "ABC", version 1.2 and hotfix 3 give "ValteMex ABC 1.2 SP3".
                // With no modules the result is "ValteMex " with a trailing space. That string is
                // non-empty, so it is cached.
                return "ValteMex " + string.Join(", ", versionList.ToArray());
            }
            catch
            {
                return null;
            }
        }

        internal static bool isResourceAllowed(string resourceHostPath)
        {
            Match match = _regexp.Match(resourceHostPath);
            // A resource is allowed only if its module folder is still in the map and enabled. A
            // module removed by GetModules, or one that is not installed, is refused.
            return match.Success &&
                   _modules.ContainsKey(match.Groups[1].Value) && _modules[match.Groups[1].Value].Enabled;
        }

        /// <summary>
        /// <see cref="TokenSubstitution.LoadXml"/>
        /// </summary>
        private static bool LoadXmlFileViaTokenSubstitution(
            XmlDocument document, string configFilePath, 
            string directoryName, bool logAsError)
        {
            Action<string, Exception> logHandler;
            if (logAsError)
                logHandler = delegate(string text, Exception ex) { _log.Error(text, ex); };
            else
                logHandler = delegate(string text, Exception ex) { _log.Warn(text, ex); };

            // A folder without a matching config file is skipped silently. Only translation and
            // parse failures are logged.
            if (!File.Exists(configFilePath))
                return false;

            try
            {
                TokenSubstitution.LoadXml(document, configFilePath);
                return true;
            }
            catch (TokenSubstException ex)
            {
                string message = "Cannot translate configuration file " + configFilePath
                    + " for module " + directoryName;

                logHandler(message, ex);
                return false;
            }
            catch (Exception ex)
            {
                string message = "Cannot parse configuration file " + configFilePath
                    + " for module " + directoryName;

                logHandler(message, ex);
                return false;
            }
        }

        /// <summary>
        /// Only checks to see that module is not explictly disabled,
        /// that way it can be used in some earlier intializers; plus should be sooner in general
        /// </summary>
        private static bool IsModuleEnabled(string moduleName)
        {
            OrionModule module;
            // Names never added by InitModules count as disabled. This is why folders without a
            // valid config are skipped by every later pass.
            if (!_modules.TryGetValue(moduleName, out module))
                return false;

            return module.Enabled;
        }

        private static void InitModules()
        {
            // One counter is shared by all modules and passed by ref. Any value AdminLink.Create
            // assigns carries on across links and across modules in directory order. ToList runs
            // the Select now, while the counter is live.
            int modulesStartAdminLinkOrder = 1000000;

            // for each directory that has an associated config file
            foreach (string directoryPath in Directory.GetDirectories(_rootPath))
            {
                var directory = new DirectoryInfo(directoryPath);

                XmlDocument doc = new XmlDocument();
                // The config file must be named after its folder. For example, "<root>\ABC" needs
                // "<root>\ABC\ABC.config".
                string configFilePath = directoryPath + @"\" + directory.Name + ".config";

                // Errors are logged at error level on this first pass. Later passes over the same
                // files only warn, so a bad file is not reported as an error again.
                if (LoadXmlFileViaTokenSubstitution(doc, configFilePath, directory.Name, true))
                {
                    OrionModule module = new OrionModule(configFilePath);

                    // the module name is the root directory name
                    module.Name = directory.Name;

                    XmlNode moduleTitleNode = doc.SelectSingleNode("configuration/moduleTitle");
                    // moduleTitle is required. Without it this line throws a
                    // NullReferenceException that escapes InitModules and stops Initialize. The
                    // same holds for homePage, configPages and every attribute read through .Value
                    // below.
                    module.Title = moduleTitleNode.InnerText;

                    XmlNode versionNode = doc.SelectSingleNode("configuration/version");
                    if (versionNode != null)
                        module.Version = new Version(versionNode.InnerText);
                    XmlNode shortTitleNode = doc.SelectSingleNode("configuration/shortTitle");
                    if (shortTitleNode != null)
                        module.ShortTitle = shortTitleNode.InnerText;
                    else
                        module.ShortTitle = directory.Name;
                   
                    XmlNode prodShortName = doc.SelectSingleNode("configuration/displayShortName");
                    if (prodShortName != null)
                        module.ProductShortName = prodShortName.InnerText;
                    else
                        module.ProductShortName = module.ShortTitle;

                    /* IPSLAMGR was previously mapped to 3.0 or 3.1 VoIP */
                    if (module.ShortTitle.Equals("VoIP", StringComparison.OrdinalIgnoreCase))
                    {
                        if (module.Version == new Version(3, 0) || module.Version == new Version(3, 1))
                            module.ProductShortName = "IPSLAMGR";
                    }
                    
                    XmlNode homePageNode = doc.SelectSingleNode("configuration/homePage");
                    module.HomePage = ((XmlElement)homePageNode).GetAttribute("pagePath");

                    module.AdminLinks = doc.SelectNodes("configuration/adminLinks/adminLink")
                        .OfType<XmlElement>()
                        .Select(elt => AdminLink.Create(elt, ref modulesStartAdminLinkOrder))
                        .ToList();

                    module.GlobalStylesheets = new List<string>();
                    XmlNodeList stylesheetNodes = doc.SelectNodes("configuration/stylesheets/add");
                    foreach (XmlElement elt in stylesheetNodes)
                        module.GlobalStylesheets.Add(elt.Attributes["path"].Value);

                    module.ReportTypes = doc.SelectNodes("configuration/reportTypes/reportType")
                        .OfType<XmlElement>()
                        .Select(elt => new ReportType
                        {
                            TypeDescriptionPrefix = elt.Attributes["typeDescriptionPrefix"].Value,
                            SchemaFile = elt.Attributes["schemaFile"].Value,
                            ConfigFile = elt.Attributes["configFile"].Value
                        }).ToList();

                    // A single config that lists the same originalUrl twice makes ToDictionary
                    // throw an ArgumentException.
                    module.UrlRedirects = doc.SelectNodes("configuration/urlRedirects/urlRedirect")
                        .OfType<XmlElement>()
                        .Select(elt => new
                                       {
                                           OriginalUrl = elt.Attributes["originalUrl"].Value,
                                           RedirectUrl = elt.Attributes["redirectUrl"].Value
                                       })
                        .ToDictionary(x => x.OriginalUrl, x => x.RedirectUrl);

                    XmlNode configPagesNode = doc.SelectSingleNode("configuration/configPages");

                    // get default attribute of configPages
                    XmlAttribute defaultPage = configPagesNode.Attributes["defaultPage"];
                    if (defaultPage != null)
                        module.DefaultConfigPage = defaultPage.Value;

                    // get title attribute of configPages
                    XmlAttribute defaultPageTitle = configPagesNode.Attributes["title"];
                    if (defaultPageTitle != null)
                        module.DefaultConfigPageTitle = defaultPageTitle.Value;

                    module.ConfigPages = configPagesNode.SelectNodes("page")
                        .OfType<XmlElement>()
                        .Select(elt => new ConfigPage(
                                           elt.Attributes["title"].Value,
                                           elt.Attributes["path"].Value,
                                           elt.Attributes["description"] != null ? elt.Attributes["description"].Value : string.Empty)
                        ).ToList();


                    module.NodeDetailsTitleDecorators = doc
                        .SelectNodes("configuration/nodeDetailsTitleDecorators/add")
                        .OfType<XmlElement>()
                        .Select(elt => elt.Attributes["path"].Value)
                        .ToList();

                    // Determine if module has been installed
                    module.Enabled = ModulesCollector.IsModuleInstalled(module.ShortTitle);

                    if (!module.Enabled)
                        _log.DebugFormat("Module {0} added to list but was disabled!", module.Name);

                    // save off module in map
                    _modules[module.Name] = module;
                }
            }
        }

        private static void InitProfilePlugins()
        {
            // seed lists that will eventually create our collections
            List<IProfilePlugin> tempPluginList = new List<IProfilePlugin>();
            List<PropertyInfo> tempPropertyInfo = new List<PropertyInfo>();

            // for each directory that has an associated config file
            foreach (string directoryPath in Directory.GetDirectories(_rootPath))
            {
                DirectoryInfo directory = new DirectoryInfo(directoryPath);

                string configFilePath = directoryPath + @"\" + directory.Name + ".config";

                // Folders without a loaded module, and disabled modules, are skipped. Their config
                // is read again here rather than reused from InitModules.
                if (IsModuleEnabled(directory.Name))
                {
                    XmlDocument doc = new XmlDocument();
                    if (LoadXmlFileViaTokenSubstitution(doc, configFilePath, directory.Name, false))
                        InitProfilePlugin(directory.Name, doc, tempPluginList, tempPropertyInfo);
                }
            }

            // now that the lists of PropertyInfo and IProfilePlugin instances have been
            // built, we create their respective collections
            _profilePlugins = new ProfilePluginCollection(tempPluginList);
            _allUserPropertyInfo = new PropertyInfoCollection(tempPropertyInfo);
        }

        private static void InitProfilePlugin(string name, XmlDocument doc, IList<IProfilePlugin> list,
            IList<PropertyInfo> propertyInfos)
        {
            _log.InfoFormat("Initializing profile properties for {0}.", name);

            try
            {
                // get the orionUserProperties node
                XmlNode profilePluginsNode =
                    doc.SelectSingleNode("configuration/orionUserProperties");

                _log.Debug("Obtained properties node.");

                // get the type attribute
                string typeName = profilePluginsNode.Attributes["type"].Value;

                _log.DebugFormat("Obtained type name: {0}.", typeName);

                // get the type
                Type type = Type.GetType(typeName, true);

                _log.DebugFormat("Obtained type: {0}.", type);

                // create a type instance
                IProfilePlugin plugin =
                    (IProfilePlugin)Activator.CreateInstance(type);

                _log.Debug("Instantiated plug-in instance.");

                // initialize the plugin
                plugin.Initialize(profilePluginsNode);

                _log.Debug("Initialized plug-in.");

                // add it to the plugin list
                list.Add(plugin);

                // add all the property infos to the collection
                foreach (XmlNode node in profilePluginsNode.SelectNodes("property"))
                {
                    try
                    {
                        string propertyName = node.Attributes["name"].Value;
                        string friendlyName = node.Attributes["friendlyName"].Value;
                        string controlPath = node.Attributes["controlPath"].Value;
                        string desc = node.Attributes["desc"].Value;
                        // "default" is optional and falls back to empty. The other four attributes
                        // are required for the property to be kept.
                        string defaultValue = GetAttribute(node, "default", string.Empty);

                        propertyInfos.Add(
                            new PropertyInfo(propertyName, plugin.ModuleID, friendlyName, controlPath, desc, defaultValue));
                    }
                    catch (Exception e)
                    {
                        _log.DebugFormat(
                            "Failure parsing PropertyInfo for module {0}: {1}",
                            plugin.ModuleID, e);
                    }
                }
            }
            catch (Exception e)
            {
                _log.DebugFormat(
                    "Caught exception during initialization of profile properties for module {0}: {1}",
                    name, e);
            }
        }

        private static string GetAttribute(XmlNode node, string attributeName, string defaultValue)
        {
            XmlAttribute attribute = node.Attributes[attributeName];

            return attribute == null ? defaultValue : attribute.Value;
        }

        private static void InitViewTypes()
        {
            // The core configuration is registered under "orion" before the modules. A missing
            // orion.config throws here and stops Initialize.
            ViewManager.InitializeModule("orion", GetCoreConfiguration().ToXmlDocument());

            // load all of the modules
            ProcessModuleConfigs(ViewManager.InitializeModule);
        }

        private static void InitNetObjectTypeFactory()
        {
            // load all of the modules
            ProcessModuleConfigs(NetObjectFactory.InitializeModule);
        }

        private static void InitStatusIconProvider()
        {
            // load all of the modules
            ProcessModuleConfigs(StatusIconProvider.InitializeModule);
        }

        private static void InitChartInfoFactoryPluginManager()
        {
            // load all of the modules
            ProcessModuleConfigs(ChartInfoFactoryPluginManager.InitializeModule);
        }

        private static void InitSiteMapManager()
        {
            // load all of the modules
            ProcessModuleConfigs(SiteMapConfigurationManager.Instance.LoadModuleConfig);
        }

        private static void InitWebFileLocator()
        {
            XmlDocument document = new XmlDocument();
            // Unlike module configs, this load is not guarded. A missing or unparsable
            // orion.config throws here.
            TokenSubstitution.LoadXml(document, _rootPath + @"\orion.config");

            WebFileLocator.Instance.Initialize("orion", document);

            ProcessModuleConfigs(WebFileLocator.Instance.Initialize);
        }

        private static void ProcessModuleConfigs(
            Action<string, XmlDocument> action)
        {
            // for each directory that has an associated config file
            foreach (string directoryPath in Directory.GetDirectories(_rootPath))
            {
                DirectoryInfo directory = new DirectoryInfo(directoryPath);

                string configFilePath = directoryPath + @"\" + directory.Name + ".config";

                // Only enabled modules with a config that loads reach the action. Each pass reads
                // and parses the file from disk again.
                if (IsModuleEnabled(directory.Name))
                {
                    XmlDocument doc = new XmlDocument();
                    if (LoadXmlFileViaTokenSubstitution(doc, configFilePath, directory.Name, false))
                        action(directory.Name, doc);
                }
            }
        }
    }
}
