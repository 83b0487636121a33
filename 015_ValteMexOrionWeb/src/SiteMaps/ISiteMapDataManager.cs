/*
 * Site map manager contract: it tells whether it accepts an HttpContext, and hands out node and
 * sibling providers for a SiteMapProvider.
 */
using System.Web;
using System.Web.UI;

namespace ValteMex.Orion.Web.SiteMaps
{
	public interface ISiteMapDataManager
	{
		bool AcceptsHttpContext(HttpContext context);
		ISiteMapNodesProvider GetNodesProvider(HttpContext context, SiteMapProvider siteMapProvider);
		ISiteMapSiblingsProvider GetSiblingsProvider(string currentNodeKey, string currentDataId, SiteMapProvider siteMapProvider);
	}
}
