/*
 * Four resource loading modes, numbered explicitly from zero to three.
 */
namespace ValteMex.Orion.Web.UI
{
	public enum ResourceLoadingMode
	{
		Synchronous = 0,
		Static = 1,
		Ajax = 2,
		RenderControl = 3
	}
}
