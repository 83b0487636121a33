/*
 * Enumerates eight bar layouts: bars and columns, each plain or stacked, and the same four drawn
 * as cylinders. Members take the default values 0 through 7 in declaration order.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel.Design;

using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Core.ColorModel;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Data.Series;

namespace Infragistics.UltraChart.Core.Layers
{
	/// <summary>
	/// Types of 3D chart.
	/// </summary>
	internal enum Bar3DChartType
	{
		Bar,
		Column,
		StackBar,
		StackColumn,
		CylinderBar,
		CylinderColumn,
		CylinderStackBar,
		CylinderStackColumn
	}
}
