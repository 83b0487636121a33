// Stand-in for the chart library type converter LabelStyleConverter (third-party chart library, not available).
using System.ComponentModel;

namespace Infragistics.UltraChart.Resources.TypeConverters
{
	/// <summary>
	/// Shows a label style as an expandable set of properties in a designer.
	/// </summary>
	public class LabelStyleConverter : ExpandableObjectConverter
	{
	}
}
