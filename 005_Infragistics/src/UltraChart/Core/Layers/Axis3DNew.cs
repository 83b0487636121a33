/*
 * Names three axes, X, Y and Z, as an assembly-internal enumeration whose members take the default
 * values 0, 1 and 2.
 */
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;

using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Core.Primitives;

namespace Infragistics.UltraChart.Core.Layers
{
	internal enum Axis3DNew
	{
		X,
		Y,
		Z
	}
}
