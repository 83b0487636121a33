/*
 * Resolves a module's resource file name to a virtual path that exists. Modules register folder
 * lists per resource type, from XML or directly, and GetPath returns the first candidate the
 * checker accepts. For CSS and JavaScript the candidates are each folder plus the name. For other
 * types, locale-specific variants in every folder come before the plain names. The existence
 * checker and the locale source are delegates that can be injected; the defaults use MapPath with
 * File.Exists and LocaleConfiguration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.UI.Localizer
{
    internal class WebFileLocator
    {
        private static readonly Log log = new Log();
        
        /// <summary>
        /// Created lazily by Instance without a lock.
        /// </summary>
        private static WebFileLocator locatorInstance = null;
        private readonly Func<string, bool> DelegateCheckPhysicalPath;
        private readonly Func<string[]> DelegateGetLocales;

        public WebFileLocator() : this(null, null) { }

        public WebFileLocator(Func<string, bool> checker, Func<string[]> locales)
        {
            DelegateCheckPhysicalPath = checker ?? CheckPathExistense;
            DelegateGetLocales = locales ?? (() => LocaleConfiguration.LocaleSearchPattern());
            // Module names are matched ignoring case.
            PathCache = new Dictionary<string, ModuleData>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// GetPaths returns null for resource types other than the three listed, and also returns
        /// null for a list that was never assigned.
        /// </summary>
        public struct ModuleData
        {
            public string ModuleName;
            public List<string> JsPaths;
            public List<string> CssPaths;
            public List<string> ImagePaths;

            public List<string> GetPaths(PathFinder.ResourceType type)
            {
                switch (type)
                {
                    case PathFinder.ResourceType.CascadingStyleSheet: return CssPaths;
                    case PathFinder.ResourceType.JavaScript: return JsPaths;
                    case PathFinder.ResourceType.Image: return ImagePaths;
                    default: return null;
                }
            }
        }

        public enum ResourcePath { Folder, File }
        
        private Dictionary<string, ModuleData> PathCache { get; set; }

        public static WebFileLocator Instance
        {
            get
            {
                if (locatorInstance == null) { locatorInstance = new WebFileLocator(); }
                return locatorInstance;
            }
        }

        /// <summary>
        /// Backslashes become slashes and the separator at the join is collapsed, so ("a\\b/",
        /// "/c.png") gives "a/b/c.png". A null part becomes empty, so (null, "x") gives "/x".
        /// </summary>
        internal static string CombinePath(string head, string tail)
        {
            head = head != null ? head.Replace('\\', '/').TrimEnd('/') : string.Empty;
            tail = tail != null ? tail.Replace('\\', '/').TrimStart('/') : string.Empty;
            return head + '/' + tail;
        }

        public string GetPath(string module, string resource)
        {
            if (module == null) { throw new ArgumentNullException("module"); }
            if (resource == null) { throw new ArgumentNullException("resource"); }

            var paths = FilterPathsByModuleAndType(module, resource);

            // Candidates are checked lazily and the search stops at the first match. If none
            // exists, or the module is unknown, the result is null.
            return paths.FirstOrDefault(DelegateCheckPhysicalPath);
        }

        /// <summary>
        /// Returns the first registered folder joined with the resource without checking that the
        /// file exists, or null if the module is unknown or has no folders of that type.
        /// </summary>
        internal string GetFirstNonMatchingFile(string module, string resource)
        {
            ModuleData moduleData;
            if (string.IsNullOrEmpty(module) || !PathCache.TryGetValue(module, out moduleData)) { return null; }

            var paths = moduleData.GetPaths(PathFinder.GetResourceType(resource));
            if (paths == null || paths.Count < 1) { return null; }
            return CombinePath(paths[0], resource);
        }

        private static bool CheckPathExistense(string path)
        {
            // The default checker needs a current HttpContext.
            var serverPath = HttpContext.Current.Server.MapPath(path);
            return File.Exists(serverPath);
        }

        public void Initialize(string module, XmlDocument xmlDoc)
        {
            log.DebugFormat("Processing module data '{0}' for registered file paths", module);
            // A null module throws here, before the try.
            module = module.Trim();
            try
            {
                var newModuleData = new ModuleData
                                        {
                                            ModuleName = module,
                                            CssPaths = GetPathsForType("css", xmlDoc),
                                            JsPaths = GetPathsForType("js", xmlDoc),
                                            ImagePaths = GetPathsForType("images", xmlDoc),
                                        };
                
                // Registering the same module again replaces its earlier data.
                Initialize(module, newModuleData);
            }
            catch (Exception ex)
            {
                log.ErrorFormat(
                    "Error processing module {0} configuration file. See exception for details: {1}", module, ex);
            }
        }

        public void Initialize(string module, ModuleData data)
        {
            if (string.IsNullOrEmpty(module))
                throw new ArgumentException("Module name must not be empty");
            PathCache[module] = data;
        }

        private static List<string> GetPathsForType(string ext, XmlDocument xmlDoc)
        {
            var paths = new List<string>();
            var pathQuery = string.Format("/configuration/webFilePaths/{0}/path/@location", ext);
            log.DebugFormat("xquery for paths for {0}: {1}", ext, pathQuery);
            var nodes = xmlDoc.SelectNodes(pathQuery);
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    // Stored paths are lower-cased and trimmed.
                    paths.Add(node.Value.ToLower().Trim());
                }
            }
            foreach (var path in paths)
            {
                log.DebugFormat("\tpath: {0}", path);
            }
            return paths;
        }

        /// <summary>
        /// With locales A, B reversed to B, A and path "img/x.png", this yields B/img/x.png,
        /// A/img/x.png, img/B/x.png and img/A/x.png. The caller reverses that, so the original
        /// locale order returns and the locale nearest the file is tried first.
        /// </summary>
        private static IEnumerable<string> GetAllCombinations(string path, string[] localesReverseOrder)
        {
            foreach (var locale in localesReverseOrder)
            {
                yield return CombinePath(locale, path);
            }

            // test the directory locales
            char[] sep = { '/', '\\' };
            int loc = path.IndexOfAny(sep);

            // A leading separator is skipped so no locale is inserted before the root.
            if (loc == 0) { loc = path.IndexOfAny(sep, 1); }

            while (loc >= 0)
            {
                foreach (var locale in localesReverseOrder)
                {
                    yield return CombinePath(CombinePath(path.Substring(0, loc), locale), path.Substring(loc + 1));
                }

                loc = path.IndexOfAny(sep, loc + 1);
            }
        }
        
        internal IEnumerable<string> FilterPathsByModuleAndType(string module, string resource)
        {
            ModuleData moduleData;
            // Unknown or empty module names yield nothing, so GetPath returns null.
            if (string.IsNullOrEmpty(module) || !PathCache.TryGetValue(module, out moduleData)) { yield break; }

            var type = PathFinder.GetResourceType(resource);

            var paths = moduleData.GetPaths(type);
            if (paths == null) { yield break; }

            if (type == PathFinder.ResourceType.CascadingStyleSheet || type == PathFinder.ResourceType.JavaScript)
            {
                // for css and js, skip the culture phase.
                foreach (var item in paths)
                {
                    yield return CombinePath(item, resource);
                }
                yield break;
            }

            // Locales are read again each time the sequence is enumerated.
            var localesReverseOrder = DelegateGetLocales().Reverse().ToArray();

            // creates a sequence of all combinations of culture tokens and possible path locations in reverse order
            var combinationsOfLocalesAndPaths = GetAllCombinations(resource, localesReverseOrder).Reverse().ToArray();

            // Every folder's localized candidates come before any plain path, so a localized file
            // in a later folder wins over a plain file in the first folder.
            foreach (var searchPath in paths)
            {
                foreach (var item in combinationsOfLocalesAndPaths)
                {
                    yield return CombinePath(searchPath, item);
                }
            }

            foreach (var item in paths)
            {
                yield return CombinePath(item, resource);
            }
        }
    }
}
