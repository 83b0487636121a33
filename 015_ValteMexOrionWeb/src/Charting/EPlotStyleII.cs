/*
 * Lists eleven plot styles, from plain lines and points through splines to step and ribbon.
 */
namespace ValteMex.Orion.Web.Charting
{
	public enum EPlotStyleII
	{
		LINE,
		POINT,
		POINTSPLUSBFL,
		POINTSPLUSBFLGRAPHED,
		POINTSPLUSBFC,
		POINTSPLUSBFCGRAPHED,
		POINTSPLUSSPLINE,
		SPLINE,
		POINTSPLUSLINE,
		STEP,
		RIBBON
    }
}
