/*
 * Loads five siteMap entries under one key through the shared SiteMapConfigurationManager
 * instance, then checks which entries survive and in what order the index returns them.
 */
using System;
using System.Web;
using System.Xml;
using ValteMex.Orion.Web.SiteMaps;
using Xunit;

namespace ValteMex.Tests.OrionWeb
{
    public class SiteMapConfigurationManagerTests
    {
        /// <summary>
        /// Accepts every context and returns no providers; all it needs is to be a type that
        /// implements ISiteMapDataManager.
        /// </summary>
        public class DataManager : ISiteMapDataManager
        {
            public bool AcceptsHttpContext(HttpContext context) { return true; }
            public ISiteMapNodesProvider GetNodesProvider(HttpContext context, SiteMapProvider siteMapProvider) { return null; }
            public ISiteMapSiblingsProvider GetSiblingsProvider(string currentNodeKey, string currentDataId, SiteMapProvider siteMapProvider) { return null; }
        }

        [Fact]
        public void LoadModuleConfig_SortsByPriorityAndSkipsBadNodes()
        {
            // A fresh key keeps entries registered elsewhere in the shared instance out of the
            // lookups below.
            string key = Guid.NewGuid().ToString();
            string manager = typeof(DataManager).AssemblyQualifiedName;
            var doc = new XmlDocument();
            // Only priorities 5 and 1 are valid. Priority 9 names System.Object as its data
            // manager, 8 has a script without a path, and 7 has no key.
            doc.LoadXml(string.Format(@"<configuration><siteMaps>
  <siteMap key='{0}' priority='1'><dataManager type='{1}' /></siteMap>
  <siteMap key='{0}' priority='5'><dataManager type='{1}' /><scripts><script path='a.js' /></scripts><styleSheets><styleSheet path='a.css' /></styleSheets></siteMap>
  <siteMap key='{0}' priority='9'><dataManager type='System.Object' /></siteMap>
  <siteMap key='{0}' priority='8'><dataManager type='{1}' /><scripts><script /></scripts></siteMap>
  <siteMap priority='7'><dataManager type='{1}' /></siteMap>
</siteMaps></configuration>", key, manager));

            SiteMapConfigurationManager.Instance.LoadModuleConfig("Test", doc);

            // Index 0 is priority 5 and index 1 is priority 1, so entries come back highest
            // priority first, with scripts and style sheets taken from their paths.
            SiteMapConfiguration first = SiteMapConfigurationManager.Instance.GetSiteMapConfiguration(key, 0);
            Assert.Equal(5, first.Priority);
            Assert.Equal(new[] { "a.js" }, first.Scripts);
            Assert.Equal(new[] { "a.css" }, first.StyleSheets);
            Assert.Equal(1, SiteMapConfigurationManager.Instance.GetSiteMapConfiguration(key, 1).Priority);
            // With two entries kept, index 2 is out of range, while an unknown key is an argument
            // error.
            Assert.Throws<ArgumentOutOfRangeException>(() => SiteMapConfigurationManager.Instance.GetSiteMapConfiguration(key, 2));
            Assert.Throws<ArgumentException>(() => SiteMapConfigurationManager.Instance.GetSiteMapConfiguration("missing-" + key, 0));
        }
    }
}
