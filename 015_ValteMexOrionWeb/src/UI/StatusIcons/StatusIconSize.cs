/*
 * Two icon sizes; Small is zero, so it is the default value.
 */
namespace ValteMex.Orion.Web.UI.StatusIcons
{
	public enum StatusIconSize
	{
		Small,
		Large
	}
}
