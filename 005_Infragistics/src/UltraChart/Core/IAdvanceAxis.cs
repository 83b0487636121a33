/*
 * Joins arithmetic, comparison, scroll and scale windows, value-to-pixel mapping, log exponents
 * and range settings into one axis contract, adding a numeric axis kind and a zero value.
 */
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// Summary description for IAdvanceAxis.
	/// </summary>
	public interface IAdvanceAxis:Infragistics.UltraChart.Core.IOperate,System.Collections.IComparer,Infragistics.UltraChart.Core.IScrollScaleWindow,Infragistics.UltraChart.Core.IMapWindow,Infragistics.UltraChart.Core.IMapLog,IRangeType
	{
		NumericAxisType RulerType
		{
			get;
			set;
		}
		object Zero
		{
			get;	
		}
	}
}
