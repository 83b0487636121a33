// Stand-in for the chart library type converter PaintElementConverter (third-party chart library, not available).
using System.ComponentModel;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Shows a paint element as an expandable set of properties in a designer.
	/// </summary>
	public class PaintElementConverter : ExpandableObjectConverter
	{
	}
}
