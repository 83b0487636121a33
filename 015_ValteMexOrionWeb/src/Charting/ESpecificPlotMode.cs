/*
 * Picks a special plot mode; NONE is zero, so it is the default value.
 */
namespace ValteMex.Orion.Web.Charting
{
	public enum ESpecificPlotMode
	{
		NONE,
		HIGHLOWBAR,
		HIGHLOWLINE,
		HIGHLOWCLOSE,
		OPENHIGHLOWCLOSE,
		BOXPLOT
	}
}
