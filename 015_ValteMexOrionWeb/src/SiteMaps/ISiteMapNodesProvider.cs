/*
 * Provider contract that returns the current System.Web SiteMapNode.
 */
using System.Web;

namespace ValteMex.Orion.Web.SiteMaps
{
	public interface ISiteMapNodesProvider
	{
		SiteMapNode GetCurrentSiteMapNode();
	}
}
