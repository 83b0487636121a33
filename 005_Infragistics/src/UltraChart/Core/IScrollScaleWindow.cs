/*
 * Declares scroll and scale settings alongside full-range and visible-window bounds, each with a
 * read-only span.
 */
namespace Infragistics.UltraChart.Core
{
	public interface IScrollScaleWindow
	{
		double Scroll{get;set;}
		double Scale{get;set;}
		object Minimum{get;set;}
		object Maximum{get;set;}
		object TotalRange{get;}
		object WindowMinimum{get;set;}
		object WindowMaximum{get;set;}
		object WindowRange{get;}

	}
}
