// Stand-in for the chart library interface IRenderLabel (third-party chart library, not available).
using System.Collections;

namespace Infragistics.UltraChart.Resources
{
	/// <summary>
	/// Renders the text of a label token such as &lt;MY_TOKEN&gt; registered in the chart's LabelHash.
	/// </summary>
	public interface IRenderLabel
	{
		/// <summary>Gives the text for the label; <paramref name="context"/> holds DATA_VALUE, ITEM_LABEL, SERIES_LABEL and the like.</summary>
		string ToString(Hashtable context);
	}
}
