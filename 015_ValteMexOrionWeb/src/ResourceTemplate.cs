/*
 * Describes controls that can be placed as resources, built either straight from a user control
 * (.ascx) path or from an XML template file that names a control plus a title and initial property
 * values. Each constructor loads the control through the bare TemplateControl subclass at the end
 * of the file and reads its title and interface lists. The static factories share one cache,
 * guarded by a lock and keyed by the trimmed, lower-cased path together with the current UI
 * culture, so each culture gets its own instance per path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Xml;
using System.Globalization;
using System.Threading;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Web
{
    public class ResourceTemplate
    {
        public readonly string Title;
        public readonly string TemplatePath;
        public readonly string ControlPath;
        public readonly Dictionary<string, string> InitialProperties = new Dictionary<string, string>();
        public readonly IEnumerable<Type> RequiredInterfaces;
        public readonly IEnumerable<Type> SupportedInterfaces;

        [Obsolete("Use ControlPath instead, but be aware that the semantics are slightly different.")]
        public string UpgradePath
        {
            get { return ControlPath; }
        }

        private ResourceTemplate()
        {
        }

        private ResourceTemplate(string virtualPath)
        {
            TemplatePath = ControlPath = virtualPath;

            if (ControlPath.EndsWith(".ascx", StringComparison.InvariantCultureIgnoreCase))
            {
                // The readonly fields can be passed as out arguments only inside a constructor,
                // which is why InitASPX fills them this way.
                InitASPX(ControlPath, out Title, out RequiredInterfaces, out SupportedInterfaces);
            }
            else
            {
                throw new ArgumentException("Paths to resource files should end with \".ascx\".");
            }
        }

        private ResourceTemplate(string virtualPath, XmlElement resourceTemplateElement)
        {
            TemplatePath = virtualPath;

            string templatePath = resourceTemplateElement.SelectSingleNode("path").InnerText;

            // "path" is relative to the location of the template.xml file, resolve it correctly
            var containerUrl    = new Uri("temp:" + virtualPath, UriKind.Absolute);
            // Resolves the template's path against the XML file's own location, e.g.
            // "/t/news/template.xml" with "view.ascx" gives "/t/news/view.ascx", and "../x.ascx"
            // gives "/t/x.ascx".
            var templateUrl     = new Uri(containerUrl, templatePath);

            ControlPath = templateUrl.AbsolutePath;
            InitASPX(ControlPath, out Title, out RequiredInterfaces, out SupportedInterfaces);

            // This runs after InitASPX, so a title element in the XML replaces the title reported
            // by the control.
            XmlNode titleElement = resourceTemplateElement.SelectSingleNode("title");
            if (titleElement != null)
                Title = titleElement.InnerText;

            string name;
            foreach (XmlNode propElement in resourceTemplateElement.SelectNodes("property"))
            {
                // A property element without a name attribute makes this throw.
                name = propElement.Attributes["name"].Value;

                // The indexer overwrites, so for duplicate names the last property element wins.
                InitialProperties[name] = propElement.InnerText;
            }
        }

        private void InitASPX(string virtualPath, out string myTitle, out IEnumerable<Type> myInterfaces, out IEnumerable<Type> mySupportedInterfaces)
        {
            // TemplateControl is abstract, so this empty subclass exists only to reach
            // LoadControl.
            var loader = new DummyControlLoader();
            Control control = loader.LoadControl(virtualPath);
            // Both casts yield null instead of throwing; IResource is required, IResource2 is
            // optional.
            var resource = control as IResource;
            var resource2 = control as IResource2;

            if (resource == null)
            {
                throw new ArgumentException("Path does not point to a compatible ASPX resource.");
            }

            myTitle = resource.Title;
            // Controls that do not implement IResource2 report their required interfaces as their
            // supported ones too.
            myInterfaces = new List<Type>(resource.RequiredInterfaces);

            // Only for new resources
            mySupportedInterfaces = resource2 != null ? 
                new List<Type>(resource2.SupportedInterfaces) : 
                new List<Type>(resource.RequiredInterfaces);

        }

        private static Dictionary<Tuple<string, CultureInfo>, ResourceTemplate> templateCache = new Dictionary<Tuple<string, CultureInfo>, ResourceTemplate>();
        public static ResourceTemplate CreateLegacy(string virtualPath, IEnumerable<Type> requiredInterfaces)
        {
            return null;
        }

        public static ResourceTemplate CreateASCX(string virtualPath)
        {
            // E.g. " /Foo.ascx " under fr-FR becomes ("/foo.ascx", fr-FR), so paths differing only
            // in case or surrounding spaces share an entry.
            var key = new Tuple<string, CultureInfo>(virtualPath.Trim().ToLowerInvariant(), Thread.CurrentThread.CurrentUICulture);
            ResourceTemplate returnMe;
            bool releaseLock = false;
            try
            {
                // The ref flag lets the finally block release the lock only if it was actually
                // taken; the template is built while the lock is held, so a failing constructor
                // caches nothing.
                Monitor.Enter(templateCache, ref releaseLock);
                if (!templateCache.TryGetValue(key, out returnMe))
                {
                    returnMe = new ResourceTemplate(virtualPath);
                    templateCache.Add(key, returnMe);
                }
            }
            finally
            {
                if (releaseLock)
                {
                    Monitor.Exit(templateCache);
                }
            }

            return returnMe;
        }

        public static ResourceTemplate CreateXmlTemplate(string virtualPath)
        {
            var key = new Tuple<string, CultureInfo>(virtualPath.Trim().ToLowerInvariant(), Thread.CurrentThread.CurrentUICulture);
            ResourceTemplate returnMe;
            bool releaseLock = false;
            try
            {
                Monitor.Enter(templateCache, ref releaseLock);
                if (!templateCache.TryGetValue(key, out returnMe))
                {
                    // MapPath needs a current HTTP request to turn the virtual path into a file
                    // path.
                    string templateXml = System.Web.HttpContext.Current.Server.MapPath(virtualPath);
                    var doc = new XmlDocument();
                    TokenSubstitution.LoadXml(doc, templateXml);
                    var resourceTemplateElement = doc.DocumentElement;

                    returnMe = new ResourceTemplate(virtualPath, resourceTemplateElement);
                    templateCache.Add(key, returnMe);
                }
            }
            finally
            {
                if (releaseLock)
                {
                    Monitor.Exit(templateCache);
                }
            }

            return returnMe;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ResourceTemplate))
                return false;

            // Paths are compared ignoring case, so templates from the same file compare equal.
            return TemplatePath.Equals(((ResourceTemplate)obj).TemplatePath, StringComparison.InvariantCultureIgnoreCase);

        }

        public override int GetHashCode()
        {
            return TemplatePath.GetHashCode();
        }
    }

    internal class DummyControlLoader : TemplateControl
    {
        public DummyControlLoader() : base() { }
    }
}
