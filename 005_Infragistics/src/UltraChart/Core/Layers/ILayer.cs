/*
 * Declares a chart layer that adds its drawing to a scene graph. It carries a settable colour
 * model, data, core, component, outer bounds, grid, ID and visibility, and reports its inner
 * bounds and an invalid-data message.
 */
using System.Drawing;
using System.Collections;

using Infragistics.UltraChart.Core.ColorModel;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Resources;

namespace Infragistics.UltraChart.Core.Layers
{
	public interface ILayer
	{
		 void FillSceneGraph(SceneGraph scene);
		IColorModel ChartColorModel
		{
			get;
			set;
		}
        IChartData ChartData
        {
            get;
            set;
        }
		ChartCore ChartCore
		{
			get;
			set;
		}
		IChartComponent ChartComponent
		{
			get;
			set;
		}
		Rectangle OuterBound
		{
			get;
			set;
		}
		 Rectangle GetInnerBounds();
		 string GetDataInvalidMessage();
		string LayerID { get; set; }
        bool Visible { get; set; }
		Hashtable Grid
		{
			set;
			get;
		}
	}
}
