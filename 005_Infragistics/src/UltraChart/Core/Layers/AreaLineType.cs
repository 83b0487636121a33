/*
 * Lists nine drawing styles for plotted series: area, line, heat map, five point marker shapes
 * from cube to sphere, and bubble. Being internal, it is visible only inside this assembly.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel.Design;

using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Data.Series;

using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.ColorModel;


namespace Infragistics.UltraChart.Core.Layers
{
	internal enum AreaLineType
	{
		Area,
		Line,
		HeatMap,
		PointCube,
		PointDiamond,
		PointPyramid,
		PointPyramidDown,
		PointSphere,
		Bubble
	}

}
