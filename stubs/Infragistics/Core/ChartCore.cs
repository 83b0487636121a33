// Stand-in for the chart library engine ChartCore (third-party chart library, not available).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using Infragistics.UltraChart.Core.Core2D;
using Infragistics.UltraChart.Core.Layout;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.Util;
using Infragistics.UltraChart.Data;
using Infragistics.UltraChart.Data.Series;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Shared.Styles.Orders;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// The chart engine, a plain stand-in: builds the scene of a chart (titles, axes, series, legend)
	/// from its settings and data. Line, spline, step, point, area, stacked, column, box and pie kinds
	/// are drawn, 3D kinds flat; other kinds are drawn as lines.
	/// </summary>
	public class ChartCore
	{
		private static readonly Font _font = new Font(FontFamily.GenericSansSerif, 8f);

		private readonly IChartComponent _component;
		private SceneGraph _scene = new SceneGraph();
		private int _width = 400;
		private int _height = 300;
		private int _colorIndex;

		public ChartCore(IChartComponent component)
		{
			_component = component;
			DataBindNotCalledMessage = string.Empty;
			LayerHash = new Hashtable();
		}

		/// <summary>Text drawn while the chart has no data.</summary>
		public string DataBindNotCalledMessage { get; set; }
		public Hashtable LayerHash { get; set; }
		/// <summary>True when the settings changed since the scene was built.</summary>
		public bool Dirty { get; set; }
		public Bitmap SkinImage { get; set; }

		public SceneGraph SceneGraph
		{
			get { return _scene; }
		}

		/// <summary>The scene shown with a scroll bar; the stand-in draws no scroll bar, so the whole scene.</summary>
		public SceneGraph ScrollScene
		{
			get { return _scene; }
		}

		public void SetSize(int width, int height)
		{
			_width = width;
			_height = height;
			Dirty = true;
		}

		public void Invalidate()
		{
			Dirty = true;
		}

		public void ResizeAllLayers()
		{
			Dirty = true;
		}

		/// <summary>Drops demo data; the stand-in has none, so the chart is only marked for redrawing.</summary>
		public void ResetDemoData()
		{
			Dirty = true;
		}

		public Primitive GetChartPrimitiveFromPoint(Point point)
		{
			return _scene.GetPrimitiveFromPoint(point);
		}

		public ChartDataEventArgs GetChartInfoFromPrimitive(Primitive primitive)
		{
			return primitive == null ? null : new ChartDataEventArgs(primitive.Row, primitive.Column, primitive.Value, "0", "", "");
		}

		/// <summary>Builds the scene, lets FillSceneGraph handlers add to it, then fills the label tokens.</summary>
		public void DrawChart()
		{
			_scene = new SceneGraph();
			_colorIndex = 0;
			Rectangle room = new Rectangle(0, 0, _width, _height);
			BorderAppearance border = _component.GetChartAppearance(ChartAppearanceTypes.Border) as BorderAppearance;
			if (border != null && border.Thickness > 0)
			{
				Box frame = new Box(new Rectangle(0, 0, _width - 1, _height - 1));
				frame.PE.Stroke = border.Color;
				frame.PE.StrokeWidth = border.Thickness;
				_scene.Add(frame);
				room.Inflate(-border.Thickness, -border.Thickness);
			}
			AddTitle(ref room, ChartAppearanceTypes.TitleTop, SpatialElementType.Top);
			AddTitle(ref room, ChartAppearanceTypes.TitleBottom, SpatialElementType.Bottom);
			AddTitle(ref room, ChartAppearanceTypes.TitleLeft, SpatialElementType.Left);
			AddTitle(ref room, ChartAppearanceTypes.TitleRight, SpatialElementType.Right);
			if (_component.ChartType == ChartType.CompositeChart)
				DrawComposite(room);
			else
				DrawSimple(room);
			_component.OnFillSceneGraph(new FillSceneGraphEventArgs(_scene));
			Hashtable labelHash = _component.GetProperty("LabelHash") as Hashtable;
			foreach (Primitive primitive in _scene)
			{
				if (primitive is Text)
					((Text)primitive).ResolveLabels(labelHash);
			}
			Dirty = false;
		}

		private void AddTitle(ref Rectangle room, ChartAppearanceTypes type, SpatialElementType side)
		{
			TitleAppearance title = _component.GetChartAppearance(type) as TitleAppearance;
			if (title == null || !title.Visible || string.IsNullOrEmpty(title.Text))
				return;
			Font font = title.Font ?? _font;
			Rectangle band = ChartLayout.TakeSide(ref room, side, (int)Math.Ceiling(font.GetHeight()) + 6);
			AddText(band, title.Text, null, new LabelStyle(font, title.FontColor, false, true, false, title.HorizontalAlign, StringAlignment.Center, title.Orientation));
		}

		private void DrawComposite(Rectangle room)
		{
			CompositeChartAppearance composite = (CompositeChartAppearance)_component.GetChartAppearance(ChartAppearanceTypes.Composite);
			List<PlotLayer> layers = new List<PlotLayer>();
			Dictionary<ISeries, PlotSeries> drawn = new Dictionary<ISeries, PlotSeries>();
			foreach (ChartLayerAppearance source in composite.ChartLayers)
			{
				if (!source.Visible)
					continue;
				PlotLayer layer = new PlotLayer(source.ChartType, source.ChartTypeAppearance);
				layer.AxisX = source.AxisX ?? new AxisItem();
				layer.AxisY = source.AxisY ?? new AxisItem();
				layer.Plot = PlotArea(source.ChartArea, room);
				foreach (ISeries series in source.Series)
				{
					if (!series.Visible)
						continue;
					if (series is SeriesBase)
						((SeriesBase)series).DataBind();
					PlotSeries plotSeries = FromSeries(series, layer.Series.Count);
					drawn[series] = plotSeries;
					layer.Series.Add(plotSeries);
				}
				layers.Add(layer);
			}
			if (!DrawLayers(layers, room))
				return;
			foreach (CompositeLegend legend in composite.Legends)
			{
				if (!legend.Visible || legend.Bounds.IsEmpty)
					continue;
				List<PlotSeries> entries = new List<PlotSeries>();
				foreach (ChartLayerAppearance source in legend.ChartLayers)
				{
					foreach (ISeries series in source.Series)
					{
						if (drawn.ContainsKey(series) && !string.IsNullOrEmpty(series.Label))
							entries.Add(drawn[series]);
					}
				}
				DrawLegend(legend.Bounds, entries, legend.Font, legend.FontColor, Color.Empty, legend.Border.Color, legend.Border.Thickness, true);
			}
		}

		private void DrawSimple(Rectangle room)
		{
			DataAppearance data = _component.GetChartAppearance(ChartAppearanceTypes.Data) as DataAppearance;
			IChartData bound = data == null ? null : data.BoundData;
			ChartType type = _component.ChartType;
			PlotLayer layer = new PlotLayer(type, _component.GetChartAppearance(TypeAppearance(type)) as ChartTypeAppearance);
			layer.ZeroAligned = data != null && data.ZeroAligned;
			OverrideAppearance overrides = _component.GetChartAppearance(ChartAppearanceTypes.Override) as OverrideAppearance;
			for (int row = 0; bound != null && row < bound.RowCount; row++)
			{
				PlotSeries series = new PlotSeries(bound.GetRowLabel(row), null, NextColor());
				for (int column = 0; column < bound.ColumnCount; column++)
				{
					double value = bound.GetValue(row, column);
					PlotPoint point = new PlotPoint(column, double.IsNaN(value) ? 0 : value, bound.GetColumnLabel(column), double.IsNaN(value));
					point.Override = overrides == null ? null : overrides.Find(row, column);
					series.Points.Add(point);
				}
				layer.Series.Add(series);
			}
			LegendAppearance legend = _component.GetChartAppearance(ChartAppearanceTypes.Legend) as LegendAppearance;
			Rectangle legendBand = Rectangle.Empty;
			if (legend != null && legend.Visible && layer.Series.Count > 0)
			{
				bool across = legend.Location == LegendLocation.Left || legend.Location == LegendLocation.Right;
				int size = (across ? room.Width : room.Height) * legend.SpanPercentage / 100;
				legendBand = ChartLayout.TakeSide(ref room, (SpatialElementType)Enum.Parse(typeof(SpatialElementType), legend.Location.ToString()), size);
				legendBand.Inflate(-4, -4);
				legendBand.X += legend.Margins.Left;
				legendBand.Width -= legend.Margins.Left + legend.Margins.Right;
			}
			layer.AxisX = _component.GetChartAppearance(ChartAppearanceTypes.AxisX) as AxisAppearance ?? new AxisAppearance(AxisNumber.X_Axis);
			layer.AxisY = _component.GetChartAppearance(ChartAppearanceTypes.AxisY) as AxisAppearance ?? new AxisAppearance(AxisNumber.Y_Axis);
			layer.Plot = room;
			if (!layer.IsPie)
			{
				if (layer.AxisX.Visible)
					ChartLayout.TakeSide(ref layer.Plot, SpatialElementType.Bottom, layer.AxisX.Extent);
				if (layer.AxisY.Visible)
					ChartLayout.TakeSide(ref layer.Plot, SpatialElementType.Left, layer.AxisY.Extent);
				layer.Plot.Inflate(-6, -6);
			}
			if (!DrawLayers(new List<PlotLayer> { layer }, room))
				return;
			if (!legendBand.IsEmpty)
				DrawLegend(legendBand, layer.IsPie ? layer.Slices : layer.Series, legend.Font, legend.FontColor, legend.BackgroundColor, legend.BorderColor, legend.BorderThickness, false);
		}

		/// <summary>Draws axes and series of the layers; false (and the empty text) when there is nothing to draw.</summary>
		private bool DrawLayers(List<PlotLayer> layers, Rectangle room)
		{
			bool any = false;
			foreach (PlotLayer layer in layers)
			{
				foreach (PlotSeries series in layer.Series)
					any |= series.Points.Count > 0;
			}
			if (!any)
			{
				AddText(room, DataBindNotCalledMessage, null, Style(_font, Color.Black, StringAlignment.Center, StringAlignment.Center));
				return false;
			}
			Dictionary<AxisAppearance, Axis2D> yAxes = new Dictionary<AxisAppearance, Axis2D>();
			foreach (PlotLayer layer in layers)
			{
				if (layer.IsPie)
					continue;
				layer.X = XMapping(layer);
				if (!yAxes.ContainsKey(layer.AxisY))
				{
					yAxes[layer.AxisY] = YMapping(layer.AxisY, layers, layer.Plot);
					DrawYAxis(layer.AxisY, yAxes[layer.AxisY], layer.Plot);
				}
				layer.Y = yAxes[layer.AxisY];
			}
			HashSet<AxisAppearance> xDrawn = new HashSet<AxisAppearance>();
			foreach (PlotLayer layer in layers)
			{
				if (layer.IsPie)
				{
					DrawPie(layer);
					continue;
				}
				if (xDrawn.Add(layer.AxisX))
					DrawXAxis(layer);
				DrawSeries(layer);
			}
			return true;
		}

		private Rectangle PlotArea(ChartArea area, Rectangle room)
		{
			Rectangle plot = area == null || area.Bounds.IsEmpty ? room : area.Bounds;
			if (area != null)
			{
				foreach (AxisItem axis in area.Axes)
				{
					if (axis.Visible)
						ChartLayout.TakeSide(ref plot, Side(axis.axisNumber), axis.Extent);
				}
			}
			plot.Inflate(-4, -4);
			return plot;
		}

		private PlotSeries FromSeries(ISeries series, int index)
		{
			PaintElement pe = series.PEs != null && series.PEs.Count > 0 ? series.PEs[0] : null;
			PlotSeries result = new PlotSeries(series.Label, pe, pe == null || pe.Fill.IsEmpty ? NextColor() : pe.Fill);
			IProvideDataPoints points = series.ProvidePoints();
			for (int i = 0; i < points.Count; i++)
			{
				IDataPoint source = points.GetDataPoint(i);
				PlotPoint point = new PlotPoint(i, 0, source.Label, source.Empty);
				if (source is NumericTimeDataPoint)
				{
					NumericTimeDataPoint timePoint = (NumericTimeDataPoint)source;
					point.X = timePoint.TimeValue.Ticks;
					point.Y = timePoint.NumericValue;
					point.Item = timePoint.TimeValue;
					result.Time = true;
				}
				else if (source is NumericDataPoint)
				{
					point.Y = ((NumericDataPoint)source).Value;
				}
				else if (source is BoxSetDataPoint)
				{
					BoxSetDataPoint box = (BoxSetDataPoint)source;
					point.Box = new double[] { box.Min, box.Q1, box.Q2, box.Q3, box.Max };
					point.Y = box.Q2;
				}
				result.Points.Add(point);
			}
			return result;
		}

		private Axis2D XMapping(PlotLayer layer)
		{
			layer.Time = layer.Series.Exists(delegate(PlotSeries s) { return s.Time; });
			if (layer.AxisX.RangeType == AxisRangeType.Custom)
				return new Axis2D(layer.AxisX.RangeMin, layer.AxisX.RangeMax, layer.Plot.Left, layer.Plot.Right);
			if (!layer.Time)
			{
				int count = 1;
				foreach (PlotSeries series in layer.Series)
					count = Math.Max(count, series.Points.Count);
				return new Axis2D(-0.5, count - 0.5, layer.Plot.Left, layer.Plot.Right);
			}
			double min = double.MaxValue, max = double.MinValue;
			foreach (PlotSeries series in layer.Series)
			{
				foreach (PlotPoint point in series.Points)
				{
					min = Math.Min(min, point.X);
					max = Math.Max(max, point.X);
				}
			}
			return new Axis2D(min, max, layer.Plot.Left, layer.Plot.Right);
		}

		private Axis2D YMapping(AxisAppearance axis, List<PlotLayer> layers, Rectangle plot)
		{
			double min = double.MaxValue, max = double.MinValue;
			foreach (PlotLayer layer in layers)
			{
				if (layer.AxisY != axis || layer.IsPie)
					continue;
				foreach (double[] values in layer.Values())
				{
					foreach (double value in values)
					{
						if (double.IsNaN(value))
							continue;
						min = Math.Min(min, value);
						max = Math.Max(max, value);
					}
				}
				if (layer.FromZero)
				{
					min = Math.Min(min, 0);
					max = Math.Max(max, 0);
				}
			}
			if (axis.RangeType == AxisRangeType.Custom)
			{
				min = axis.RangeMin;
				max = axis.RangeMax;
			}
			else if (min <= max)
			{
				Axis2D.Round(ref min, ref max);
			}
			else
			{
				min = 0;
				max = 1;
			}
			return new Axis2D(min, max, plot.Bottom, plot.Top);
		}

		private void DrawYAxis(AxisAppearance axis, Axis2D map, Rectangle plot)
		{
			if (!axis.Visible)
				return;
			bool right = axis.axisNumber == AxisNumber.Y2_Axis;
			List<double> ticks = map.Ticks(Math.Max(2, plot.Height / 40));
			foreach (double tick in ticks)
			{
				float y = map.Map(tick);
				if (axis.MajorGridLines.Visible)
					AddLine(plot.Left, y, plot.Right, y, axis.MajorGridLines.Color, axis.MajorGridLines.Thickness);
				if (!axis.Labels.Visible)
					continue;
				Hashtable context = new Hashtable();
				context["DATA_VALUE"] = tick;
				context["ITEM_LABEL"] = tick.ToString("0.##", CultureInfo.CurrentCulture);
				Rectangle box = right
					? new Rectangle(plot.Right + 4, (int)y - 8, Math.Max(axis.Extent - 8, 10), 16)
					: new Rectangle(plot.Left - axis.Extent, (int)y - 8, Math.Max(axis.Extent - 4, 10), 16);
				AddText(box, ItemFormat(axis.Labels), context, Style(axis.Labels.Font, axis.Labels.FontColor, right ? StringAlignment.Near : StringAlignment.Far, StringAlignment.Center));
			}
			if (axis.LineThickness > 0)
				AddLine(right ? plot.Right : plot.Left, plot.Top, right ? plot.Right : plot.Left, plot.Bottom, axis.LineColor, axis.LineThickness);
		}

		private void DrawXAxis(PlotLayer layer)
		{
			AxisAppearance axis = layer.AxisX;
			Rectangle plot = layer.Plot;
			if (!axis.Visible)
				return;
			List<double> ticks = new List<double>();
			List<Hashtable> contexts = new List<Hashtable>();
			if (layer.Time)
			{
				int count = Math.Max(2, plot.Width / 90);
				for (int i = 0; i <= count; i++)
				{
					double tick = layer.X.Minimum + (layer.X.Maximum - layer.X.Minimum) * i / count;
					ticks.Add(tick);
					Hashtable context = new Hashtable();
					context["ITEM_LABEL"] = new DateTime((long)tick);
					context["DATA_VALUE"] = tick;
					contexts.Add(context);
				}
			}
			else if (layer.Series.Count > 0)
			{
				foreach (PlotPoint point in layer.Series[0].Points)
				{
					ticks.Add(point.X);
					Hashtable context = new Hashtable();
					context["ITEM_LABEL"] = point.Label ?? string.Empty;
					context["SERIES_LABEL"] = layer.Series[0].Label ?? string.Empty;
					context["DATA_VALUE"] = point.Y;
					contexts.Add(context);
				}
			}
			int room = ticks.Count > 1 ? (int)Math.Abs(layer.X.Map(ticks[1]) - layer.X.Map(ticks[0])) : plot.Width;
			TextOrientation orientation = axis.Labels.Orientation;
			if (orientation == TextOrientation.Auto)
				orientation = contexts.Exists(delegate(Hashtable c) { return TextWidth(ItemFormat(axis.Labels), c, axis.Labels.Font) > room; }) ? TextOrientation.VerticalLeftFacing : TextOrientation.Horizontal;
			bool vertical = orientation == TextOrientation.VerticalLeftFacing || orientation == TextOrientation.VerticalRightFacing;
			for (int i = 0; i < ticks.Count; i++)
			{
				float x = layer.X.Map(ticks[i]);
				if (axis.MajorGridLines.Visible)
					AddLine(x, plot.Top, x, plot.Bottom, axis.MajorGridLines.Color, axis.MajorGridLines.Thickness);
				if (axis.Labels.Visible)
					AddText(new Rectangle((int)x - room / 2, plot.Bottom + 4, Math.Max(room, 10), Math.Max(axis.Extent - 6, 12)), ItemFormat(axis.Labels), contexts[i], Style(axis.Labels.Font, axis.Labels.FontColor, StringAlignment.Center, vertical ? StringAlignment.Center : StringAlignment.Near, orientation));
			}
			if (axis.LineThickness > 0)
				AddLine(plot.Left, plot.Bottom, plot.Right, plot.Bottom, axis.LineColor, axis.LineThickness);
		}

		private void DrawSeries(PlotLayer layer)
		{
			double[][] tops = layer.Values();
			double[][] bottoms = new double[tops.Length][];
			for (int s = 0; s < tops.Length; s++)
			{
				bottoms[s] = new double[tops[s].Length];
				for (int p = 0; p < tops[s].Length; p++)
					bottoms[s][p] = layer.Stacked && s > 0 && p < tops[s - 1].Length ? tops[s - 1][p] : Math.Max(layer.Y.Minimum, Math.Min(0, layer.Y.Maximum));
			}
			for (int s = 0; s < layer.Series.Count; s++)
			{
				PlotSeries series = layer.Series[s];
				switch (layer.Kind)
				{
					case PlotKind.Column:
						DrawColumns(layer, s, tops[s], bottoms[s]);
						break;
					case PlotKind.Box:
						DrawBoxes(layer, series, s);
						break;
					case PlotKind.Area:
						PointF[] top = Map(layer, series, tops[s]);
						PointF[] bottom = Map(layer, series, bottoms[s]);
						Polygon area = new Polygon(top, bottom);
						area.Tension = layer.Tension;
						area.PE = Fill(series.PE, series.Color, 160);
						area.Row = s;
						_scene.Add(area);
						DrawLine(series, top, layer, s, 1);
						break;
					default:
						DrawLines(layer, series, s, tops[s]);
						break;
				}
			}
			AddChartText(layer, tops);
		}

		private void DrawLines(PlotLayer layer, PlotSeries series, int s, double[] values)
		{
			LineChartAppearance line = layer.Appearance as LineChartAppearance;
			NullHandling nulls = line == null ? NullHandling.Zero : line.NullHandling;
			List<PointF> run = new List<PointF>();
			for (int p = 0; p <= series.Points.Count; p++)
			{
				bool end = p == series.Points.Count;
				PlotPoint point = end ? null : series.Points[p];
				if (!end && point.Empty && nulls == NullHandling.InterpolateSimple)
					continue;
				if (end || (point.Empty && nulls == NullHandling.DontPlot))
				{
					if (layer.Kind != PlotKind.Point)
						DrawLine(series, layer.Step ? StepPoints(run) : run.ToArray(), layer, s, line == null ? 2 : line.Thickness);
					run.Clear();
					continue;
				}
				PointF at = new PointF(layer.X.Map(point.X), layer.Y.Map(point.Empty ? 0 : values[p]));
				run.Add(at);
				if (layer.Kind == PlotKind.Point || line == null || line.MidPointAnchors)
				{
					Box marker = new Box(new Rectangle((int)at.X - 2, (int)at.Y - 2, 5, 5));
					marker.PE = Fill(series.PE, series.Color, 255);
					SetData(marker, s, p, point.Y);
					_scene.Add(marker);
				}
			}
		}

		private void DrawLine(PlotSeries series, PointF[] points, PlotLayer layer, int s, int thickness)
		{
			Polyline polyline = new Polyline(points);
			polyline.PE.Stroke = series.Color;
			polyline.PE.StrokeWidth = thickness;
			polyline.Tension = layer.Tension;
			LineChartAppearance line = layer.Appearance as LineChartAppearance;
			if (line != null && line.DrawStyle != LineDrawStyle.Solid)
				polyline.DashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), line.DrawStyle.ToString());
			polyline.Row = s;
			_scene.Add(polyline);
		}

		private void DrawColumns(PlotLayer layer, int s, double[] tops, double[] bottoms)
		{
			PlotSeries series = layer.Series[s];
			float band = layer.Plot.Width / (float)Math.Max(1, layer.X.Maximum - layer.X.Minimum);
			int slots = layer.Stacked ? 1 : layer.Series.Count;
			float width = band * 0.8f / slots;
			for (int p = 0; p < series.Points.Count; p++)
			{
				PlotPoint point = series.Points[p];
				if (point.Empty)
					continue;
				float left = layer.X.Map(point.X) - band * 0.4f + (layer.Stacked ? 0 : s * width);
				float y1 = layer.Y.Map(tops[p]);
				float y2 = layer.Y.Map(bottoms[p]);
				Box column = new Box(Rectangle.Round(RectangleF.FromLTRB(left, Math.Min(y1, y2), left + width, Math.Max(y1, y2))));
				column.PE = Fill(point.Override ?? series.PE, point.Override == null || point.Override.Fill.IsEmpty ? series.Color : point.Override.Fill, 255);
				SetData(column, s, p, point.Y);
				_scene.Add(column);
			}
		}

		private void DrawBoxes(PlotLayer layer, PlotSeries series, int s)
		{
			BoxChartAppearance settings = layer.Appearance as BoxChartAppearance;
			float band = layer.Time ? layer.Plot.Width / (float)Math.Max(1, series.Points.Count) : layer.X.Map(1) - layer.X.Map(0);
			float half = band * (float)(settings == null ? 0.5 : settings.BoxWidthFactor) * 0.4f;
			for (int p = 0; p < series.Points.Count; p++)
			{
				PlotPoint point = series.Points[p];
				if (point.Empty || point.Box == null)
					continue;
				float x = layer.X.Map(point.X);
				float min = layer.Y.Map(point.Box[0]), q1 = layer.Y.Map(point.Box[1]), q2 = layer.Y.Map(point.Box[2]), q3 = layer.Y.Map(point.Box[3]), max = layer.Y.Map(point.Box[4]);
				AddLine(x, min, x, max, series.Color, 1);
				Box box = new Box(Rectangle.Round(RectangleF.FromLTRB(x - half, Math.Min(q1, q3), x + half, Math.Max(Math.Max(q1, q3), Math.Min(q1, q3) + 1))));
				box.PE = Fill(series.PE, series.Color, 255);
				SetData(box, s, p, point.Y);
				_scene.Add(box);
				AddLine(x - half, q2, x + half, q2, series.Color, 1);
			}
		}

		/// <summary>
		/// Doughnut charts come through here and are drawn as full wedges with no hole, unlike the
		/// library, which draws them as a ring.
		/// </summary>
		private void DrawPie(PlotLayer layer)
		{
			PieChartAppearance settings = layer.Appearance as PieChartAppearance ?? new PieChartAppearance();
			_colorIndex = 0;
			List<PlotPoint> slices = new List<PlotPoint>();
			if (layer.Series.Count == 1)
				slices.AddRange(layer.Series[0].Points);
			else
			{
				foreach (PlotSeries series in layer.Series)
				{
					if (series.Points.Count > 0)
						slices.Add(new PlotPoint(slices.Count, series.Points[0].Y, series.Label, series.Points[0].Empty));
				}
			}
			double total = 0;
			foreach (PlotPoint slice in slices)
				total += slice.Empty ? 0 : Math.Abs(slice.Y);
			if (total <= 0)
				return;
			PlotPoint others = new PlotPoint(-1, 0, settings.OthersCategoryText, false);
			Rectangle plot = layer.Plot;
			int diameter = (int)(Math.Min(plot.Width, plot.Height) * Math.Min(settings.RadiusFactor, 100) / 100.0) - 40;
			Rectangle pie = new Rectangle(plot.X + (plot.Width - diameter) / 2, plot.Y + (plot.Height - diameter) / 2, Math.Max(diameter, 10), Math.Max(diameter, 10));
			float angle = -90;
			for (int i = 0; i <= slices.Count; i++)
			{
				PlotPoint slice = i < slices.Count ? slices[i] : others;
				double share = Math.Abs(slice.Y) / total * 100;
				if (slice.Empty || share == 0)
					continue;
				if (i < slices.Count && share < settings.OthersCategoryPercent)
				{
					others.Y += Math.Abs(slice.Y);
					continue;
				}
				PlotSeries entry = new PlotSeries(slice.Label, null, NextColor());
				layer.Slices.Add(entry);
				float sweep = (float)(share * 3.6);
				Wedge wedge = new Wedge(pie, angle, sweep);
				wedge.PE = Fill(null, entry.Color, 255);
				SetData(wedge, 0, i, slice.Y);
				_scene.Add(wedge);
				if (settings.Labels.Visible)
				{
					double middle = (angle + sweep / 2) * Math.PI / 180;
					PointF at = new PointF(pie.X + pie.Width / 2f + (float)Math.Cos(middle) * (pie.Width / 2f + 18), pie.Y + pie.Height / 2f + (float)Math.Sin(middle) * (pie.Height / 2f + 12));
					Hashtable context = new Hashtable();
					context["ITEM_LABEL"] = slice.Label ?? string.Empty;
					context["DATA_VALUE"] = slice.Y;
					context["PERCENT_VALUE"] = share;
					AddText(new Rectangle((int)at.X - 60, (int)at.Y - 8, 120, 16), settings.Labels.FormatString, context, Style(settings.Labels.Font, settings.Labels.FontColor, StringAlignment.Center, StringAlignment.Center));
				}
				angle += sweep;
			}
		}

		private void AddChartText(PlotLayer layer, double[][] tops)
		{
			IEnumerable<ChartTextAppearance> texts = layer.Appearance is LineChartAppearance ? ((LineChartAppearance)layer.Appearance).ChartText
				: layer.Appearance is AreaChartAppearance ? ((AreaChartAppearance)layer.Appearance).ChartText : null;
			if (texts == null)
				return;
			foreach (ChartTextAppearance text in texts)
			{
				for (int s = 0; text.Visible && s < layer.Series.Count; s++)
				{
					for (int p = 0; p < layer.Series[s].Points.Count; p++)
					{
						PlotPoint point = layer.Series[s].Points[p];
						if ((text.Row != -2 && text.Row != s) || (text.Column != -2 && text.Column != p) || point.Empty)
							continue;
						Hashtable context = new Hashtable();
						context["DATA_VALUE"] = point.Y;
						context["ITEM_LABEL"] = point.Item ?? point.Label ?? string.Empty;
						context["SERIES_LABEL"] = layer.Series[s].Label ?? string.Empty;
						float x = layer.X.Map(point.X), y = layer.Y.Map(tops[s][p]);
						AddText(new Rectangle((int)x - 100, (int)y - 18, 200, 16), text.ItemFormatString, context, Style(text.ChartTextFont, text.FontColor, text.HorizontalAlign, text.VerticalAlign));
					}
				}
			}
		}

		private void DrawLegend(Rectangle bounds, List<PlotSeries> entries, Font font, Color fontColor, Color back, Color border, int borderThickness, bool flow)
		{
			if (!back.IsEmpty || borderThickness > 0)
			{
				Box frame = new Box(bounds);
				frame.PE.Fill = back.IsEmpty ? Color.Transparent : back;
				frame.PE.Stroke = borderThickness > 0 ? border : Color.Empty;
				frame.PE.StrokeWidth = borderThickness;
				_scene.Add(frame);
			}
			font = font ?? _font;
			int x = bounds.X + 4, y = bounds.Y + 2, line = Math.Max(14, (int)Math.Ceiling(font.GetHeight()) + 2);
			using (Bitmap scratch = new Bitmap(1, 1))
			using (Graphics measure = Graphics.FromImage(scratch))
			foreach (PlotSeries entry in entries)
			{
				int width = (int)measure.MeasureString(entry.Label ?? string.Empty, font).Width + 22;
				if (flow && x > bounds.X + 4 && x + width > bounds.Right)
				{
					x = bounds.X + 4;
					y += line;
				}
				Box swatch = new Box(new Rectangle(x, y + (line - 10) / 2, 10, 10));
				swatch.PE = Fill(entry.PE, entry.Color, 255);
				_scene.Add(swatch);
				AddText(new Rectangle(x + 14, y, Math.Max(width - 14, 10), line), entry.Label, null, Style(font, fontColor, StringAlignment.Near, StringAlignment.Center));
				if (flow)
					x += width + 8;
				else
					y += line;
			}
		}

		private Color NextColor()
		{
			ColorAppearance colors = _component.GetChartAppearance(ChartAppearanceTypes.Color) as ColorAppearance;
			int index = _colorIndex++;
			return colors == null ? Color.SteelBlue : colors.GetColor(index);
		}

		private static PaintElement Fill(PaintElement source, Color color, byte opacity)
		{
			PaintElement pe = source == null ? new PaintElement(color) : source.Clone();
			if (pe.Fill.IsEmpty)
				pe.Fill = color;
			if (source == null)
				pe.FillOpacity = opacity;
			return pe;
		}

		private PointF[] Map(PlotLayer layer, PlotSeries series, double[] values)
		{
			PointF[] points = new PointF[series.Points.Count];
			for (int p = 0; p < points.Length; p++)
				points[p] = new PointF(layer.X.Map(series.Points[p].X), layer.Y.Map(values[p]));
			return points;
		}

		private static PointF[] StepPoints(List<PointF> points)
		{
			List<PointF> steps = new List<PointF>();
			for (int i = 0; i < points.Count; i++)
			{
				if (i > 0)
					steps.Add(new PointF(points[i].X, points[i - 1].Y));
				steps.Add(points[i]);
			}
			return steps.ToArray();
		}

		private static void SetData(Primitive primitive, int row, int column, double value)
		{
			primitive.Row = row;
			primitive.Column = column;
			primitive.Value = value;
		}

		private void AddLine(float x1, float y1, float x2, float y2, Color color, int thickness)
		{
			Polyline line = new Polyline(new PointF[] { new PointF(x1, y1), new PointF(x2, y2) });
			line.PE.Stroke = color;
			line.PE.StrokeWidth = thickness;
			_scene.Add(line);
		}

		private void AddText(Rectangle bounds, string text, Hashtable context, LabelStyle style)
		{
			Text primitive = new Text(bounds, text, style);
			primitive.Context = context;
			_scene.Add(primitive);
		}

		private static LabelStyle Style(Font font, Color color, StringAlignment horizontal, StringAlignment vertical, TextOrientation orientation = TextOrientation.Horizontal)
		{
			return new LabelStyle(font ?? _font, color, false, false, false, horizontal, vertical, orientation);
		}

		/// <summary>The width of a label once its tokens are filled.</summary>
		private int TextWidth(string format, Hashtable context, Font font)
		{
			using (Bitmap scratch = new Bitmap(1, 1))
			using (Graphics measure = Graphics.FromImage(scratch))
				return (int)measure.MeasureString(LabelFormatter.Format(format, context, _component.GetProperty("LabelHash") as Hashtable), font ?? _font).Width;
		}

		private static string ItemFormat(AxisLabelAppearance labels)
		{
			return labels.ItemFormat == AxisItemLabelFormat.None ? string.Empty : labels.ItemFormatString;
		}

		private static SpatialElementType Side(AxisNumber axis)
		{
			switch (axis)
			{
				case AxisNumber.X_Axis:
					return SpatialElementType.Bottom;
				case AxisNumber.X2_Axis:
					return SpatialElementType.Top;
				case AxisNumber.Y2_Axis:
					return SpatialElementType.Right;
				default:
					return SpatialElementType.Left;
			}
		}

		private static ChartAppearanceTypes TypeAppearance(ChartType type)
		{
			switch (type)
			{
				case ChartType.SplineChart:
					return ChartAppearanceTypes.Spline;
				case ChartType.AreaChart:
				case ChartType.StackAreaChart:
					return ChartAppearanceTypes.Area;
				case ChartType.SplineAreaChart:
				case ChartType.StackSplineAreaChart:
					return ChartAppearanceTypes.SplineArea;
				case ChartType.PieChart:
				case ChartType.PieChart3D:
					return ChartAppearanceTypes.Pie;
				case ChartType.DoughnutChart:
					return ChartAppearanceTypes.Doughnut;
				case ChartType.ColumnChart:
				case ChartType.StackColumnChart:
					return ChartAppearanceTypes.Column;
				case ChartType.BoxChart:
					return ChartAppearanceTypes.BoxChart;
				default:
					return ChartAppearanceTypes.Line;
			}
		}

		/// <summary>How a chart type is drawn.</summary>
		private enum PlotKind
		{
			Line,
			Point,
			Area,
			Column,
			Box,
			Pie
		}

		/// <summary>A layer being drawn: its kind, settings, axes, mappings and series.</summary>
		private sealed class PlotLayer
		{
			public readonly ChartTypeAppearance Appearance;
			public readonly PlotKind Kind;
			public readonly bool Stacked;
			public readonly bool Step;
			public readonly float Tension;
			public readonly List<PlotSeries> Series = new List<PlotSeries>();
			public readonly List<PlotSeries> Slices = new List<PlotSeries>();
			public AxisAppearance AxisX;
			public AxisAppearance AxisY;
			public Rectangle Plot;
			public Axis2D X;
			public Axis2D Y;
			public bool Time;
			public bool ZeroAligned;

			public PlotLayer(ChartType type, ChartTypeAppearance appearance)
			{
				Appearance = appearance;
				string name = type.ToString();
				Stacked = name.StartsWith("Stack");
				Step = type == ChartType.StepChart;
				// Bar kinds are drawn here as vertical columns, unlike the library, where bar
				// charts lay their bars horizontally. Scatter charts are drawn as points at index
				// positions, unlike the library, which takes each point's X from the data.
				Kind = name.Contains("Pie") || name.Contains("Doughnut") ? PlotKind.Pie
					: name.Contains("Area") ? PlotKind.Area
					: name.Contains("Column") || name.Contains("Bar") || type == ChartType.HistogramChart ? PlotKind.Column
					: type == ChartType.BoxChart ? PlotKind.Box
					: type == ChartType.PointChart || type == ChartType.ScatterChart ? PlotKind.Point
					: PlotKind.Line;
				if (appearance is SplineChartAppearance)
					Tension = ((SplineChartAppearance)appearance).SplineTension;
				else if (appearance is SplineAreaChartAppearance)
					Tension = ((SplineAreaChartAppearance)appearance).SplineTension;
			}

			public bool IsPie
			{
				get { return Kind == PlotKind.Pie; }
			}

			/// <summary>True when the value axis must show zero: columns, areas, stacks, or zero-aligned data.</summary>
			public bool FromZero
			{
				get { return ZeroAligned || Stacked || Kind == PlotKind.Column || Kind == PlotKind.Area; }
			}

			/// <summary>The heights drawn by series and point: the values, stacked when the kind stacks; boxes give their ends.</summary>
			public double[][] Values()
			{
				double[][] values = new double[Series.Count][];
				for (int s = 0; s < Series.Count; s++)
				{
					List<double> line = new List<double>();
					foreach (PlotPoint point in Series[s].Points)
					{
						if (point.Box != null)
						{
							line.Add(point.Box[0]);
							line.Add(point.Box[4]);
						}
						else
							line.Add(point.Empty ? double.NaN : point.Y);
					}
					values[s] = line.ToArray();
				}
				return Stacked ? StackAccumulator.Accumulate(values) : values;
			}
		}

		/// <summary>A series being drawn.</summary>
		private sealed class PlotSeries
		{
			public readonly string Label;
			public readonly PaintElement PE;
			public readonly Color Color;
			public readonly List<PlotPoint> Points = new List<PlotPoint>();
			public bool Time;

			public PlotSeries(string label, PaintElement pe, Color color)
			{
				Label = label;
				PE = pe;
				Color = color;
			}
		}

		/// <summary>A point being drawn: X is an index or a time in ticks.</summary>
		private sealed class PlotPoint
		{
			public double X;
			public double Y;
			public readonly string Label;
			public readonly bool Empty;
			public double[] Box;
			public object Item;
			public PaintElement Override;

			public PlotPoint(double x, double y, string label, bool empty)
			{
				X = x;
				Y = y;
				Label = label;
				Empty = empty;
			}
		}
	}
}
