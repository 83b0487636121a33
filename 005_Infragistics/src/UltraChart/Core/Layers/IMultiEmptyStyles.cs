/*
 * Exposes a read-only list of the empty styles in use.
 */
using System.Collections;

namespace Infragistics.UltraChart.Core.Layers
{
	internal interface IMultiEmptyStyles
	{
		ArrayList EmptyStylesUsed
		{
			get;
		}
	}
}
