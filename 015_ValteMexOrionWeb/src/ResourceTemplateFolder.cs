/*
 * Represents a web folder of resource templates. Create returns one shared instance for each
 * folder path and UI culture, building it on first request. The constructor accepts only folders
 * that contain a Resources.config file, and takes the folder Title from that file.
 * ResourceTemplates reads the folder from disk on every access, so new or removed template files
 * show up without rebuilding the instance. Every path mapping goes through HttpContext.Current, so
 * the members need a live request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.i18n;
using System.Web;
using ValteMex.Logging;
using System.Globalization;
using System.Threading;

namespace ValteMex.Orion.Web
{
    internal class ResourceTemplateFolder
    {
        private static readonly Log myLog = new Log();
        /// <summary>
        /// Keyed by the trimmed, lowercased path plus the culture. The code here only adds entries,
        /// so every distinct pair stays cached for the life of the process.
        /// </summary>
        static Dictionary<Tuple<string, CultureInfo>, ResourceTemplateFolder> folderCache = new Dictionary<Tuple<string, CultureInfo>, ResourceTemplateFolder>();

        public IEnumerable<ResourceTemplate> ResourceTemplates
        {
            get
            {
                // Recomputed on each call; nothing about the file list is cached.
                string physicalFolder = HttpContext.Current.Server.MapPath(VirtualPath);
                var templates = new List<ResourceTemplate>();

                DirectoryInfo folder = new DirectoryInfo(physicalFolder);
                var templateFiles = new List<FileInfo>();
                templateFiles.AddRange(folder.GetFiles("*.template"));
                templateFiles.AddRange(folder.GetFiles("*.ascx"));

                // Sorts .template and .ascx files together by name, ignoring case, so "b.ascx"
                // comes after "A.template".
                templateFiles.Sort((a, b) => StringComparer.InvariantCultureIgnoreCase.Compare(a.Name, b.Name));

                foreach (FileInfo resourceFile in templateFiles)
                {
                    // Files whose names start with "Internal", in any case, are never offered as
                    // templates.
                    if (resourceFile.Name.StartsWith("Internal", StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    string virtualPath = String.Format("{0}/{1}", VirtualPath, resourceFile.Name);
                    // Collapses the doubled slash when VirtualPath ends with "/"; "/Orion/Res/"
                    // plus "x.ascx" gives "/Orion/Res/x.ascx".
                    virtualPath = virtualPath.Replace("//", "/");
                    
                    try
                    {
                        if (virtualPath.EndsWith(".template", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ResourceTemplate tmplt = ResourceTemplate.CreateXmlTemplate(virtualPath);
                            templates.Add(tmplt);
                        }
                        else if (virtualPath.EndsWith(".ascx", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ResourceTemplate tmplt = ResourceTemplate.CreateASCX(virtualPath);
                            templates.Add(tmplt);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A file that fails to load is logged and left out; the remaining
                        // templates are still returned.
                        myLog.WarnFormat("Failure parsing resource template at \"{0}\": {1}", virtualPath, ex);
                    }
                }

                return templates;
            }
        }

        public readonly string Title, VirtualPath;


        public static ResourceTemplateFolder Create(string virtualPath)
        {
            // The cached instance keeps the caller's original spelling of virtualPath, while the
            // key uses the trimmed, lowercased form. Under a different UI culture the same folder
            // gets a separate instance.
            Tuple<string, CultureInfo> key = new Tuple<string, CultureInfo>(virtualPath.Trim().ToLowerInvariant(), Thread.CurrentThread.CurrentUICulture);
            
            lock (folderCache)
            {
                ResourceTemplateFolder retVal;
                // The constructor runs inside the lock. If it throws, nothing is cached and the
                // next call tries again.
                if (!folderCache.TryGetValue(key, out retVal))
                {
                    retVal = new ResourceTemplateFolder(virtualPath);
                    folderCache.Add (key, retVal);
                }
                return retVal;
            }
        }

        private ResourceTemplateFolder (string virtualPath)
        {
            VirtualPath = virtualPath;
            if (File.Exists(Path.Combine(MapPath(virtualPath), "Resources.config")))
            {
                ResourceFolderInfo config = ParseResourcesConfig (Path.Combine (MapPath (virtualPath), "Resources.config"));
                Title = config.Title;
            }
            else
            {
                // A folder without Resources.config is rejected, so Create never caches it.
                throw new ArgumentException (String.Format("Folder at \"{0}\" is not a resource folder.", virtualPath));
            }
        }

        private static string MapPath(string virtualPath)
        {
            return HttpContext.Current.Server.MapPath(virtualPath);
        }

        /// <summary>
        /// Returns an empty ResourceFolderInfo when the file is missing or has no
        /// /configuration/resourceCategory node. If that node exists, its title, subtitle and
        /// position children must all be present, and position must parse as an integer, or this
        /// method throws.
        /// </summary>
        public static ResourceFolderInfo ParseResourcesConfig (string physicalConfigPath)
        {
            if (File.Exists(physicalConfigPath))
            {
                XmlDocument doc = new XmlDocument();
                TokenSubstitution.LoadXml(doc, physicalConfigPath);

                XmlNode catNode = doc.SelectSingleNode("/configuration/resourceCategory");
                if (catNode != null)
                {
                    ResourceFolderInfo info = new ResourceFolderInfo
                    {
                        Title = catNode.SelectSingleNode("title").InnerText,
                        SubTitle = catNode.SelectSingleNode("subtitle").InnerText,
                        Position = Convert.ToInt32(catNode.SelectSingleNode("position").InnerText)
                    };

                    return info;
                }
            }
            return new ResourceFolderInfo();
        }

        public override bool Equals (object obj)
        {
            if (!(obj is ResourceTemplateFolder))
            {
                return false;
            }
            // Matches GetHashCode: both compare VirtualPath with the invariant culture, ignoring
            // case.
            return this.VirtualPath.Equals(((ResourceTemplateFolder)obj).VirtualPath, StringComparison.InvariantCultureIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.VirtualPath);
        }
    }
}
