/*
 * Sibling provider contract: it checks for siblings and lists them from a parent key, a parent
 * data ID and a child data ID, and builds customize-link info from a node.
 */
using System.Collections.Generic;
using System.Web;

namespace ValteMex.Orion.Web.SiteMaps
{
	public interface ISiteMapSiblingsProvider
	{
		bool GetSiblingsAvailable(string parentNodeKey, string parentNodeDataId, string childNodeDataId);
		IEnumerable<SiteMapSiblingInfo> GetSiblings(string parentNodeKey, string parentNodeDataId, string childNodeDataId);
		SiteMapSiblingInfo GetCustomizeSiblingsLinkInfo(SiteMapNode siteMapNode);
	}
}
