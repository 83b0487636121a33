/*
 * Builds the list of resource templates that can be placed on a page, grouped into sorted
 * categories. GetResourcePaths finds each module's Resources folder under /Orion/, and
 * GetAllCategories reads the Resources.config of every subfolder there and groups the folders by
 * title. GetCategoriesForViewType then drops templates whose required interfaces the view type
 * lacks, along with any categories left empty. Every lookup goes through HttpContext.Current, so
 * these methods need an active web request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;
using ValteMex.Logging;

namespace ValteMex.Orion.Web
{
    public static class ResourceTemplateManager
    {
        #region private members
        private static readonly Log myLog = new Log();
        #endregion

        #region public static IEnumerable<ResourceTemplateCategory> GetAllCategories()
        /// <summary>
        /// Categories are keyed by trimmed, lower-cased title, so folders titled "Network" and "
        /// network " share one category. That category's subtitle and position come from whichever
        /// folder is met first. Folders whose config yields no title are logged and skipped.
        /// </summary>
        public static IEnumerable<ResourceTemplateCategory> GetAllCategories()
        {
            Dictionary<string, ResourceTemplateCategory> categories = new Dictionary<string, ResourceTemplateCategory>();

            foreach (string path in GetResourcePaths())
            {
                DirectoryInfo directory = new DirectoryInfo(HttpContext.Current.Server.MapPath(path));
                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    string resConfigURL = string.Format("{0}/{1}/Resources.config", path, subDirectory.Name);
                    ResourceFolderInfo folderObj = ResourceTemplateFolder.ParseResourcesConfig(HttpContext.Current.Server.MapPath(resConfigURL));

                    if (!string.IsNullOrEmpty(folderObj.Title))
                    {
                        if (!categories.ContainsKey(folderObj.Title.Trim().ToLowerInvariant()))
                            categories.Add(folderObj.Title.ToLowerInvariant().Trim(), new ResourceTemplateCategory(folderObj.Title, folderObj.SubTitle, folderObj.Position));

                        categories[folderObj.Title.Trim().ToLowerInvariant()].Add(ResourceTemplateFolder.Create(string.Format("{0}/{1}", path, subDirectory.Name)));
                    }
                    else
                    {
                        myLog.DebugFormat("Found folder \"{0}\" that is not a properly-formatted resource folder.", resConfigURL);
                    }
                }
            }

            // sort our categories list using IComparable<ResourceTemplateCategory> interface implemented on 
            // ResourceTemplateCategory class
            var currentCategories = new ResourceTemplateCategory[categories.Count];
            categories.Values.CopyTo(currentCategories, 0);
            Array.Sort(currentCategories);

            return currentCategories;
        }
        #endregion

        #region public static IEnumerable<ResourceTemplateCategory> GetCategoriesForViewType(string viewType)
        public static IEnumerable<ResourceTemplateCategory> GetCategoriesForViewType(string viewType)
        {
            return GetCategoriesForViewType(viewType, true);
        }
        #endregion

        #region public static IEnumerable<ResourceTemplateCategory> GetCategoriesForViewType(string viewType, bool includeSupported)
        /// <summary>
        /// includeSupported selects the view type's supported interfaces; otherwise only its
        /// required interfaces are used. A null or empty viewType throws ArgumentNullException, and
        /// an unknown one throws ArgumentException.
        /// </summary>
        public static IEnumerable<ResourceTemplateCategory> GetCategoriesForViewType(string viewType, bool includeSupported)
        {
            if (string.IsNullOrEmpty(viewType))
                throw new ArgumentNullException("viewType");

            if (!ViewManager.ViewTypeExists(viewType))
                throw new ArgumentException(string.Format("View type {0} does not exist.", viewType));

            // get all available categories that could be added
            List<ResourceTemplateCategory> categories = new List<ResourceTemplateCategory>(GetAllCategories());

            List<Type> viewInterfaces;
            if (includeSupported)
            {
                viewInterfaces = new List<Type>(ViewManager.GetSupportedInterfacesForViewType(viewType));
            }
            else
            {
                viewInterfaces = new List<Type>(ViewManager.GetRequireInterfacesForViewType(viewType));
            }

            // find templates that implement this interface
            List<ResourceTemplateCategory> categoriesWithNoSupportedResources = new List<ResourceTemplateCategory>();

            foreach (ResourceTemplateCategory category in categories)
            {
                // Templates are collected first and removed afterwards so that no collection
                // changes while it is being enumerated; empty categories are handled the same way
                // below.
                List<ResourceTemplate> templatesToBeRemoved = new List<ResourceTemplate>();
                foreach (ResourceTemplate template in category.ResourceTemplates)
                {
                    if (!IsSupported(template, viewInterfaces))
                    {
                        templatesToBeRemoved.Add(template);
                    }
                }

                foreach (ResourceTemplate template in templatesToBeRemoved)
                {
                    category.ResourceTemplates.Remove(template);
                }

                if (category.ResourceTemplates.Count == 0)
                {
                    categoriesWithNoSupportedResources.Add(category);
                }
            }

            foreach (ResourceTemplateCategory category in categoriesWithNoSupportedResources)
            {
                categories.Remove(category);
            }

            return categories;            
        }
        #endregion

        #region public static ResourceTemplate CreateFromVirtualPath(string vPath)
        /// <summary>
        /// Chooses the loader from the file extension, ignoring case: "Summary.ASCX" goes to
        /// CreateASCX and "x.template" to CreateXmlTemplate. Any other suffix throws
        /// ArgumentException.
        /// </summary>
        public static ResourceTemplate CreateFromVirtualPath(string vPath)
        {
            if (vPath.EndsWith(".ascx", StringComparison.InvariantCultureIgnoreCase))
                return ResourceTemplate.CreateASCX(vPath);
            else if (vPath.EndsWith(".template", StringComparison.InvariantCultureIgnoreCase))
                return ResourceTemplate.CreateXmlTemplate(vPath);
            throw new ArgumentException(string.Format("Virtual path \"{0}\" does not refer to a valid resource file.", vPath));
        }
        #endregion

        #region private static bool IsSupported(ResourceTemplate template, ICollection<Type> viewInterfaces)
        /// <summary>
        /// A template is kept only when every interface it requires appears in the view's list; a
        /// template that requires none always passes.
        /// </summary>
        private static bool IsSupported(ResourceTemplate template, ICollection<Type> viewInterfaces)
        {
            foreach (Type type in template.RequiredInterfaces)
            {
                if (!viewInterfaces.Contains(type))
                    return false;
            }
            return true;
        }
        #endregion
            
        #region private static IEnumerable<string> GetResourcePaths()
        /// <summary>
        /// Checks each module's physical folder /Orion/&lt;module&gt;/Resources and returns a
        /// virtual path with a trailing slash, such as "/Orion/X/Resources/", only for modules
        /// where that folder exists.
        /// </summary>
        private static IEnumerable<string> GetResourcePaths()
        {
            List<string> resourcePaths = new List<string>();

            string path = HttpContext.Current.Server.MapPath("/Orion/");
            foreach (OrionModule orionModule in OrionModuleManager.GetModules())
            {
                DirectoryInfo resourceDir = new DirectoryInfo(Path.Combine(Path.Combine(path, orionModule.Name), "Resources"));
                if (resourceDir.Exists)
                {
                    string virtualPath = string.Format("/Orion/{0}/{1}/", orionModule.Name, resourceDir.Name);
                    resourcePaths.Add(virtualPath);
                }
            }
            return resourcePaths;
        }
        #endregion
    }
}
