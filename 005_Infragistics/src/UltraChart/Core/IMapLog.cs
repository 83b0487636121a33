/*
 * Declares major and minor tick kinds and a log-scale contract: a settable base, with read-only
 * exponent bounds and spans for the whole range and the visible window.
 */
namespace Infragistics.UltraChart.Core
{
	public enum TickType
	{
		Major,
		Minor
	}

	/// <summary>
	/// Summary description for IMapLog.
	/// </summary>
	public interface IMapLog
	{
		double LogBase{get;set;}
		double Exponent_min{get;}
		double Exponent_max{get;}
		double Exponent_Range{get;}
		double ExponentWindowMin{get;}
		double ExponentWindowMax{get;}
		double ExponentWindowRange{get;}

	}
}
