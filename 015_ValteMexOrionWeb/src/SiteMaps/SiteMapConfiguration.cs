/*
 * SiteMapSiblingInfo is plain data for one sibling link. SiteMapConfiguration pairs a key and
 * priority with a data manager and lists of scripts and stylesheets, and passes both provider
 * requests straight to that manager.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.Caching;
using System.Data.SqlClient;

namespace ValteMex.Orion.Web.SiteMaps
{
    public class SiteMapSiblingInfo
    {
        public string ElementId { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string IconUrl { get; set; }
    }

	public class SiteMapConfiguration
    {
        public string Key { get; private set; }
        public int Priority { get; private set; }
		internal ISiteMapDataManager DataManager { get; private set; }
		public List<string> Scripts { get; private set; }
		public List<string> StyleSheets { get; private set; }

		/// <summary>
		/// The lists start empty and cannot be replaced, only filled by callers. dataManager is not
		/// checked, so a null one fails on the first provider request.
		/// </summary>
		public SiteMapConfiguration(string key, int priority, ISiteMapDataManager dataManager)
		{
			Key = key;
			Priority = priority;
			DataManager = dataManager;
			Scripts = new List<string>();
			StyleSheets = new List<string>();
		}


        public ISiteMapNodesProvider GetNodesProvider(HttpContext context, SiteMapProvider siteMapProvider)
        {
			return DataManager.GetNodesProvider(context, siteMapProvider);
        }

		public ISiteMapSiblingsProvider GetSiblingsProvider(string currentNodeKey, string currentNodeDataId, SiteMapProvider siteMapProvider)
        {
			return DataManager.GetSiblingsProvider(currentNodeKey, currentNodeDataId, siteMapProvider);
        }

	}
}
