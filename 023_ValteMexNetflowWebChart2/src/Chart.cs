/*
 * A web control that builds an UltraChart from a DataTable each time it renders, drawn as a pie, a
 * stacked area, line or spline chart, or a column chart of transferred data. RenderContents calls
 * Load, which runs InitChart to create and configure a new chart and then LoadChartData to bind
 * the data. Axis labels come from renderer objects stored in chart.LabelHash under keys that the
 * format strings name, such as "<BYTES_L>". ComputeAndSetAxisExtent measures the widest rendered
 * label to size each axis. The session keeps the ids of recently rendered charts and the previous
 * chart markup, so stale image entries are purged and the old image stays visible until the new
 * one has loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.WebUI.UltraWebChart;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.Chart2
{
    [ToolboxData("<{0}:Chart runat=server></{0}:Chart>")]
    public class Chart : WebControl
    {
        #region Fields

        /// <summary>
        /// Replaced by a new UltraChart on every InitChart, so it is null until Load has run once;
        /// Save and RenderContents both depend on it.
        /// </summary>
        private UltraChart chart;
        private ChartTypes type;
        private bool showLegend;
        private DataTable dataSource;
        /// <summary>
        /// Pixel size handed to the chart in InitChart; changing it after Load has no effect until
        /// the next Load.
        /// </summary>
        private int width = 500;
        private int height = 300;
        private string imagePipePageName;
        /// <summary>
        /// Chooses the axis suffix through BytesRenderer and decides whether ReduceAxeX sums or
        /// averages the rows it merges.
        /// </summary>
        private DataTypes dataType = DataTypes.Bytes;
        /// <summary>
        /// When set, used for Y labels in place of a BytesRenderer built from DataType, but never
        /// when DataType is Percentage.
        /// </summary>
        private BytesRenderer dataTypeRenderer = null;
        /// <summary>
        /// Zero keeps the Y range automatic; any other value becomes a custom RangeMax and is also
        /// measured as a Y label.
        /// </summary>
        private double _yrangeMax;
        private double _othersCategoryPercent = 3;
        /// <summary>
        /// Set in InitChart to "NTACHART_" plus the current ticks and a trailing underscore, and
        /// recorded in the session so that entries whose keys contain it can be purged later.
        /// </summary>
        private string _id;
        /// <summary>
        /// Posted back holding the chart markup of the previous render; a non-empty value tells
        /// RenderContents that an earlier image is on the page.
        /// </summary>
        private HtmlInputHidden previousImage;

        /// <summary>
        /// Fourteen colours, used as the chart's custom palette and cycled through by LegendColor.
        /// </summary>
        private static readonly System.Drawing.Color[] _chartColors = new System.Drawing.Color[]
            {
                System.Drawing.Color.FromArgb(255, 108, 182, 36),
                System.Drawing.Color.FromArgb(255, 7, 108, 186),
                System.Drawing.Color.FromArgb(255, 230, 190, 2),
                System.Drawing.Color.FromArgb(255, 252, 122, 10),
                System.Drawing.Color.FromArgb(255, 102, 153, 255),
                System.Drawing.Color.Green,
                System.Drawing.Color.Yellow,
                System.Drawing.Color.Firebrick,
                System.Drawing.Color.Orange, 
                System.Drawing.Color.Purple,
                System.Drawing.Color.PowderBlue,
                System.Drawing.Color.Gray,
                System.Drawing.Color.Turquoise,
                System.Drawing.Color.Tomato
            };

        #endregion

        #region Classes

        /// <summary>
        /// Adapts UltraChart's IRenderLabel callback to a plain value-to-string method: Serie names
        /// the key in the library's context hashtable whose value is rendered.
        /// ComputeAndSetAxisExtent also calls RenderLabel directly with raw cell values.
        /// </summary>
        public abstract class BaseRenderLabel : IRenderLabel
        {
            public abstract string Serie { get; }
            public abstract string RenderLabel(object inputData);

            #region IRenderLabel Members

            /// <summary>
            /// Any exception, whether from Serie, a missing key or a failed conversion, is logged
            /// at debug level and becomes an empty label, so one bad value blanks a label instead
            /// of breaking the chart.
            /// </summary>
            public string ToString(Hashtable context)
            {
                try
                {
                    string result = this.RenderLabel(context[Serie]);
                    return result;
                } catch(Exception ex)
                {
                    _log.Debug(ex);
                    return "";
                }
            }

            #endregion
        }

        /// <summary>
        /// Formats a number with a .NET numeric format string. Because Serie throws, a label
        /// requested through ToString(Hashtable) comes out empty; only a direct RenderLabel call
        /// returns text.
        /// </summary>
        public class DataValueRender : BaseRenderLabel
        {
            private string _format;

            public DataValueRender(string format)
            {
                this._format = format;
            }

            public override string Serie
            {
                get { throw new NotSupportedException(); }
            }

            public override string RenderLabel(object inputData)
            {
                return (Convert.ToDouble(inputData)).ToString(this._format);
            }
        }

        /// <summary>
        /// Reads the "SERIES_LABEL" context entry unless another key is given; InitStackAreaChart
        /// passes "ITEM_LABEL".
        /// </summary>
        public class DateTimeRenderer : BaseRenderLabel
        {
            private string _format;
            private string _serie = "SERIES_LABEL";

            public DateTimeRenderer() { }
            public DateTimeRenderer(string format)
            {
                this._format = format;
            }
            public DateTimeRenderer(string format, string serie)
            {
                this._format = format;
                this._serie = serie;
            }

            public override string Serie
            {
                get { return _serie; }
            }

            /// <summary>
            /// With a format, a time that has non-zero minutes gets minutes added when the format
            /// lacks "mm". For example, "M/d/yy h tt" at 14:30 becomes "M/d/yy h:mm tt". A format
            /// with no "h" gets "h:mm" appended directly. Without a format, a date from today's day
            /// of the year and year shows only the short time; every other date shows both the
            /// short date and the short time. Convert.ToDateTime throws on a value that is not a
            /// date.
            /// </summary>
            public override string RenderLabel(object inputData)
            {
                DateTime date = Convert.ToDateTime(inputData);
                if (!string.IsNullOrEmpty(_format))
                {
                    string format = _format;
                    if (date.Minute != 0 && format.IndexOf("mm") == -1)
                    {
                        if (format.IndexOf("h") == -1)
                        {
                            format += "h:mm";
                        } else
                        {
                            format = format.Replace("h", "h:mm");
                        }
                    }
                    return date.ToString(format);
                } else
                {
                    DateTime now = DateTime.Now;
                    if (now.DayOfYear == date.DayOfYear)
                    {
                        if (DateTime.Now.Year == date.Year)
                        {
                            return date.ToShortTimeString();
                        } else
                        {
                            return string.Format("{0} {1}", date.ToShortDateString(), date.ToShortTimeString());
                        }
                    } else
                    {
                        return string.Format("{0} {1}", date.ToShortDateString(), date.ToShortTimeString());
                    }
                }
            }
        }

        /// <summary>
        /// Treats its input as a fraction and shows it as a percentage, so 0.5 becomes "50%" and
        /// 0.12345 becomes "12.345%". Non-zero values below 0.00001 in magnitude use exponent
        /// notation, because the "0.###" pattern would round them to 0.
        /// </summary>
        public class PercentageRender : BaseRenderLabel
        {
            public override string Serie
            {
                get { return "DATA_VALUE"; }
            }

            public override string RenderLabel(object inputData)
            {
                double value = Convert.ToDouble(inputData);
                if (Math.Abs(value) < 0.00001 && value != 0)
                {
                    return string.Format("{0:0.e+00}%", value * 100);
                } else
                {
                    return string.Format("{0:0.###}%", value * 100);
                }
            }
        }

        /// <summary>
        /// Values that are non-zero and at most 10 in magnitude are rounded to two decimals and
        /// followed by a space and the suffix, so 3.14159 becomes "3.14 B". Zero and larger values
        /// are rounded to a whole number by Convert.ToInt64 and passed to Utils.DataMacro with
        /// 1000, with the suffix appended without a space.
        /// </summary>
        public class BytesRenderer : BaseRenderLabel
        {
            private string _suffix = string.Empty;

            public BytesRenderer(DataTypes dataType)
            {
                _suffix = GetSuffix(dataType);
            }

            /// <summary>
            /// Visitors, Percentage, Connections and Unknown all get an empty suffix.
            /// </summary>
            public string GetSuffix(DataTypes dataType)
            {
                switch (dataType)
                {
                    case DataTypes.Bytes:
                        return "B";
                    case DataTypes.Packets:
                        return "packets";
                    case DataTypes.BitsPerSecond:
                        return "bps";
                    case DataTypes.PacketsPerSecond:
                        return "pps";
                    case DataTypes.Visitors:
                        return "";
                    case DataTypes.VisitorsPerSecond:
                        return "vps";
                    default:
                        return String.Empty;
                }
            }

            public override string Serie
            {
                get { return "DATA_VALUE"; }
            }

            public override string RenderLabel(object inputData)
            {
                double value = Convert.ToDouble(inputData);
                if (Math.Abs(value) <= 10 && value != 0)
                {
                    double formattedValue = Math.Round(value, 2);
                    return formattedValue + " " + _suffix;
                } else
                {
                    return Utils.DataMacro(Convert.ToInt64(inputData), 1000) + _suffix;
                }
            }
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// UniqueVisitors has no case in InitChart, so choosing it makes InitChart throw
        /// ArgumentException.
        /// </summary>
        public enum ChartTypes
        {
            PieChart = 0,
            PieChart3D = 1,
            StackAreaChart = 2,
            UniqueVisitors = 3,
            TransferredData = 4,
            LineChart = 5,
            SplineChart = 6,
            StackSplineAreaChart = 7,
            StackLineChart = 8,
        }

        /// <summary>
        /// Only Bytes and Packets are summed when ReduceAxeX merges two rows; every other type is
        /// averaged. Percentage switches the Y labels to PercentageRender.
        /// </summary>
        public enum DataTypes
        {
            Unknown = 0,
            Bytes = 1,
            BitsPerSecond = 2,
            Packets = 3,
            PacketsPerSecond = 4,
            Percentage = 5,
            Visitors = 6,
            VisitorsPerSecond = 7,
            // The names the web library (014) uses for the same rates, and its connection counts.
            BitRate = BitsPerSecond,
            AvgBPSx = BitsPerSecond,
            PacketsRate = PacketsPerSecond,
            Connections = 8
        }

        #endregion

        #region Properties

        /// <summary>
        /// Copied into the PieChart settings, and for 3D pies into the PieChart3D settings too.
        /// </summary>
        public double OthersCategoryPercent
        {
            get { return _othersCategoryPercent; }
            set { _othersCategoryPercent = value; }
        }

        /// <summary>
        /// Applied to the pie settings only when it is not null or empty; otherwise the library's
        /// own text stays.
        /// </summary>
        public string OthersCategoryText { get; set; }

        /// <summary>
        /// Returns the shared static array itself, so writing into it changes the colours of every
        /// Chart instance.
        /// </summary>
        public static System.Drawing.Color[] ChartColors
        {
            get { return _chartColors; }
        }

        public ChartTypes ChartType
        {
            get { return type; }
            set { type = value; }
        }

        public bool ShowLegend
        {
            get { return showLegend; }
            set { showLegend = value; }
        }

        public DataTable DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public string ImagePipePageName
        {
            get { return imagePipePageName; }
            set { imagePipePageName = value; }
        }

        public DataTypes DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

        /// <summary>
        /// Ignored when DataType is Percentage; see InitStackAreaChart and InitTransferredData.
        /// </summary>
        public BytesRenderer DataTypeRenderer
        {
            get { return dataTypeRenderer; }
            set { dataTypeRenderer = value; }
        }

        public double YRangeMax
        {
            get { return _yrangeMax; }
            set { _yrangeMax = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Writes the current chart as PNG. Load must have run first, since the chart is only
        /// created there.
        /// </summary>
        public void Save(Stream stream)
        {
            chart.SaveTo(stream, ImageFormat.Png);
        }

        /// <summary>
        /// InitChart has to come first: it creates the chart and sizes the axes from DataSource,
        /// and LoadChartData then binds to that chart. Each call builds a fresh chart with a new
        /// id.
        /// </summary>
        public void Load()
        {
            InitChart();
            LoadChartData();
        }

        /// <summary>
        /// Wraps the index by the palette length, so index 15 gives the second colour. A negative
        /// index gives a negative remainder and throws.
        /// </summary>
        public static Color LegendColor(int index)
        {
            Color color = Color.Gray;
            color = ChartColors[index % ChartColors.Length];
            return color;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Every call makes a new chart, so any state from an earlier Load is dropped. The image is
        /// deployed through the session and served through ImagePipePageName. Line, stacked line
        /// and spline charts all share InitStackAreaChart. TransferredData does not set
        /// chart.ChartType here and is configured by InitTransferredData instead.
        /// </summary>
        private void InitChart()
        {
            chart = new UltraChart();
            _id = string.Format("NTACHART_{0}_", DateTime.Now.Ticks);
            chart.ID = _id;
            chart.DeploymentScenario.ImageType = ImageFormat.Png;
            chart.DeploymentScenario.Scenario = ImageDeploymentScenario.Session;
            chart.ImagePipePageName = ImagePipePageName;
            chart.Width = new Unit(Width);
            chart.Height = new Unit(Height);
            chart.BackColor = Color.White;
            chart.Border.Thickness = 0;
            chart.JavaScriptEnabled = false;
            chart.ColorModel.CustomPalette = _chartColors;
            chart.ColorModel.ModelStyle = ColorModels.CustomSkin;
            chart.Legend.Visible = ShowLegend;

            switch (ChartType)
            {
                case ChartTypes.PieChart:
                    chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.PieChart;
                    InitPieChart();
                    break;

                case ChartTypes.PieChart3D:
                    chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.PieChart3D;
                    InitPieChart3D();
                    break;

                case ChartTypes.StackAreaChart:
                    chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.StackAreaChart;
                    InitStackAreaChart();
                    break;
                case ChartTypes.LineChart:
                    chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.LineChart;
                    InitStackAreaChart();
                    break;

                case ChartTypes.StackSplineAreaChart:
                    chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.StackSplineAreaChart;
                    chart.SplineAreaChart.SplineTension = 0.2f;
                    InitStackAreaChart();
                    break;

                case ChartTypes.StackLineChart:
                    chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.StackLineChart;
                    InitStackAreaChart();
                    break;

                case ChartTypes.SplineChart:
                    chart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.SplineChart;
                    chart.SplineChart.SplineTension = 0.2f;
                    InitStackAreaChart();
                    break;

                case ChartTypes.TransferredData:
                    InitTransferredData();
                    break;

                default:
                    throw new ArgumentException("Unsupported Chart Type.");
            }

            // Runs after the type-specific setup and for every chart type, not only for pies.
            if (!string.IsNullOrEmpty(OthersCategoryText))
            {
                chart.PieChart.OthersCategoryText = OthersCategoryText;
            }
        }

        /// <summary>
        /// Applies the 3D camera and pie thickness first, then reuses the 2D pie settings.
        /// </summary>
        private void InitPieChart3D()
        {
            chart.Transform3D.XRotation = 7;
            chart.Transform3D.YRotation = 3;
            chart.Transform3D.ZRotation = -39;
            chart.Transform3D.Perspective = 10;
            chart.Transform3D.Scale = 90;

            chart.PieChart3D.RadiusFactor = 129;
            chart.PieChart3D.PieThickness = 9;
            chart.PieChart3D.OthersCategoryPercent = OthersCategoryPercent;

            InitPieChart();
        }

        /// <summary>
        /// With a legend, slice labels show the value followed by a percent sign
        /// ("&lt;DATA_VALUE:0.##&gt;%", so 12.5 becomes "12.5%"); without one, they show the item
        /// label.
        /// </summary>
        private void InitPieChart()
        {
            if(ShowLegend)
            {
                chart.Legend.Location = LegendLocation.Right;
                chart.Legend.SpanPercentage = 22;
                chart.Legend.BorderThickness = 0;
                chart.Legend.Margins.Left = 15;
                chart.Legend.BackgroundColor = Color.White;

                chart.PieChart.Labels.FormatString = "<DATA_VALUE:0.##>%";
            } else
            {
                chart.PieChart.Labels.FormatString = "<ITEM_LABEL>";
            }

            chart.PieChart.OthersCategoryPercent = OthersCategoryPercent;
        }

        /// <summary>
        /// Builds the culture's x-axis date format. When the first cell of the first row is not a
        /// date from today, the format includes the date. With en-US, "M/d/yyyy" becomes "M/d/yy"
        /// through FormatYear, and " h:mm tt" is added; FormatMinutes then gives "M/d/yy h tt".
        /// DateTimeRenderer adds the minutes back for times that have them. A cell that fails to
        /// parse leaves date as DateTime.MinValue, so the date is shown. With today's data or no
        /// rows, the short time is returned without "tt", so "h:mm tt" becomes "h:mm".
        /// </summary>
        public string FormatXAxeLabel()
        {
            bool showDate = false;
            if(DataSource != null && DataSource.Rows.Count > 0)
            {
                DateTime date = DateTime.Now;
                if (DataSource.Rows[0][0] != null && !DateTime.TryParse(DataSource.Rows[0][0].ToString(), out date))
                {
                    _log.WarnFormat("Can't parse: DataSource.Rows[0][0] = {0}, DateTime.Now = {1}", DataSource.Rows[0][0], date);
                }
                DateTime now = DateTime.Now;
                if (date.Year != now.Year || date.Month != now.Month || date.Day != now.Day)
                {
                    showDate = true;
                }
            }

            string result = "";
            if (showDate)
            {
                result = DateTimeFormatInfo.CurrentInfo.ShortDatePattern;
                result = FormatYear(result) + " ";
                result += DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                result = FormatMinutes(result);
                return result;
            }
            {
                result = DateTimeFormatInfo.CurrentInfo.ShortTimePattern;
                int indexOfTt = result.IndexOf("tt");
                if (indexOfTt > -1)
                {
                    result = result.Remove(indexOfTt, 2);
                }
                return result.Trim(new[] {' '});
            }
        }

        /// <summary>
        /// Removes the first ":mm" only when the pattern also contains a "t" (an AM/PM designator),
        /// so "h:mm tt" becomes "h tt" while "H:mm" stays as it is. Null gives an empty string.
        /// </summary>
        public static string FormatMinutes(string pDateTimeFormat)
        {
            if (pDateTimeFormat == null)
            {
                return string.Empty;
            }
            int indexOfMinutes = pDateTimeFormat.IndexOf(":mm");
            if (indexOfMinutes > -1)
            {
                if (pDateTimeFormat.IndexOf("t") > -1)
                {
                    return pDateTimeFormat.Remove(indexOfMinutes, 3);
                }
            }
            return pDateTimeFormat;
        }

        /// <summary>
        /// Shortens the first four-letter or three-letter year to "yy", for example "M/d/yyyy" to
        /// "M/d/yy"; "yy" is left untouched. Null gives an empty string.
        /// </summary>
        public static string FormatYear(string pDateTimeFormat)
        {
            if (pDateTimeFormat == null)
            {
                return string.Empty;
            }
            int indexOfYears = pDateTimeFormat.IndexOf("yyyy");
            if (indexOfYears > -1)
            {
                return pDateTimeFormat.Remove(indexOfYears, 2);
            }
            indexOfYears = pDateTimeFormat.IndexOf("yyy");
            if (indexOfYears > -1)
            {
                return pDateTimeFormat.Remove(indexOfYears, 1);
            }
            return pDateTimeFormat;
        }

        /// <summary>
        /// Shared setup for the area, line and spline charts. The Y renderer is chosen in this
        /// order: PercentageRender for Percentage, then the caller's DataTypeRenderer, then a
        /// BytesRenderer for DataType. The Y extent is measured before the AddExtent padding is
        /// added, and both use the data as it is now, before binding.
        /// </summary>
        private void InitStackAreaChart()
        {
            GradientEffect gradientEffect1 = new GradientEffect();
            chart.Effects.Effects.Add(gradientEffect1);
            
            chart.Data.SwapRowsAndColumns = true;

            chart.Axis.BackColor = Color.White;

            chart.Axis.X.Labels.Font = new Font("Verdana", 7f);
            chart.Axis.Y.Labels.Font = new Font("Verdana", 7f);

            // A new UltraChart may have no label hash, and the renderers below must be registered
            // in it before the format strings that name them are used.
            if (chart.LabelHash == null)
            {
                chart.LabelHash = new Hashtable();
            }

            BaseRenderLabel dataTypeRenderer;
            if (DataType == DataTypes.Percentage)
            {
                dataTypeRenderer = new PercentageRender();
            } else
            {
                if (this.dataTypeRenderer != null)
                {
                    dataTypeRenderer = this.dataTypeRenderer;
                } else
                {
                    dataTypeRenderer = new BytesRenderer(DataType);
                }
            }

            ComputeAndSetAxisExtent(this.chart.Axis.Y, chart.Axis.Y.Labels.Font, dataTypeRenderer);
            // The "<BYTES_L>" format string makes the library call this renderer's
            // ToString(Hashtable), which reads the DATA_VALUE entry.
            chart.LabelHash["BYTES_L"] = dataTypeRenderer;
            chart.Axis.Y.Labels.ItemFormat = AxisItemLabelFormat.ItemLabel;
            chart.Axis.Y.Labels.ItemFormatString = "<BYTES_L>";
            chart.Axis.Y.Labels.SetDirty(true);
            
            string axeLabelFormat = FormatXAxeLabel();
            chart.LabelHash["SW_DATETIME"] = new DateTimeRenderer(axeLabelFormat, "ITEM_LABEL");
            chart.Axis.X.Labels.ItemFormatString = "<SW_DATETIME>";

            chart.Axis.X.Labels.HorizontalAlign = StringAlignment.Near;
            chart.Axis.X.Labels.VerticalAlign = StringAlignment.Near;

            // The X extent comes from the widest rendered first-column label, using the date
            // renderer just registered.
            this.ComputeAndSetAxisExtent(this.chart.Axis.X, this.chart.Axis.X.Labels.Font, (BaseRenderLabel) this.chart.LabelHash["SW_DATETIME"]);

            this.chart.Axis.X.LineThickness = 1;
            this.chart.Axis.X.RangeType = AxisRangeType.Automatic;
            this.chart.Axis.X.TickmarkStyle = AxisTickStyle.DataInterval;
            this.chart.Axis.X.ScrollScale.Scroll = 1.0;
            this.chart.Axis.X.MajorGridLines.Visible = false;
            this.chart.Axis.X.MinorGridLines.Visible = false;
            this.chart.Axis.X.Labels.Orientation = TextOrientation.Auto;
            this.chart.Axis.X.Visible = true;
            this.chart.Axis.X2.Visible = false;

            this.chart.Axis.Y.LineThickness = 1;
            this.chart.Axis.Y.TickmarkStyle = AxisTickStyle.DataInterval;
            this.chart.Axis.Y.Visible = true;
            this.chart.Axis.Y.Labels.FontColor = Color.DimGray;
            this.chart.Axis.Y.Labels.HorizontalAlign = StringAlignment.Far;
            this.chart.Axis.Y.Labels.VerticalAlign = StringAlignment.Center;
            this.chart.Axis.Y.MajorGridLines.Visible = true;
            this.chart.Axis.Y.MinorGridLines.Visible = false;
            this.chart.Axis.Y.Margin.Far.Value = 0.0;

            // False means the padding is based on the largest row total across the series, since
            // these charts stack their values.
            this.chart.Axis.Y.Extent = AddExtent(this.chart.Axis.Y.Extent, false);

            if (YRangeMax != 0)
            {
                chart.Axis.Y.RangeType = AxisRangeType.Custom;
                chart.Axis.Y.RangeMax = YRangeMax;
            }

            this.chart.Tooltips.Display = TooltipDisplay.MouseMove;

            this.chart.Legend.Location = LegendLocation.Right;
            this.chart.Legend.SpanPercentage = 22;
            this.chart.Legend.BorderThickness = 0;
            this.chart.Legend.BackgroundColor = Color.White;

            this.chart.AreaChart.NullHandling = NullHandling.DontPlot;
            this.chart.AreaChart.MidPointAnchors = false;
            this.chart.AreaChart.TreatDateTimeAsString = true;
        }

        

        /// <summary>
        /// InitChart has already run at this point, so an empty or missing table only hides the
        /// chart.
        /// </summary>
        private void LoadChartData()
        {
            if (DataSource == null || DataSource.Rows.Count == 0)
            {
                chart.Visible = false;
                return;
            }

            if (ChartType == ChartTypes.PieChart || ChartType == ChartTypes.PieChart3D)
            {
                // For pies, adds a gray fill override whose Row equals the row count, one past the
                // last data row index.
                Override col = new Override
                {
                    Column = -2,
                    Row = DataSource.Rows.Count
                };

                col.PE.Fill = Color.Gray;
                chart.Override.Add(col);
            }

            chart.DataSource = DataSource;
            chart.DataBind();
        }

        /// <summary>
        /// Column chart setup. Dates are shown as series labels through SW_DATETIME, which reads
        /// the default "SERIES_LABEL" key. Y labels use the same renderer choice as
        /// InitStackAreaChart, under the "CONVERTED_BYTES" key. The Y extent is padded based on the
        /// largest single cell. Both extents are measured before the rows are reduced.
        /// </summary>
        private void InitTransferredData()
        {
            chart.Height = Height;
            chart.Width = Width;
            chart.Border.Thickness = 0;
            chart.BackColor = Color.White;

            chart.Data.ZeroAligned = true;

            chart.Axis.X.Labels.Font = new Font("Verdana", 7.86f, FontStyle.Regular, GraphicsUnit.Point, (System.Byte)0);
            chart.Axis.X.Labels.HorizontalAlign = StringAlignment.Near;
            chart.Axis.X.Labels.ItemFormat = AxisItemLabelFormat.Custom;
            chart.Axis.X.Labels.Orientation = TextOrientation.Auto;
            chart.Axis.X.LineThickness = 1;
            chart.Axis.X.Labels.SeriesLabels.Font = new Font("Verdana", 6.59f, FontStyle.Regular, GraphicsUnit.Point, (System.Byte)0);
            chart.Axis.X.Labels.SeriesLabels.VerticalAlign = StringAlignment.Near;
            chart.Axis.X.Labels.SeriesLabels.Format = AxisSeriesLabelFormat.SeriesLabel;

            if(chart.LabelHash == null)
            {
                chart.LabelHash = new Hashtable();
            }

            string axeLabelFormat = FormatXAxeLabel();
            chart.LabelHash["SW_DATETIME"] = new DateTimeRenderer(axeLabelFormat);

            this.ComputeAndSetAxisExtent(this.chart.Axis.X, this.chart.Axis.X.Labels.SeriesLabels.Font, (BaseRenderLabel)this.chart.LabelHash["SW_DATETIME"]);
            chart.Axis.X.Labels.SeriesLabels.FormatString = "<SW_DATETIME>";
            chart.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.Auto;
            chart.Axis.X.RangeType = AxisRangeType.Automatic;
            chart.Axis.X.ScrollScale.Scroll = 1d;
            chart.Axis.X.TickmarkInterval = 1;
            chart.Axis.X.TickmarkStyle = AxisTickStyle.DataInterval;
            chart.Axis.X.Visible = true;

            chart.Axis.Y.Labels.Font = new Font("Verdana", 6.59f);
            chart.Axis.Y.Labels.FontColor = Color.DimGray;
            chart.Axis.Y.Labels.HorizontalAlign = StringAlignment.Far;
            chart.Axis.Y.Visible = true;
            chart.Axis.Y.TickmarkStyle = AxisTickStyle.DataInterval;

            BaseRenderLabel dataTypeRenderer;
            if (DataType == DataTypes.Percentage)
            {
                dataTypeRenderer = new PercentageRender();
            } else
            {
                if (this.dataTypeRenderer != null)
                {
                    dataTypeRenderer = this.dataTypeRenderer;
                } else
                {
                    dataTypeRenderer = new BytesRenderer(DataType);
                }
            }
            chart.LabelHash["CONVERTED_BYTES"] = dataTypeRenderer;
            chart.Axis.Y.Labels.ItemFormat = AxisItemLabelFormat.ItemLabel;
            chart.Axis.Y.Labels.ItemFormatString = "<CONVERTED_BYTES>";
            chart.Axis.Y.Labels.SetDirty(true);

            chart.Axis.Y.LineThickness = 1;

            ComputeAndSetAxisExtent(chart.Axis.Y, chart.Axis.Y.Labels.Font, (BaseRenderLabel)chart.LabelHash["CONVERTED_BYTES"]);
            chart.Axis.Y.Extent = AddExtent(chart.Axis.Y.Extent, true);
            
            GradientEffect gradientEffect1 = new GradientEffect();
            chart.Effects.Effects.Add(gradientEffect1);

            chart.EmptyChartText = String.Empty;

            // DataSource itself is replaced by the reduced copy, or stays null, so LoadChartData
            // and any later Load start from the reduced table.
            DataSource = ReduceAxeX(DataSource)?.Copy();

            InitChartSeries();
        }

        /// <summary>
        /// Adds 20 pixels when the largest Y value is below 0.00001, and 10 otherwise; with a
        /// current extent of 40, all-zero data gives 60 and any larger data gives 50.
        /// </summary>
        private int AddExtent(int currentAxeYExtent, bool isBarChart)
        {
            if (GetMaxValueOnYAxe(isBarChart) < 0.00001)
            {
                currentAxeYExtent = currentAxeYExtent + 20;
            }
            else
            {
                currentAxeYExtent = currentAxeYExtent + 10;
            }

            return currentAxeYExtent;
        }

        /// <summary>
        /// Builds an X axis with continuous data labels and a numeric Y axis starting at 0 inside a
        /// ChartArea for a column layer, then binds the data when there are rows. LoadChartData
        /// binds again afterwards.
        /// </summary>
        private void InitChartSeries()
        {

            AxisItem xAxis = new AxisItem
                {
                    axisNumber = AxisNumber.X_Axis,
                    TickmarkStyle = AxisTickStyle.DataInterval,
                    Labels = {ItemFormat = AxisItemLabelFormat.Custom, Orientation = TextOrientation.Auto},
                    MinorGridLines = {Visible = false},
                    ScrollScale = {Visible = true}
                };

            AxisItem yAxis = new AxisItem
                {
                    axisNumber = AxisNumber.Y_Axis,
                    DataType = AxisDataType.Numeric,
                    RangeMin = 0,
                    RangeType = AxisRangeType.Automatic,
                    TickmarkStyle = AxisTickStyle.DataInterval,
                    MinorGridLines = {Visible = false}
                };

            ChartArea graphArea = new ChartArea();

            graphArea.Axes.Add(xAxis);
            graphArea.Axes.Add(yAxis);

            graphArea.Visible = true;

            ChartLayerAppearance barChart = new ChartLayerAppearance()
                {
                    ChartArea = graphArea, 
                    ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.ColumnChart,
                    AxisX = xAxis,
                    AxisY = yAxis,
                };

            barChart.AxisX.SetLabelAxisType = Infragistics.UltraChart.Core.Layers.SetLabelAxisType.ContinuousData;

            if (DataSource != null && DataSource.Rows.Count > 0)
            {
                chart.DataSource = DataSource;
                chart.DataBind();
            }
        }

        private double GetMaxValueOnYAxe(bool isBarChart)
        {
            double sum = 0;
            double sumMax = sum;
            if (DataSource == null)
                return sumMax;
            foreach (DataRow row in DataSource.Rows)
            {
                for (int i = 1; i < row.ItemArray.Length; i++)
                {
                    if (isBarChart)
                    {
                        sum = Convert.ToDouble(row.ItemArray[i]);
                    } else
                    {
                        sum += Convert.ToDouble(row.ItemArray[i]);
                    }

                    if (sum > sumMax)
                        sumMax = sum;
                }
                sum = 0;
            }

            return sumMax;
        }

        /// <summary>
        /// Calls RenderLabel directly, not the catching ToString, so a value that fails to convert
        /// throws out of Load. Non-Y axes measure only first-column labels; the Y axis measures
        /// every value cell and the YRangeMax label.
        /// </summary>
        private void ComputeAndSetAxisExtent(AxisAppearance axis, Font font, BaseRenderLabel render)
        {
            string longestString = "";
            // InitChart runs before LoadChartData checks for empty data, so with no DataSource
            // there is nothing to measure and the extent stays as it is.
            if (DataSource == null)
                return;
            if (axis != this.chart.Axis.Y)
            {
                foreach (DataRow row in DataSource.Rows)
                {
                    string label = render.RenderLabel(row[0]);
                    if (longestString.Length < label.Length)
                    {
                        longestString = label;
                    }
                }
            } else
            {
                if (YRangeMax != 0)
                {
                    longestString = render.RenderLabel(YRangeMax);
                }

                foreach (DataRow row in DataSource.Rows)
                {
                    for (int i = 1; i < DataSource.Columns.Count; i++)
                    {
                        string label = render.RenderLabel(row[i]);
                        if (longestString.Length < label.Length)
                        {
                            longestString = label;
                        }
                    }
                }
            }

            int textSize = CalculateTextSize(longestString, font);

            // The extent is the measured width less 5 pixels, so a longest label 48 pixels wide
            // gives an extent of 43.
            axis.Extent = textSize - 5;
        }

        /// <summary>
        /// The bitmap only supplies a Graphics to measure with; the text is not limited to its 300
        /// by 50 size, and the width is truncated to a whole number of pixels.
        /// </summary>
        public static int CalculateTextSize(string inputText, Font font)
        {
            int textWidth;

            using (Bitmap canvasImage = new Bitmap(300, 50))
            {
                Graphics outputCanvas = Graphics.FromImage(canvasImage);
                textWidth = (int)outputCanvas.MeasureString(inputText, font).Width;
            }

            return textWidth;
        }

        /// <summary>
        /// Halves tables of 30 or more rows by merging each odd row with the row before it, keeping
        /// the odd row's first-column label. For Bytes, values 4 and 6 merge to 10; for
        /// BitsPerSecond they merge to 5. With 31 rows the last row has no partner and is dropped,
        /// giving 15 rows. Tables of fewer rows are returned as the same instance. ItemArray yields
        /// a fresh array, so the source rows are left unchanged.
        /// </summary>
        public DataTable ReduceAxeX(DataTable data)
        {
            int minChartEntries = 30;

            if (data == null)
            {
                _log.Debug("ReduceAxeX: DataTable is null.");
                return null;
            }

            _log.DebugFormat("ReduceAxeX: Chart count is '{0}' entries", data.Rows.Count);
            if (data.Rows.Count < minChartEntries)
            {
                _log.DebugFormat("ReduceAxeX: Chart rows is lower then '{0}', returning.", minChartEntries);
                return data;
            }
            

            DataTable result = new DataTable();

            foreach (DataColumn column in data.Columns)
            {
                result.Columns.Add(column.ColumnName , column.DataType);
            }

            int i = 0;
            foreach (DataRow row in data.Rows)
            {
                if (i % 2 != 0)
                {
                    try
                    {
                        var prevData = data.Rows[i - 1].ItemArray;
                        object[] array = row.ItemArray;

                        for (int j = 1; j < array.Length; j++)
                        {
                            if (DataType == DataTypes.Bytes ||
                                DataType == DataTypes.Packets)
                            {
                                array[j] = Convert.ToDouble(array[j]) + Convert.ToDouble(prevData[j]);
                            } else
                            {
                                array[j] = (Convert.ToDouble(array[j]) + Convert.ToDouble(prevData[j])) / 2;
                            }
                        }

                        result.Rows.Add(array);
                    } catch (Exception ex)
                    {
                        // A failed conversion ends the merging, and the rows merged so far are
                        // still returned.
                        _log.WarnFormat("ReduceAxeX: Chart Exception: {0}", ex);
                        break;
                    }
                }
                i++;
            }

            _log.DebugFormat("ReduceAxeX: Chart count reduced to '{0}' entries.", result.Rows.Count);
            return result.Copy();
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Shared by the whole control, including the nested label renderers, which log their
        /// conversion failures through it.
        /// </summary>
        private static ValteMex.Logging.Log _log = new ValteMex.Logging.Log("Chart");
        /// <summary>
        /// The hidden field is added during Init so that ASP.NET restores its posted value before
        /// RenderContents reads it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            previousImage = new HtmlInputHidden();
            previousImage.ID = "PrevImage";
            this.Controls.Add(previousImage);
        }

        /// <summary>
        /// Builds the chart at render time, so every property set before rendering takes effect.
        /// The chart is added to Controls only while it renders into a string buffer, and removed
        /// again afterwards.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {
            Load();
            this.Controls.Add(chart);
            output.WriteLine("<div style='height:{0}'>",chart.Height.ToString());

            TextWriter chartOutput = new StringWriter();
            HtmlTextWriter chartWriter = new HtmlTextWriter(chartOutput);

            chart.RenderControl(chartWriter);

            // Session holds, under this control's ClientID, the list of chart ids rendered before;
            // the first render for this ClientID starts it with its own id, and has nothing to purge.
            var chartImages = ((List<string>)(this.Context.Session[this.ClientID]));
            List<string> removeChartImages = new List<string>();
            List<string> currentImages = new List<string>();

            // On a postback that showed an image, the last id is kept: with an old list [A,B], the
            // new list becomes [B,C] and only keys containing A are purged. Without a shown image,
            // the new list is [C] and keys containing A or B are purged.
            if (chartImages != null)
            {
                int currentImagesOffset;
                if (string.IsNullOrEmpty(previousImage.Value))
                {
                    currentImagesOffset = 0;
                } else
                {
                    currentImagesOffset = 1;
                    currentImages.Add(chartImages[chartImages.Count - 1]);
                }
                currentImages.Add(_id);
                this.Context.Session[this.ClientID] = currentImages;

                foreach (string key in this.Context.Session.Keys)
                {
                    for (int i = 0; i < (chartImages.Count - currentImagesOffset); i++)
                    {
                        if (key.Contains(chartImages[i]))
                        {
                            removeChartImages.Add(key);
                        }
                    }
                }
                // Keys are collected first and removed afterwards, because changing the session
                // while enumerating its Keys would invalidate the enumeration.
                removeChartImages.ForEach(n => this.Context.Session.Remove(n));
            }
            else
            {
                this.Context.Session[this.ClientID] = new List<string> { _id };
            }

            var tmpChartID = this.ClientID + "_tmpChart";
            // Every img tag gets the id ClientID_tmpChart, so the stored markup can later be found
            // by that id.
            var currentChart = chartOutput.ToString().Replace("<img", string.Format("<img id='{0}'", tmpChartID));
            var previousChartKey = this.ClientID + "_prevChart";
            var previousChart = this.Context.Session[previousChartKey] as string;

            // The previous image stays visible while the new one loads hidden; its onload copies
            // its src into the visible image, which avoids an empty frame.
            if (!string.IsNullOrEmpty(previousImage.Value) && !string.IsNullOrEmpty(previousChart))
            {
                output.Write(previousChart);
                var nextChart = chartOutput.ToString().Replace("<img", string.Format("<img style='display:none' onload=\"document.getElementById('{0}').src=this.src\" ", tmpChartID));

                output.Write(nextChart);
            } else
            {
                output.Write(currentChart);
            }
            // Stored both in the hidden field and in the session, because the swap above needs the
            // posted value and the stored markup together.
            previousImage.Value = currentChart;
            this.Context.Session[previousChartKey] = currentChart;

            this.Controls.Remove(chart);
            output.WriteLine("</div>");

            // Renders the child controls after the hidden field was updated, so the page carries
            // the current markup.
            base.RenderContents(output);
        }

        #endregion
    }
}
