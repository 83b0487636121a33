// Stand-in for the rest of the partial class UltraChart of the web chart library (third-party, not
// available): its fields, constructor, the settings not held by 005's pieces, and Render, which
// draws the chart and writes the <img> that SecureImagePipe serves.
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Render;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.WebUI.Shared;

namespace Infragistics.WebUI.UltraWebChart
{
	public partial class UltraChart
	{
		private readonly ChartCore chartCore;
		private readonly ChartRenderer renderCS = new ChartRenderer();
		private readonly ChartRenderer renderPDF = new ChartRenderer();
		private readonly ChartTypeAppearance[] chartTypeAppearance = new ChartTypeAppearance[(int)ChartType.TreeMapChart + 1];
		private readonly TitleAppearance[] titleAppearance = new TitleAppearance[4];
		private readonly BorderLayer borderLayer = new BorderLayer();
		private readonly BorderAppearance borderAppearance = new BorderAppearance();
		private readonly LegendAppearance legendAppearance;
		private readonly View3DAppearance view3dAppearance;
		private readonly OverrideAppearance overrideAppearance;
		private ChartGridAppearance gridAppearance;
		private DataAppearance dataAppearance;
		private ColorAppearance colorAppearance;
		private StackAppearance stackAppearance;
		private WebTooltipAppearance tooltipAppearance;
		private EffectsAppearance _effects;
		private AnnotationsAppearance _annotations;
		private WebDeploymentScenario deploymentScenario;
		private Section508WebAppearance _Section508 = new Section508WebAppearance();
		private bool _Section508Compliant;
		private ChartType chartType = ChartType.ColumnChart;
		private CacheLevel cacheLevel;
		private bool _ChartInitilizing;
		private bool _ForceDesignMode;
		private bool mEnableScrollBar;
		private Color crosshairColor = Color.Blue;
		private bool crosshair;
		private string backgroundImageFilename;
		private string[] userLayerIndex = new string[0];
		private Hashtable classHashTable;
		private object propsToRemove;
		private string _version = "8.2";
		private UltraLicense license;
		private Action<object, string> bk;
		private ChartTypeChangedEventHandler bl;
		private ChartDataInvalidEventHandler bn;
		private FillSceneGraphEventHandler bo;
		private ChartDataClickedEventHandler bp;
		private ChartDataClickedEventHandler bq;
		private EventHandler br;
		private EventHandler bs;

		/// <summary>
		/// Creates a column chart of 400 x 300 pixels with default settings.
		/// </summary>
		public UltraChart()
		{
			_ChartInitilizing = true;
			chartCore = new ChartCore(this);
			chartCore.DataBindNotCalledMessage = Infragistics.UltraChart.Resources.SR.GetString("Web_SR_36");
			legendAppearance = new LegendAppearance(this);
			view3dAppearance = new View3DAppearance(this);
			overrideAppearance = new OverrideAppearance(this);
			colorAppearance = new ColorAppearance(this);
			deploymentScenario = new WebDeploymentScenario(this);
			Data = null;
			Axis = null;
			StackChart = null;
			Tooltips = null;
			TitleTop = null;
			TitleLeft = null;
			TitleRight = null;
			TitleBottom = null;
			AreaChart = null;
			BarChart = null;
			BarChart3D = null;
			BoxChart = null;
			BubbleChart = null;
			CandleChart = null;
			ColumnChart = null;
			ColumnChart3D = null;
			CompositeChart = null;
			DoughnutChart = null;
			HeatMapChart = null;
			LineChart = null;
			ParetoChart = null;
			PieChart = null;
			PointChart3D = null;
			PolarChart = null;
			ProbabilityChart = null;
			RadarChart = null;
			ScatterChart = null;
			SplineAreaChart = null;
			SplineChart = null;
			ResetGanttChart();
			chartTypeAppearance[(int)ChartType.TreeMapChart] = new TreeMapChartAppearance(this);
			for (int i = 0; i < chartTypeAppearance.Length; i++)
			{
				if (chartTypeAppearance[i] == null)
					chartTypeAppearance[i] = new ChartTypeAppearance(this);
			}
			Width = Unit.Pixel(400);
			Height = Unit.Pixel(300);
			ImagePipePageName = "ChartImages/ImagePipe.aspx";
			_ChartInitilizing = false;
		}

		public ChartType ChartType
		{
			get { return chartType; }
			set
			{
				chartType = value;
				if (bl != null)
					bl(this, EventArgs.Empty);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		public LegendAppearance Legend
		{
			get { return legendAppearance; }
		}

		public BorderAppearance Border
		{
			get { return borderAppearance; }
		}

		public View3DAppearance Transform3D
		{
			get { return view3dAppearance; }
		}

		public OverrideAppearance Override
		{
			get { return overrideAppearance; }
		}

		/// <summary>Label renderers (IRenderLabel) by the token name used in label formats, e.g. "MY_LABEL" for &lt;MY_LABEL&gt;.</summary>
		public Hashtable LabelHash { get; set; }

		/// <summary>Whether the client script of the chart (tooltips, clicks) is written.</summary>
		public bool JavaScriptEnabled { get; set; }

		/// <summary>The page with a SecureImagePipe that serves the chart image kept in Session.</summary>
		public string ImagePipePageName { get; set; }

		public ChartTypeAppearance FunnelChart { get { return chartTypeAppearance[(int)ChartType.FunnelChart]; } }
		public ChartTypeAppearance FunnelChart3D { get { return chartTypeAppearance[(int)ChartType.FunnelChart3D]; } }
		public ChartTypeAppearance PyramidChart { get { return chartTypeAppearance[(int)ChartType.PyramidChart]; } }
		public ChartTypeAppearance PyramidChart3D { get { return chartTypeAppearance[(int)ChartType.PyramidChart3D]; } }
		public ChartTypeAppearance ConeChart3D { get { return chartTypeAppearance[(int)ChartType.ConeChart3D]; } }
		public ChartTypeAppearance SplineAreaChart3D { get { return chartTypeAppearance[(int)ChartType.SplineAreaChart3D]; } }
		public ChartTypeAppearance SplineChart3D { get { return chartTypeAppearance[(int)ChartType.SplineChart3D]; } }
		public ChartTypeAppearance HistogramChart { get { return chartTypeAppearance[(int)ChartType.HistogramChart]; } }

		public TreeMapChartAppearance TreeMapChart
		{
			get { return (TreeMapChartAppearance)chartTypeAppearance[(int)ChartType.TreeMapChart]; }
		}

		internal ChartCore ChartCore
		{
			get { return chartCore; }
		}

		private int WidthInPix
		{
			get { return Width.Type == UnitType.Pixel && Width.Value > 0 ? (int)Width.Value : 400; }
		}

		private int HeightInPix
		{
			get { return Height.Type == UnitType.Pixel && Height.Value > 0 ? (int)Height.Value : 300; }
		}

		private ChartType getChartType()
		{
			return chartType;
		}

		private void UpdateComponentDesigner()
		{
			IComponentChangeService changes = Site == null ? null : (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
			if (changes != null)
				changes.OnComponentChanged(this, null, null, null);
		}

		/// <summary>
		/// Draws the chart and writes an &lt;img&gt; for it: with the Session scenarios the image is kept in
		/// Session under the chart's ClientID, beside a random key under ClientID + "_SECU_KEY", and the
		/// image pipe page serves it; with FileSystem it is written to the deployment folder.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			if ((RequiresDataBinding && IsBoundUsingDataSourceID) || DataSource is DataSourceControl)
				PerformSelect();
			chartCore.SetSize(WidthInPix, HeightInPix);
			chartCore.DrawChart();
			renderCS.BackColor = BackColor;
			renderCS.RenderChart(chartCore.SceneGraph, WidthInPix, HeightInPix);
			Bitmap image = renderCS.GetImage();
			string url;
			if (deploymentScenario.Scenario == ImageDeploymentScenario.FileSystem)
			{
				string folder = Context.Server.MapPath(deploymentScenario.FilePath);
				Directory.CreateDirectory(folder);
				deploymentScenario.UpdateCircularFilenames(folder);
				image.Save(deploymentScenario.FilePathResolved1, deploymentScenario.ImageType);
				url = ResolveUrl(deploymentScenario.ImageURLResolved1);
			}
			else
			{
				string key = Guid.NewGuid().ToString("N");
				Context.Session[ClientID] = image;
				Context.Session[ClientID + "_SECU_KEY"] = key;
				url = ImagePipePageName + "?ChartID=" + HttpUtility.UrlEncode(ClientID) + "&KxRx=" + key;
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
			writer.AddAttribute(HtmlTextWriterAttribute.Src, url);
			writer.AddAttribute(HtmlTextWriterAttribute.Width, WidthInPix.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Height, HeightInPix.ToString());
			writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
			writer.AddAttribute(HtmlTextWriterAttribute.Alt, ToolTip ?? string.Empty);
			writer.RenderBeginTag(HtmlTextWriterTag.Img);
			writer.RenderEndTag();
		}
	}
}
