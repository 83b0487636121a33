/*
 * Describes one web module through settable properties: its titles, admin links, config pages,
 * stylesheets, report types and URL redirects. It also loads the module's XML configuration file.
 * The title properties chain their fallbacks: an unset short title uses Title, an unset product
 * short name uses the short title, and an unset config page title is built from the product short
 * name. Small helper types carry admin links read from XML elements, config pages and report type
 * entries. An extension converts an XDocument into an XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web
{
    public class OrionModule
    {
        private string _shortTitle;
        private string _productShortName;
        private string _defaultConfigPageTitle;

        public OrionModule(string configFilePath)
        {
            ConfigFilePath = configFilePath;
        }

        [Obsolete("For backward compatibility only. Use ctor with configuration file instead.")]
        public OrionModule()
        {
            
        }

        public string HomePage { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public Version Version { get; set; }
        /// <summary>
        /// Set only by the path constructor. The parameterless constructor leaves it null, so
        /// GetModuleConfiguration throws for such instances.
        /// </summary>
        public string ConfigFilePath { get; private set; }
        public List<AdminLink> AdminLinks { get; set; }
        public string ShortTitle
        {
            get
            {
                // An empty string counts as unset, the same as null.
                return string.IsNullOrEmpty(_shortTitle) ? Title : _shortTitle;
            }
            set
            {
                _shortTitle = value;
            }
        }
        public string ProductShortName
        {
            get
            {
                return string.IsNullOrEmpty(_productShortName) ? ShortTitle : _productShortName;    
            }
            set 
            {
                _productShortName = value;
            }
        }
        public string DefaultConfigPageTitle
        {
            get
            {
                // Formats a resource pattern with ProductShortName, which may itself have resolved
                // all the way down to Title.
                return string.IsNullOrEmpty(_defaultConfigPageTitle) ? string.Format(Resources.LIBCODE_VB1_12, ProductShortName) : _defaultConfigPageTitle;
            }
            set
            {
                _defaultConfigPageTitle = value;
            }
        }
        public string DefaultConfigPage { get; set; }        
        public List<string> GlobalStylesheets { get; set; }
        public List<ReportType> ReportTypes { get; set; }
        public Dictionary<string, string> UrlRedirects { get; set; }
        public bool Enabled { get; set; }
        public List<ConfigPage> ConfigPages { get; set; }
        public List<string> NodeDetailsTitleDecorators { get; set; } 

        public XDocument GetModuleConfiguration()
        {
            // Needs both a non-blank path and an existing file. Otherwise the
            // FileNotFoundException carries Name as its FileName property.
            if (string.IsNullOrWhiteSpace(this.ConfigFilePath) == false && File.Exists(this.ConfigFilePath))
            {
                return XDocument.Load(this.ConfigFilePath);
            }

            throw new FileNotFoundException("Module's configuration file does not exists. Module Name : {0}.", this.Name);
        }
    }

    public static class OrionModuleExtensions
    {
        [Obsolete("Should be used only for backward compatibility where implementation relies on XmlDocument.")]
        public static XmlDocument ToXmlDocument(this XDocument document)
        {
            var xmlDocument = new XmlDocument();
            // Streams the XDocument through an XmlReader into a new XmlDocument; the using block
            // disposes the reader once loading finishes.
            using (var reader = document.CreateReader())
            {
                xmlDocument.Load(reader);
            }
            return xmlDocument;
        }
    }

    public class ConfigPage
    {
        private string _title;
        private string _path;
        private string _desc;

        public string Path
        {
            get { return _path; }
        }

        public string Title
        {
            get { return _title; }
        }

        public string Description
        {
            get { return _desc; }
            set { _desc = value; }
        }

        /// <summary>
        /// The private constructor leaves every field null. The internal constructor is the only
        /// way to set Title and Path, since neither has a setter.
        /// </summary>
        ConfigPage() { }

        internal ConfigPage(string title, string path, string description)
        {
            _title = title;
            _path = path;
            _desc = description;
        }
    }

    public class ReportType
    {
        public string TypeDescriptionPrefix { get; set; }
        public string SchemaFile { get; set; }
        public string ConfigFile { get; set; }
    }

    public class AdminLink
    {
        public string TargetGroup { get; set; }
        public string Href { get; set; }
        public string Label { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// defOrder is a running counter owned by the caller. When order is missing or not an
        /// integer, the counter is incremented and used: a counter of 5 gives this link 6 and
        /// leaves 6 for the next one. A parsed order leaves the counter unchanged.
        /// </summary>
        public static AdminLink Create(XmlElement node, ref int defOrder)
        {
            int order;
            if (!int.TryParse((node.Attributes["order"] == null ? String.Empty :  node.Attributes["order"].Value), out order))
            {
                order = ++defOrder;
            }
            // targetGroup and label are required, because reading Value from a missing attribute
            // throws NullReferenceException. A missing href becomes "#".
            return new AdminLink
            {
                TargetGroup = node.Attributes["targetGroup"].Value,
                Label = node.Attributes["label"].Value,
                Href = node.Attributes["href"] == null ? "#" : node.Attributes["href"].Value,
                Order = order
            };
        }
    }
}
