/*
 * Holds the configuration and per-request state of one chart. LoadFromXML fills the static
 * definition from an XML node, and LoadResourceProperties then applies request parameters such as
 * size, period, sample size, net object and custom poller. Subclasses override LoadData,
 * CreateChart and the other virtual hooks to produce the chart itself. The Period and SampleSize
 * setters derive the start and end times, the sample minutes and the sample text, which macro
 * expansion, trend queries and percentile queries read later, so those setters must run first.
 * SetupSubsets fills subset fields and bandwidths, PopulateTrendData fills TrendLines, and
 * AddAnnotions adds percentile and threshold lines.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using ValteMex.Logging;
using ValteMex.NPM.Common.Models;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web.DAL;
using SettingsDAL = ValteMex.Orion.Web.DAL.SettingsDAL;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Orion.Web.NpmAdapters;

namespace ValteMex.Orion.Web.Charting
{
    /// <summary>
    /// Base chart description shared by the concrete chart types. Most fields are written once by
    /// LoadFromXML and read through getter-only properties, so the Allow*, SLA and comparison
    /// settings can come only from the XML definition or from a subclass.
    /// </summary>
    public class ChartInfo
    {
        /// <summary>
        /// Fixed object type reported by ObjectType, identical for every chart instance.
        /// </summary>
        private const string mObjectType = "Chart";
        private string mShortName;
        private long mChartID;
        private string mName;
        private string mPoller;
        private string mWhere;
        private string mTitle;
        private string mSubTitle;
        private string mSubTitle2;
        private string mDataTableName;
        /// <summary>
        /// Starts at -1 from the constructor; the XML FontSize element maps SMALL, MEDIUM and LARGE
        /// to 2, 1 and 0, and LoadResourceProperties later overwrites it with a request or settings
        /// value.
        /// </summary>
        private int mFontSize;
        private bool mManualScale;
        private string mScaleMaxY;
        private string mScaleMinY;
        private int mTop;
        private string mYAxisLabel;
        private string mRYAxisLabel;
        private string mXAxisLabel;
        private int mComparisonSubsets;
        private bool mComparisonAsNormal;
        private int mRAxisSubsets;
        private double mBarWidth;
        private string mIcon;
        private string mUnits;
        private bool mRescaleable;
        /// <summary>
        /// Defaults to "1000" in the constructor; AddAnnotions compares it with "1024" to choose
        /// how the percentile value is converted for display.
        /// </summary>
        private string mRescaleMode;
        /// <summary>
        /// Holds the chart's SQL after FormatSQLQuery has collapsed its whitespace; GetDataForTrend
        /// prefers it over the query it would otherwise build from DataTableName, Where and the
        /// subset field.
        /// </summary>
        private string mSQL;
        private string mAnnotation;
        private string mAnnotationText;
        private string mSLA;
        private string mSLAText;
        private string mChartStyle;
        private EPlotStyle mPlotStyle;
        private EPlotStyleII mComparisonPlotStyle;
        private ESpecificPlotMode mSpecificPlotMode;
        private bool mFloatingBars;
        private bool mAllowArea;
        private bool mAllowAreaStacked;
        private bool mAllowAreaStackedPercent;
        private bool mAllowBar;
        private bool mAllowBarStacked;
        private bool mAllowBarStackedPercent;
        private bool mAllowHistogram;
        private bool mAllowHorizontalBar;
        private bool mAllowHorizontalBarStacked;
        private bool mAllowHorizontalBarStackedPercent;
        private bool mAllowLine;
        private bool mAllowPoints;
        private bool mAllowBestFitLine;
        private bool mAllowBestFitLineII;
        private bool mAllowBestFitCurve;
        private bool mAllowBestFitCurveII;
        private bool mAllowPointsPlusLine;
        private bool mAllowPointsPlusSpline;
        private bool mAllowRibbon;
        private bool mAllowSpline;
        private bool mAllowStep;
        private IList<Subset> mSubsets = new List<Subset>();
        private IList<Axis> mAxis = new List<Axis>();
        /// <summary>
        /// 1 for "RankMode" and 0 for "MaxValueMode" or any other text read from XML.
        /// </summary>
        private int mSubsetSortMode;

        /// <summary>
        /// Static, so every chart instance writes to one shared logger.
        /// </summary>
        private static Log log = new Log();

        /// <summary>
        /// Set by LoadResourceProperties only when the poller lookup returns non-null; while it is
        /// set, SetupSubsets, ParseMacro, IsTrendAllowed and PopulateTrendData switch to their
        /// custom-poller branches.
        /// </summary>
        private CustomPoller _customPoller;

        private CustomPollerAssignment _customPollerAssignment;

        private NetObject _netObject;

        private string _displayName;

        private string _netObjectID;

        private string _period;

        private string _sampleSize;

        private string _sampleText;

        private string _plotColor;

        private string _barColor;

        private string _lineColor;

        private string _rows;

        /// <summary>
        /// Defaults to 400 from the constructor, but LoadResourceProperties overwrites it with 0
        /// whenever the Width parameter is missing or not an integer.
        /// </summary>
        private int _width;

        private int _height;

        /// <summary>
        /// Read-only copy of the "Web-ChartPercentile" setting taken once in the constructor;
        /// AddAnnotions skips percentile lines when it is 0 or less, and CalcPercentile uses it as
        /// the TOP n PERCENT value.
        /// </summary>
        private readonly int _annPercentile;

        /// <summary>
        /// Set to 1 in the constructor and, being private, changed nowhere else in this class, so
        /// annotation values pass through it unscaled.
        /// </summary>
        private double _divider;

        private IList<double> _horzLineAnnotations;

        /// <summary>
        /// Static, so the percentile caption written by AddAnnotions is shared by all chart
        /// instances and holds whatever the last chart that drew a percentile line wrote.
        /// </summary>
        private static string annPercValue;

        private List<double> _customHorzLineAnnotations;

        private List<string> _customHorzLineAnnotationsText;

        private List<DateTime> _trendXValues;

        private List<double> _trendYValues;

        private bool _allowTrend;

        private IList<DatePoint> _trendLineArray;

        /// <summary>
        /// Keyed by subset name for table-based charts and by result table name for custom-poller
        /// charts, as filled by PopulateTrendData.
        /// </summary>
        private Dictionary<string, IList<DatePoint>> _trendLines;

        private string _horzLineAnnotationText;

        /// <summary>
        /// Derived from SampleSize by Periods.ConvertIntervalToMinutes each time SampleSize is set,
        /// and read by the trend and SQL code instead of reparsing the string.
        /// </summary>
        private int _sampleSizeInMinutes;

        /// <summary>
        /// Written only through the ref arguments that the Period setter passes to Periods.Parse,
        /// because the StartTime and EndTime setters throw.
        /// </summary>
        private DateTime _startTime;

        private DateTime _endTime;

        public static string AnnPercValue
        {
            get { return annPercValue; }
            set { annPercValue = value; }
        }

        /// <summary>
        /// Initializes the collections and defaults. SampleSize is assigned before Period, and both
        /// setters run here, so StartTime, EndTime, SampleSizeInMinutes and the sample text are
        /// already valid before any XML is loaded. Convert.ToInt32 on the percentile setting throws
        /// if the stored value is not numeric, which fails construction.
        /// </summary>
        public ChartInfo()
        {
            _divider = 1;
            _annPercentile = Convert.ToInt32(SettingsDAL.GetSetting("Web-ChartPercentile").SettingValue);
            _horzLineAnnotations = new List<double>();
            _horzLineAnnotationText = String.Empty;
            _customHorzLineAnnotations = new List<double>();
            _customHorzLineAnnotationsText = new List<String>();
            _trendXValues = new List<DateTime>();
            _trendYValues = new List<double>();
            _allowTrend = true;
            _trendLines = new Dictionary<string, IList<DatePoint>>();

            mRescaleMode = "1000";
            mSpecificPlotMode = ESpecificPlotMode.NONE;
            mFontSize = -1;
            mBarWidth = 0.75D;
            SampleSize = DefaultSampleSize;
            Period = DefaultPeriod;
            Width = 400;
            HelpLinkFragment = string.Empty;
        }

        /// <summary>
        /// Lets subclasses log an exception through the shared static logger without rethrowing it.
        /// </summary>
        protected void BusinessLayerExceptionHandler(Exception ex)
        { log.Error(ex); }

        public CustomPoller CustomPoller
        {
            get { return _customPoller; }
            set { _customPoller = value; }
        }

        public CustomPollerAssignment CustomPollerAssignment
        {
            get { return _customPollerAssignment; }
            set { _customPollerAssignment = value; }
        }

        public String Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        public NetObject NetObject
        {
            get { return _netObject; }
            set { _netObject = value; }
        }

        /// <summary>
        /// The protected setter throws NotSupportedException, so the value can change only when the
        /// Period setter writes the backing field through Periods.Parse.
        /// </summary>
        public virtual DateTime StartTime
        {
            get { return _startTime; }
            protected set { throw new NotSupportedException(); }
        }

        public virtual DateTime EndTime
        {
            get { return _endTime; }
            protected set { throw new NotSupportedException(); }
        }

        public string ObjectType
        {
            get { return mObjectType; }
        }

        public long ChartID
        {
            get { return mChartID; }
            set { mChartID = value; }
        }

        /// <summary>
        /// Upper-cases ShortName with the current culture, so it throws NullReferenceException
        /// until LoadFromXML has read an ID element or ShortName has been assigned.
        /// </summary>
        public virtual string ChartName
        {
            get { return mShortName.ToUpper(); }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public string ShortName
        {
            get { return mShortName; }
            set { mShortName = value; }
        }

        public string Poller
        {
            get { return mPoller; }
            set { mPoller = value; }
        }

        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }

        public string SubTitle
        {
            get { return mSubTitle; }
            set { mSubTitle = value; }
        }

        public string SubTitle2
        {
            get { return mSubTitle2; }
            set { mSubTitle2 = value; }
        }

        public string DataTableName
        {
            get { return mDataTableName; }
            set { mDataTableName = value; }
        }

        public string ChartStyle
        {
            get { return mChartStyle; }
        }

        public bool FloatingBars
        {
            get { return mFloatingBars; }
            set { mFloatingBars = value; }
        }

        public EPlotStyle PlotStyle
        {
            get { return mPlotStyle; }
            set { mPlotStyle = value; }
        }

        public EPlotStyleII ComparisonPlotStyle
        {
            get { return mComparisonPlotStyle; }
        }

        public bool ComparisonAsNormal
        {
            get { return mComparisonAsNormal; }
        }

        public ESpecificPlotMode SpecificPlotMode
        {
            get { return mSpecificPlotMode; }
        }

        public bool Rescaleable
        {
            get { return mRescaleable; }
        }

        public bool AllowTrend
        {
            get { return _allowTrend; }
            set { _allowTrend = value; }
        }

        public string RescaleMode
        {
            get { return mRescaleMode; }
        }

        public int SubsetSortMode
        {
            get { return mSubsetSortMode; }
            set { mSubsetSortMode = value; }
        }

        public bool ManualScale
        {
            get { return mManualScale; }
            set { mManualScale = value; }
        }

        public string ScaleMaxY
        {
            get { return mScaleMaxY; }
            set { mScaleMaxY = value; }
        }

        public string ScaleMinY
        {
            get { return mScaleMinY; }
            set { mScaleMinY = value; }
        }

        public string Units
        {
            get { return mUnits; }
            set { mUnits = value; }
        }

        public int FontSize
        {
            get { return mFontSize; }
            set { mFontSize = value; }
        }

        public string YAxisLabel
        {
            get { return mYAxisLabel; }
            set { mYAxisLabel = value; }
        }

        public string RYAxisLabel
        {
            get { return mRYAxisLabel; }
            set { mRYAxisLabel = value; }
        }

        public string XAxisLabel
        {
            get { return mXAxisLabel; }
            set { mXAxisLabel = value; }
        }

        public string Where
        {
            get { return mWhere; }
            set { mWhere = value; }
        }

        public string SQL
        {
            get { return mSQL; }
        }

        public int Top
        {
            get { return mTop; }
            set { mTop = value; }
        }

        public int ComparisonSubsets
        {
            get { return mComparisonSubsets; }
            set { mComparisonSubsets = value; }
        }

        public int RAxisSubsets
        {
            get { return mRAxisSubsets; }
            set { mRAxisSubsets = value; }
        }

        public IList<Subset> Subsets
        {
            get { return mSubsets; }
            protected set { mSubsets = value; }
        }

        public IList<Axis> Axis
        {
            get { return mAxis; }
        }

        /// <summary>
        /// Joins every subset's Field with commas by appending "field," and then cutting the last
        /// character; for fields A and B this yields "A,B". With no subsets the string is empty and
        /// Substring(0, -1) throws ArgumentOutOfRangeException, so the chart needs at least one
        /// subset before this is read.
        /// </summary>
        public string SubsetFields
        {
            get
            {
                string mResult = "";
                foreach (Subset vSubset in mSubsets)
                {
                    mResult += vSubset.Field + ",";
                }
                return mResult.Substring(0, mResult.Length - 1);
            }
        }

        public double BarWidth
        {
            get { return mBarWidth; }
            set { mBarWidth = value; }
        }

        public bool AllowArea
        {
            get { return mAllowArea; }
        }

        public bool AllowAreaStacked
        {
            get { return mAllowAreaStacked; }
        }

        public bool AllowAreaStackedPercent
        {
            get { return mAllowAreaStackedPercent; }
        }

        public bool AllowBar
        {
            get { return mAllowBar; }
        }

        public bool AllowBarStacked
        {
            get { return mAllowBarStacked; }
        }

        public bool AllowBarStackedPercent
        {
            get { return mAllowBarStackedPercent; }
        }

        public bool AllowHistogram
        {
            get { return mAllowHistogram; }
        }

        public bool AllowHorizontalBar
        {
            get { return mAllowHorizontalBar; }
        }

        public bool AllowHorizontalBarStacked
        {
            get { return mAllowHorizontalBarStacked; }
        }

        public bool AllowHorizontalBarStackedPercent
        {
            get { return mAllowHorizontalBarStackedPercent; }
        }

        public bool AllowLine
        {
            get { return mAllowLine; }
        }

        public bool AllowPoints
        {
            get { return mAllowPoints; }
        }

        public bool AllowBestFitLine
        {
            get { return mAllowBestFitLine; }
        }

        public bool AllowBestFitLineII
        {
            get { return mAllowBestFitLineII; }
        }

        public bool AllowBestFitCurve
        {
            get { return mAllowBestFitCurve; }
        }

        public bool AllowBestFitCurveII
        {
            get { return mAllowBestFitCurveII; }
        }

        public bool AllowPointsPlusLine
        {
            get { return mAllowPointsPlusLine; }
        }

        public bool AllowPointsPlusSpline
        {
            get { return mAllowPointsPlusSpline; }
        }

        public bool AllowRibbon
        {
            get { return mAllowRibbon; }
        }

        public bool AllowSpline
        {
            get { return mAllowSpline; }
        }

        public bool AllowStep
        {
            get { return mAllowStep; }
        }

        public string Annotation
        {
            get { return mAnnotation; }
            set { mAnnotation = value; }
        }

        public string AnnotationText
        {
            get { return mAnnotationText; }
        }

        public string SLA
        {
            get { return mSLA; }
        }

        public string SLAText
        {
            get { return mSLAText; }
        }

        public string Icon
        {
            get { return mIcon; }
            set { mIcon = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public string NetObjectID
        {
            get { return _netObjectID; }
            set { _netObjectID = value; }
        }

        /// <summary>
        /// Stores the period text, then parses it into StartTime and EndTime by passing the backing
        /// fields by ref, so Parse can also rewrite _period itself.
        /// </summary>
        public string Period
        {
            get { return _period; }
            set
            {
                _period = value;
                Type chartType = GetType();
                // Only a class whose direct base type is named IpSlaChartInfo takes the overload
                // that parses with the invariant culture; the extra ref arguments exist only to
                // satisfy that overload and their results are not read.
                if (chartType.BaseType != null && chartType.BaseType.Name == "IpSlaChartInfo")
                {
                    int unused1 = 0;
                    var unused2 = string.Empty;
                    var unused3 = false;
                    var invarianCulture = CultureInfo.InvariantCulture;
                    Periods.Parse(ref _period, ref _startTime, ref _endTime, ref unused1, ref unused2, ref unused3, invarianCulture);
                }
                else
                {
                    Periods.Parse(ref _period, ref _startTime, ref _endTime);
                }
                DateTime.SpecifyKind(StartTime, DateTimeKind.Local);
                DateTime.SpecifyKind(EndTime, DateTimeKind.Local);
            }
        }

        public string HelpLinkFragment { get; private set; }

        /// <summary>
        /// Stores the trimmed text, derives the minutes, and builds the display text from the
        /// trailing unit letter. For "60M" the unit is "M" and the number 60, so the plural minutes
        /// resource is formatted with "60"; "1H" picks the singular hours resource. A unit other
        /// than M, H or D, or a non-numeric prefix that TryParse turns into 0, leaves the previous
        /// text or formats 0. A null value throws on Trim, and an empty string throws on Substring.
        /// </summary>
        public string SampleSize
        {
            get { return _sampleSize; }
            set
            {
                _sampleSize = value.Trim();
                _sampleSizeInMinutes = Periods.ConvertIntervalToMinutes(_sampleSize);

                // Updates _sampleText, which displays how the sample size appears on the UI
                // (as you would read it). Used to save time by parsing the string only once.
                string unit = _sampleSize.Substring(_sampleSize.Length - 1);
                // Substring(Length - 1) gives exactly one character whenever it succeeds, so this
                // test never skips the unit handling.
                if (!string.IsNullOrEmpty(unit))
                {
                    string numberString = _sampleSize.Substring(0, _sampleSize.Length - 1);
                    int intValue = 0;
                    int.TryParse(numberString, out intValue);

                    unit = unit.ToUpper();

                    if (unit == "M")
                    {
                        if (intValue == 1)
                            _sampleText = Core.Strings.Resources.LIBCODE_VB1_60;
                        else
                            _sampleText = string.Format(Core.Strings.Resources.LIBCODE_VB1_61, intValue.ToString());
                    }
                    else if (unit == "H")
                    {
                        if (intValue == 1)
                            _sampleText = Core.Strings.Resources.LIBCODE_VB1_62;
                        else
                            _sampleText = string.Format(Core.Strings.Resources.LIBCODE_VB1_63, intValue.ToString());
                    }
                    else if (unit == "D")
                    {
                        if (intValue == 1)
                            _sampleText = Core.Strings.Resources.LIBCODE_VB1_64;
                        else
                            _sampleText = string.Format(Core.Strings.Resources.LIBCODE_VB1_65, intValue.ToString());
                    }
                }
            }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Period applied by the constructor and by LoadResourceProperties when the request gives
        /// none.
        /// </summary>
        public static string DefaultPeriod
        {
            get { return "TODAY"; }
        }

        /// <summary>
        /// Sample size applied by the constructor and by LoadResourceProperties when the request
        /// gives none; "60M" yields 60 in SampleSizeInMinutes.
        /// </summary>
        public static string DefaultSampleSize
        {
            get { return "60M"; }
        }

        public int SampleSizeInMinutes
        {
            get { return _sampleSizeInMinutes; }
        }

        public string PlotColor
        {
            get
            {
                return _plotColor;
            }
            set
            {
                _plotColor = value;
            }
        }

        public string BarColor
        {
            get
            {
                return _barColor;
            }
            set
            {
                _barColor = value;
            }
        }

        public string LineColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                _lineColor = value;
            }
        }

        public IList<double> HorzLineAnnotations
        {
            get
            {
                return this._horzLineAnnotations;
            }
            set
            {
                this._horzLineAnnotations = value;
            }
        }

        public IList<DatePoint> TrendLineArray
        {
            get
            {
                return _trendLineArray;
            }
            set
            {
                _trendLineArray = value;
            }
        }

        public Dictionary<string, IList<DatePoint>> TrendLines
        {
            get
            {
                return _trendLines;
            }
            set
            {
                _trendLines = value;
            }
        }

        public string HorzLineAnnotationText
        {
            get
            {
                return _horzLineAnnotationText;
            }
            set
            {
                _horzLineAnnotationText = value;
            }
        }

        public List<double> CustomHorzLineAnnotations
        {
            get
            {
                return this._customHorzLineAnnotations;
            }
            set
            {
                this._customHorzLineAnnotations = value;
            }
        }

        public List<string> CustomHorzLineAnnotationsText
        {
            get
            {
                return this._customHorzLineAnnotationsText;
            }
            set
            {
                this._customHorzLineAnnotationsText = value;
            }
        }

        /// <summary>
        /// The four obsolete properties are virtual with auto-implemented storage; LoadFromXML
        /// still writes DataColumnName from the DataColumn element.
        /// </summary>
        [Obsolete("Please use MultiSourceChartInfo for new multichart code", false)]
        public virtual string ElementList { get; set; }

        [Obsolete("Please use MultiSourceChartInfo for new multichart code", false)]
        public virtual String ElementType { get; set; }

        [Obsolete("Please use MultiSourceChartInfo for new multichart code", false)]
        public virtual ChartAggregation AggregationType { get; set; }

        [Obsolete("Please use MultiSourceChartInfo for new multichart code", false)]
        public virtual string DataColumnName { get; set; }

        /// <summary>
        /// Each of these four virtual hooks throws NotImplementedException here, so a concrete
        /// chart must override every one that its callers use.
        /// </summary>
        public virtual DataSet LoadData(bool chartData)
        {
            throw new NotImplementedException("You have to override the method in child classes!");
        }

        public virtual ChartBase CreateChart()
        {
            throw new NotImplementedException("You have to override the method in child classes!");
        }

        public virtual int GetValidSamples()
        {
            throw new NotImplementedException("You have to override the method in child classes!");
        }

        public virtual string GetChartType()
        {
            throw new NotImplementedException("You have to override the method in child classes!");
        }

        /// <summary>
        /// Convenience overload that always passes false.
        /// </summary>
        public DataSet LoadData() { return LoadData(false); }

        /// <summary>
        /// Reads only the ID child of the given node and upper-cases it with the invariant culture,
        /// matching ChartName for ASCII identifiers; returns null when there is no ID element.
        /// </summary>
        public static string GetChartShortName(XmlNode xmlConfig)
        {
            var idNode = xmlConfig.SelectSingleNode("ID");
            if (idNode != null)
            {
                return idNode.InnerText.ToUpper(CultureInfo.InvariantCulture);
            }
            return null;
        }

        /// <summary>
        /// Walks the direct child elements once, in document order, and copies each known one into
        /// its field; a later duplicate element overwrites an earlier one, while Axises and Subsets
        /// append. Unknown element names are only logged at debug level. Unrecognised values for
        /// PlotStyle, ComparisonPlotStyle, FontSize or a PlotStyles child throw
        /// NotSupportedException, and non-numeric Top, ComparisonSubsets or RAxisSubsets throw
        /// FormatException from Convert.ToInt32.
        /// </summary>
        public virtual bool LoadFromXML(XmlNode Properties)
        {
            foreach (XmlNode vNode in Properties.ChildNodes)
            {
                switch (vNode.Name)
                {
                    case "ID":
                        mShortName = vNode.InnerText;
                        break;
                    case "Name":
                        mName = vNode.InnerText;
                        break;
                    case "Poller":
                        mPoller = vNode.InnerText;
                        break;
                    case "Title":
                        mTitle = vNode.InnerText;
                        break;
                    case "SubTitle":
                        mSubTitle = vNode.InnerText;
                        break;
                    case "SubTitle2":
                        mSubTitle2 = vNode.InnerText;
                        break;
                    case "Rescaleable":
                        // Case-sensitive: only exactly "NO" or "FALSE" disables rescaling, so
                        // "no", "false" or any other text, including an empty element, turns it
                        // on.
                        if (vNode.InnerText == "NO" || vNode.InnerText == "FALSE")
                        {
                            mRescaleable = false;
                        }
                        else
                        {
                            mRescaleable = true;
                        }
                        break;
                    case "ReScaleMode":
                        mRescaleMode = vNode.InnerText;
                        break;
                    case "BarWidth":
                        // Parsed with the invariant culture, so "0.5" means one half whatever the
                        // server's locale; text that cannot be parsed throws FormatException.
                        mBarWidth = double.Parse(vNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture);
                        break;
                    case "FloatingBars":
                        // The reverse of Rescaleable: only exactly "YES" or "TRUE" enables
                        // floating bars, and every other value, including lower-case text,
                        // disables them.
                        if (vNode.InnerText == "YES" || vNode.InnerText == "TRUE")
                        {
                            mFloatingBars = true;
                        }
                        else
                        {
                            mFloatingBars = false;
                        }
                        break;
                    case "Top":
                        mTop = Convert.ToInt32(vNode.InnerText);
                        break;
                    case "SQL":
                        // Normalised as it is loaded, so the SQL property always returns the
                        // single-spaced form with upper-cased keywords.
                        mSQL = FormatSQLQuery(vNode.InnerText);
                        break;
                    case "PlotStyle":
                        // The style text is matched after invariant upper-casing, so the spaced
                        // and the joined spellings map to the same style. Several "BEST FINE"
                        // entries are accepted exactly as written.
                        switch (vNode.InnerText.ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "AREA":
                                mPlotStyle = EPlotStyle.AREA;
                                break;
                            case "STACKED AREA":
                            case "AREASTACKED":
                                mPlotStyle = EPlotStyle.AREASTACKED;
                                break;
                            case "STACKED AREA PERCENT":
                            case "AREASTACKEDPERCENT":
                                mPlotStyle = EPlotStyle.AREASTACKEDPERCENT;
                                break;
                            case "BAR":
                                mPlotStyle = EPlotStyle.BAR;
                                break;
                            case "STACKED BAR":
                            case "BARSTACKED":
                                mPlotStyle = EPlotStyle.BARSTACKED;
                                break;
                            case "STACKED BAR PERCENT":
                            case "BARSTACKEDPERCENT":
                                mPlotStyle = EPlotStyle.BARSTACKEDPERCENT;
                                break;
                            case "HISTOGRAM":
                                mPlotStyle = EPlotStyle.HISTOGRAM;
                                break;
                            case "HORIZONTAL BAR":
                            case "HORIZONTALBAR":
                                mPlotStyle = EPlotStyle.HORIZONTALBAR;
                                break;
                            case "HORIZONTAL STACKED BAR":
                            case "HORIZONTALBARSTACKED":
                                mPlotStyle = EPlotStyle.HORZSTACKEDBAR;
                                break;
                            case "HORIZONTAL STACKED BAR PERCENT":
                            case "HORIZONTALBARSTACKEDPERCENT":
                                mPlotStyle = EPlotStyle.HORZSTACKEDBARPERCENT;
                                break;
                            case "LINE":
                                mPlotStyle = EPlotStyle.LINE;
                                break;
                            case "POINTS":
                                mPlotStyle = EPlotStyle.POINT;
                                break;
                            case "BEST FINE LINE":
                                mPlotStyle = EPlotStyle.POINTSPLUSBFL;
                                break;
                            case "BEST FINE LINE II":
                                mPlotStyle = EPlotStyle.POINTSPLUSBFLGRAPHED;
                                break;
                            case "BEST FINE CURVE":
                                mPlotStyle = EPlotStyle.POINTSPLUSBFC;
                                break;
                            case "BEST FINE CURVE II":
                                mPlotStyle = EPlotStyle.POINTSPLUSBFCGRAPHED;
                                break;
                            case "POINTS PLUS LINE":
                                mPlotStyle = EPlotStyle.POINTSPLUSLINE;
                                break;
                            case "POINTS PLUS SPLINE":
                                mPlotStyle = EPlotStyle.POINTSPLUSSPLINE;
                                break;
                            case "RIBBON":
                                mPlotStyle = EPlotStyle.RIBBON;
                                break;
                            case "SPLINE":
                                mPlotStyle = EPlotStyle.SPLINE;
                                break;
                            case "STEP":
                                mPlotStyle = EPlotStyle.STEP;
                                break;
                            // Both the single and the dual min/max/avg spellings set the same
                            // SPECIFICPLOTMODE and HIGHLOWBAR pair, so nothing here tells them
                            // apart apart from the raw text kept in mChartStyle.
                            case "MINMAXAVG":
                            case "MIN/MAX/AVG":
                                mPlotStyle = EPlotStyle.SPECIFICPLOTMODE;
                                mSpecificPlotMode = ESpecificPlotMode.HIGHLOWBAR;
                                break;
                            case "DUALMINMAXAVG":
                            case "DUAL MIN/MAX/AVG":
                                mPlotStyle = EPlotStyle.SPECIFICPLOTMODE;
                                mSpecificPlotMode = ESpecificPlotMode.HIGHLOWBAR;
                                break;
                            default:
                                throw new NotSupportedException(string.Format("Can't find case for 'PlotStyle'={0}", vNode.InnerText));
                        }
                        // The raw, non-uppercased text is kept for ChartStyle after the enum has
                        // been set; it is not reached when the switch throws.
                        mChartStyle = vNode.InnerText;
                        break;
                    case "ComparisonPlotStyle":
                        switch (vNode.InnerText.ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "LINE":
                                mComparisonPlotStyle = EPlotStyleII.LINE;
                                break;
                            case "POINTS":
                                mComparisonPlotStyle = EPlotStyleII.POINT;
                                break;
                            case "BEST FINE LINE":
                                mComparisonPlotStyle = EPlotStyleII.POINTSPLUSBFL;
                                break;
                            case "BEST FINE LINE II":
                                mComparisonPlotStyle = EPlotStyleII.POINTSPLUSBFLGRAPHED;
                                break;
                            case "BEST FINE CURVE":
                                mComparisonPlotStyle = EPlotStyleII.POINTSPLUSBFC;
                                break;
                            case "BEST FINE CURVE II":
                                mComparisonPlotStyle = EPlotStyleII.POINTSPLUSBFCGRAPHED;
                                break;
                            case "POINTS PLUS LINE":
                                mComparisonPlotStyle = EPlotStyleII.POINTSPLUSLINE;
                                break;
                            case "POINTS PLUS SPLINE":
                                mComparisonPlotStyle = EPlotStyleII.POINTSPLUSSPLINE;
                                break;
                            case "RIBBON":
                                mComparisonPlotStyle = EPlotStyleII.RIBBON;
                                break;
                            case "SPLINE":
                                mComparisonPlotStyle = EPlotStyleII.SPLINE;
                                break;
                            case "STEP":
                                mComparisonPlotStyle = EPlotStyleII.STEP;
                                break;
                            default:
                                throw new NotSupportedException(string.Format("Can't find case for 'ComparisonPlotStyle'={0}", vNode.InnerText));
                        }
                        break;
                    case "DataTable":
                        mDataTableName = vNode.InnerText;
                        break;
                    case "DataColumn":
                        DataColumnName = vNode.InnerText;
                        break;
                    case "Units":
                        mUnits = vNode.InnerText;
                        break;
                    case "ComparisonSubsets":
                        mComparisonSubsets = Convert.ToInt32(vNode.InnerText);
                        break;
                    case "ComparisonAsNormal":
                        if ((vNode.InnerText == "NO") || (vNode.InnerText == "FALSE"))
                        {
                            mComparisonAsNormal = false;
                        }
                        else
                        {
                            mComparisonAsNormal = true;
                        }
                        break;
                    case "FontSize":
                        // Maps size names to numeric codes: SMALL gives 2, MEDIUM 1 and LARGE 0,
                        // so a smaller number means a larger size.
                        switch (vNode.InnerText.ToUpper(CultureInfo.InvariantCulture))
                        {
                            case "SMALL":
                                mFontSize = 2;
                                break;
                            case "MEDIUM":
                                mFontSize = 1;
                                break;
                            case "LARGE":
                                mFontSize = 0;
                                break;
                            default:
                                throw new NotSupportedException(string.Format("Can't find case for 'FontSize'={0}", vNode.InnerText));
                        }
                        break;
                    case "RAxisSubsets":
                        mRAxisSubsets = Convert.ToInt32(vNode.InnerText);
                        break;
                    case "Icon":
                        mIcon = vNode.InnerText;
                        break;
                    // Permitted styles are given as the element names of the children rather than
                    // their text; each recognised name only sets its flag to true, so flags are
                    // never cleared by loading and an unrecognised name throws.
                    case "PlotStyles":
                        foreach (XmlNode vSubNode in vNode.ChildNodes)
                        {
                            switch (vSubNode.Name.ToUpper(CultureInfo.InvariantCulture))
                            {
                                case "AREA":
                                    mAllowArea = true;
                                    break;
                                case "STACKED AREA":
                                case "AREASTACKED":
                                    mAllowAreaStacked = true;
                                    break;
                                case "STACKEDAREAPERCENT":
                                case "AREASTACKEDPERCENT":
                                    mAllowAreaStackedPercent = true;
                                    break;
                                case "BAR":
                                    mAllowBar = true;
                                    break;
                                case "STACKEDBAR":
                                case "BARSTACKED":
                                    mAllowBarStacked = true;
                                    break;
                                case "STACKEDBARPERCENT":
                                case "BARSTACKEDPERCENT":
                                    mAllowBarStackedPercent = true;
                                    break;
                                case "HISTOGRAM":
                                    mAllowHistogram = true;
                                    break;
                                case "HORIZONTALBAR":
                                    mAllowHorizontalBar = true;
                                    break;
                                case "HORIZONTALSTACKEDBAR":
                                case "HORIZONTALBARSTACKED":
                                    mAllowHorizontalBarStacked = true;
                                    break;
                                case "HORIZONTALSTACKEDBARPERCENT":
                                case "HORIZONTALBARSTACKEDPERCENT":
                                    mAllowHorizontalBarStackedPercent = true;
                                    break;
                                case "LINE":
                                    mAllowLine = true;
                                    break;
                                case "POINTS":
                                    mAllowPoints = true;
                                    break;
                                case "BESTFITLINE":
                                    mAllowBestFitLine = true;
                                    break;
                                case "BESTFITLINEII":
                                case "BESTFITLINE II":
                                    mAllowBestFitLineII = true;
                                    break;
                                case "BESTFITCURVE":
                                    mAllowBestFitCurve = true;
                                    break;
                                case "BESTFITCURVEII":
                                case "BESTFITCURVE II":
                                    mAllowBestFitCurveII = true;
                                    break;
                                case "POINTSPLUSLINE":
                                    mAllowPointsPlusLine = true;
                                    break;
                                case "POINTSPLUSSPINE":
                                case "POINTSPLUSSPLINE":
                                    mAllowPointsPlusSpline = true;
                                    break;
                                case "RIBBON":
                                    mAllowRibbon = true;
                                    break;
                                case "SPLINE":
                                    mAllowSpline = true;
                                    break;
                                case "STEP":
                                    mAllowStep = true;
                                    break;
                                default:
                                    throw new NotSupportedException(string.Format("Can't find case for 'PlotStyles'={0}", vSubNode.Name));
                            }

                        }
                        break;
                    // Each child element becomes an Axis named after the element, and it is kept
                    // only when its own Load reports success.
                    case "Axises":
                        foreach (XmlNode vSubNode in vNode.ChildNodes)
                        {
                            var axis = new Axis();
                            axis.AxisName = vSubNode.Name;
                            if (axis.Load(vSubNode))
                            {
                                mAxis.Add(axis);
                            }
                        }
                        break;
                    // Subsets are appended in document order and kept only when Subset.Load
                    // succeeds, so SubsetFields and the trend and annotation loops see them in
                    // that order.
                    case "Subsets":
                        foreach (XmlNode vSubNode in vNode.ChildNodes)
                        {
                            var subset = new Subset();
                            if (subset.Load(vSubNode))
                            {
                                mSubsets.Add(subset);
                            }
                        }
                        break;
                    case "Where":
                        mWhere = vNode.InnerText;
                        break;
                    case "Annotation":
                        mAnnotation = vNode.InnerText;
                        break;
                    case "AnnotationText":
                        mAnnotationText = vNode.InnerText;
                        break;
                    case "SLA":
                        mSLA = vNode.InnerText;
                        break;
                    case "SLAText":
                        mSLAText = vNode.InnerText;
                        break;
                    case "HelpLinkFragment":
                        this.HelpLinkFragment = vNode.InnerText;
                        break;
                    // Returning false here stops the loop at once, so any elements after Licenses
                    // are not read and the object stays partly loaded; callers must treat false as
                    // "chart not available".
                    case "Licenses":
                        if (!ValidLicenseLevel(vNode.InnerText))
                        {
                            return false;
                        }
                        break;
                    case "SubsetSortMode":
                        switch (vNode.InnerText)
                        {
                            case "RankMode":
                                mSubsetSortMode = 1;
                                break;
                            case "MaxValueMode":
                                mSubsetSortMode = 0;
                                break;
                            default:
                                mSubsetSortMode = 0;
                                break;
                        }
                        break;
                    default:
                        log.DebugFormat("Property {0} in chart XML configuratin is not handled by ChartInfo base class.", vNode.Name);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies per-request parameters on top of the XML definition and returns false when the
        /// chart must not be shown. Period, SampleSize, CustomPoller and NetObjectID are set before
        /// the titles because ParseMacro reads all of them. The final result comes from the
        /// CustomLoadResourceProperties hook.
        /// </summary>
        public virtual bool LoadResourceProperties(NameValueCollection parameters)
        {
            // Missing or non-numeric Width and Height both become 0, replacing the constructor's
            // default width of 400.
            int width = 0;
            int.TryParse(parameters["Width"], out width);
            Width = width;

            int height = 0;
            int.TryParse(parameters["Height"], out height);
            Height = height;

            // The request value wins; otherwise the "Web-ChartFontSize" setting is used, and if
            // that is not an integer either FontSize ends at 0. Either way the value read from the
            // chart XML is replaced.
            int fontSize = 0;
            if (!int.TryParse(parameters["FontSize"], out fontSize))
            {
                int.TryParse(SettingsDAL.GetSetting("Web-ChartFontSize").SettingValue.ToString(), out fontSize);
            }
            FontSize = fontSize;

            Period = !string.IsNullOrEmpty(parameters["Period"])
                         ? parameters["Period"]
                         : DefaultPeriod;

            SampleSize = !string.IsNullOrEmpty(parameters["SampleSize"])
                             ? parameters["SampleSize"]
                             : DefaultSampleSize;

            string NetObjectPrefix = (String.IsNullOrEmpty(parameters["NetObjectPrefix"])) ? String.Empty : parameters["NetObjectPrefix"];
            string netObjectId = parameters["NetObject"];

            // if netobject is node then id doesn't exist and we need to find it
            if (NetObjectPrefix.Equals("N", StringComparison.OrdinalIgnoreCase) && !String.IsNullOrEmpty(parameters["NetObject"]))
            {
                NetObject no = NetObjectFactory.Create(parameters["NetObject"]);
                netObjectId = "N:" + no["NodeID"].ToString();
            }

            // resolve rule for SOLO netobject instancies, use case - CBQoS- details page without selected module -- netObjectId could be empty
            if (NetObjectPrefix.Equals("S", StringComparison.OrdinalIgnoreCase))
            {
                netObjectId = String.Empty;
            }

            if (!String.IsNullOrEmpty(parameters["PlotStyle"]))
            {
                PlotStyle = OrionChartingHelper.ParsePlotStyle(parameters["PlotStyle"]);
            }

            if (!String.IsNullOrEmpty(parameters["SubsetColor"]))
            {
                PlotColor = parameters["SubsetColor"];
                BarColor = parameters["SubsetColor"];
            }

            if (!String.IsNullOrEmpty(parameters["RYSubsetColor"]))
            {
                LineColor = parameters["RYSubsetColor"];
            }

            if (!String.IsNullOrEmpty(netObjectId))
            {
                // NetObjectID is assigned before creation, so it keeps the id even if creation
                // fails. Only a failure whose inner exception is AccountLimitationException hides
                // the chart by returning false; any other failure is swallowed and leaves
                // NetObject unchanged.
                try
                {
                    NetObjectID = netObjectId;
                    NetObject = NetObjectFactory.Create(netObjectId);
                }
                catch (Exception ex)
                {
                    if (ex.InnerException is AccountLimitationException)
                        return false;
                }
            }
            else
            {
                NetObjectID = String.Empty;
            }


            bool showTrend;
            // Only text that bool.TryParse accepts, such as "false", turns trends off; a missing
            // or malformed ShowTrend value leaves trends allowed.
            if (bool.TryParse(parameters["ShowTrend"], out showTrend))
            {
                AllowTrend = showTrend;
            }
            else
            {
                AllowTrend = true;
            }

            CustomPoller customPoller;
            // The poller lookup and the assignment lookup both run on every call, including calls
            // with no CustomPollerID or an empty netObjectId. The assignment is stored even when
            // it is null, but CustomPoller is replaced only by a non-null result, so an earlier
            // value stays.
            using (var customPollerAdapter = NpmAdapterFactory.CreateCustomPollerAdapter())
            {
                customPoller = OrionChartingHelper.GetCustomPoller(customPollerAdapter, parameters["CustomPollerID"]);
                CustomPollerAssignment = customPollerAdapter.GetCustomPollerAssignment(customPoller, netObjectId);
            }
            if (customPoller != null)
            {
                CustomPoller = customPoller;
            }

            Rows = parameters["Rows"];

            // For each title, a request value is used as given, while the XML value is passed
            // through ParseMacro; the order here makes the macros see the period, sample size,
            // poller and net object set above.
            if (string.IsNullOrEmpty(parameters["Title"]))
            {
                Title = ParseMacro(Title);
            }
            else
            {
                Title = parameters["Title"];
            }

            if (string.IsNullOrEmpty(parameters["SubTitle2"]))
            {
                SubTitle2 = ParseMacro(SubTitle2);
            }
            else
            {
                SubTitle2 = parameters["SubTitle2"];
            }

            if (string.IsNullOrEmpty(parameters["SubTitle"]))
            {
                SubTitle = ParseMacro(SubTitle);
            }
            else
            {
                SubTitle = parameters["SubTitle"];
            }

            return CustomLoadResourceProperties(parameters);
        }

        /// <summary>
        /// Hook for subclasses to read extra parameters; its return value becomes the result of
        /// LoadResourceProperties, so returning false hides the chart.
        /// </summary>
        protected virtual bool CustomLoadResourceProperties(NameValueCollection parameters)
        {
            return true;
        }

        public virtual bool HideResource(string objectId)
        {
            return false;
        }

        /// <summary>
        /// Splits the required list on commas and returns true on the first exact, case-sensitive
        /// match against the first two characters of the package string. Entries are not trimmed,
        /// so in "AB, SW" the second entry is " SW" and does not match.
        /// </summary>
        private bool ValidLicenseLevel(string RequiredLicenses)
        {
            string[] reqLicences = RequiredLicenses.Split(new[] { ',' });

            string installedLicence = ("SWLicense.Package".Substring(0, 2));

            for (int i = 0; i < reqLicences.Length; i++)
            {
                if (installedLicence == reqLicences[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Calls NewPeriod on every subset, in order.
        /// </summary>
        public void ResetSubsets()
        {
            foreach (Subset vSubset in mSubsets)
            {
                vSubset.NewPeriod();
            }
        }

        /// <summary>
        /// Expands macros in a title or SQL fragment. Null or empty input gives an empty string,
        /// and text without "${" is returned untouched. Otherwise the global macros are replaced
        /// first, then the subclass's ParseExtendedMacros runs, and last Macros.ParseMacros
        /// resolves the rest against NetObjectID. The custom-poller macros are replaced only when a
        /// poller is set, so without one they are left for the later steps.
        /// </summary>
        public string ParseMacro(string macro)
        {
            if (string.IsNullOrEmpty(macro))
            {
                return string.Empty;
            }

            if (!macro.Contains("${"))
            {
                return macro;
            }

            // parse global macros
            macro = macro.Replace("${SampleSize}", _sampleText);
            macro = macro.Replace("${Period}", Periods.GetLocalizedPeriod(_period));
            if (_customPoller != null)
            {
                macro = macro.Replace("${CustomPollerUnit}", _customPoller.Unit);
                macro = macro.Replace("${CustomPollerUnitAbbv}", _customPoller.UnitAbbv());
                // The "WithTime" unit macro gets the same plain Unit text as ${CustomPollerUnit},
                // while the abbreviated "WithTime" macro calls UnitAbbv(true).
                macro = macro.Replace("${CustomPollerUnitWithTime}", _customPoller.Unit);
                macro = macro.Replace("${CustomPollerUnitAbbvWithTime}", _customPoller.UnitAbbv(true));
                macro = macro.Replace("${CustomPollerName}", _customPoller.UniqueName);
            }

            // parses any optional extended macros provided by subclasses
            macro = this.ParseExtendedMacros(macro);
            return Macros.ParseMacros(macro, _netObjectID);
        }

        /// <summary>
        /// Accepts a macro and return either the processed or an unmodified macro.
        /// </summary>
        /// <param name="macro">The macro to be processed</param>
        /// <returns>The processed or the unmodified macro.</returns>
        /// <remarks>
        /// This is an overridable function that accepts and returns a string.  This is to 
        /// insure cross class chart extendability.
        /// </remarks>
        public virtual string ParseExtendedMacros(string macro)
        {
            return macro;
        }

        /// <summary>
        /// Collapses every run of whitespace to one space, then upper-cases WHERE, GROUP BY, ORDER
        /// BY and UNION when they are surrounded by single spaces. For example, "select a\n  from
        /// t\twhere x = 1" becomes "select a from t WHERE x = 1". A keyword at the very start or
        /// end, or joined to a bracket, has no surrounding space and is left as it is.
        /// </summary>
        public string FormatSQLQuery(string sql)
        {
            string returnValue = sql;
            returnValue = Regex.Replace(returnValue, @"[\f\n\r\t\v\x20]+", " ");
            returnValue = Regex.Replace(returnValue, " where ", " WHERE ", RegexOptions.IgnoreCase);
            returnValue = Regex.Replace(returnValue, " group by ", " GROUP BY ", RegexOptions.IgnoreCase);
            returnValue = Regex.Replace(returnValue, " order by ", " ORDER BY ", RegexOptions.IgnoreCase);
            returnValue = Regex.Replace(returnValue, " union ", " UNION ", RegexOptions.IgnoreCase);
            return returnValue;
        }

        /// <summary>
        /// Copies bandwidth into every subset and, when a custom poller is set, fills in the subset
        /// type and data field from the poller type. The in and out bandwidths come from the net
        /// object only when it is an interface; otherwise both are 0, which ReformatTrendData and
        /// CalcPercentile treat as "no bandwidth".
        /// </summary>
        public void SetupSubsets()
        {

            double inBW = 0;
            double outBW = 0;
            if (NetObject != null && NetObjectHelper.IsInterfaceNetObject(NetObject.NetObjectID))
            {
                inBW = NetObject.GetProperty<double>("InBandwidth");
                outBW = NetObject.GetProperty<double>("OutBandwidth");
            }

            foreach (Subset subsetInfo in Subsets)
            {
                subsetInfo.InBandwidth = inBW;
                subsetInfo.OutBandwidth = outBW;

                if (this._customPoller != null)  // customPoller
                {
                    // A subset with no type gets "AVG" only for the four listed poller types.
                    // Because this is the if of an if/else, such a subset skips the per-type field
                    // mapping below, and its field is set by the fallback block further down.
                    if (String.IsNullOrEmpty(subsetInfo.SubsetType))
                    {
                        switch (_customPoller.PollerType)
                        {
                            case CustomPollerType.BitStatus:
                            case CustomPollerType.DiscreteRate:
                            case CustomPollerType.DiscreteRaw:
                            case CustomPollerType.EventCount:
                                subsetInfo.SubsetType = "AVG";
                                break;
                        }
                    }
                    else if (String.IsNullOrEmpty(subsetInfo.Field))
                    {
                        // Maps the type to a column: bit status and discrete raw pollers use the
                        // RawStatus columns, and other pollers use the Rate columns, except that
                        // AVG also uses RawStatus for event counts. A field chosen here stops the
                        // fallback block below from running, so no ScalingFactor is applied. For
                        // example, "MIN" on a DiscreteRate poller gives MinRate with an unchanged
                        // scaling factor.
                        switch (subsetInfo.SubsetType.ToUpper(CultureInfo.InvariantCulture))
                        {

                            case "MIN":
                                if (_customPoller.PollerType == CustomPollerType.BitStatus || _customPoller.PollerType == CustomPollerType.DiscreteRaw)
                                {
                                    subsetInfo.SetField("MinRawStatus", false);
                                }
                                else
                                {
                                    subsetInfo.SetField("MinRate", false);
                                }
                                break;
                            case "MAX":

                                if (_customPoller.PollerType == CustomPollerType.BitStatus || _customPoller.PollerType == CustomPollerType.DiscreteRaw)
                                {
                                    subsetInfo.SetField("MaxRawStatus", false);
                                }
                                else
                                {
                                    subsetInfo.SetField("MaxRate", false);
                                }
                                break;
                            case "AVG":
                                if (_customPoller.PollerType == CustomPollerType.BitStatus || _customPoller.PollerType == CustomPollerType.DiscreteRaw || _customPoller.PollerType == CustomPollerType.EventCount)
                                {
                                    subsetInfo.SetField("RawStatus", false);
                                }
                                else
                                {
                                    subsetInfo.SetField("AvgRate", false);
                                }
                                break;

                        }
                    }

                    // Fallback for subsets that still have no field, which includes those just
                    // defaulted to "AVG". For example, a DiscreteRate poller with an empty type
                    // becomes AVG above, then gets AvgRate here together with the poller's
                    // TimeMultiplier as its scaling factor.
                    if (String.IsNullOrEmpty(subsetInfo.Field) && subsetInfo.SubsetType.Length > 0)
                    {
                        switch (_customPoller.PollerType)
                        {
                            case CustomPollerType.DiscreteRate:
                                subsetInfo.SetField("AvgRate", false);
                                subsetInfo.ScalingFactor = _customPoller.TimeMultiplier();
                                break;

                            case CustomPollerType.BitStatus:
                            case CustomPollerType.DiscreteRaw:
                            case CustomPollerType.EventCount:
                                subsetInfo.SetField("RawStatus", false);
                                subsetInfo.ScalingFactor = _customPoller.TimeMultiplier();
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The loop stops at the first subset whose type contains "AVG" or "TOTAL" and skips the
        /// rest; with no such subset the answer is false. Past that check, any custom poller allows
        /// the trend. Bar charts refuse it for AREA, SPLINE and STEP, min/max/avg charts refuse it
        /// for SPLINE and STEP comparison styles, otherwise both follow AllowTrend. Every other
        /// chart type returns false.
        /// </summary>
        public virtual bool IsTrendAllowed()
        {
            // verify that it's the supported subset typeof
            bool isSubsetTypeValid = false;
            bool isTotal = false;
            foreach (Subset vSubset in Subsets)
            {
                if (!String.IsNullOrEmpty(vSubset.SubsetType) && vSubset.SubsetType.ToUpper().Contains("AVG"))
                {
                    isSubsetTypeValid = true;
                    break;
                }

                if (!String.IsNullOrEmpty(vSubset.SubsetType) && vSubset.SubsetType.ToUpper().Contains("TOTAL"))
                {
                    isTotal = true;
                    break;
                }
            }

            if (!isSubsetTypeValid && !isTotal)
            {
                return false;
            }

            //custom poller are always has Trend
            if (!(CustomPoller == null))
            {
                return true;
            }

            if (this is NPMBarChartInfo)
            {
                switch (mPlotStyle)
                {
                    case EPlotStyle.AREA:
                    case EPlotStyle.SPLINE:
                    case EPlotStyle.STEP:
                        return false;
                    default:
                        return _allowTrend;
                }
            }
            else if (this is NPMMinMaxAvgChartInfo)
            {
                switch (mComparisonPlotStyle)
                {
                    case EPlotStyleII.SPLINE:
                    case EPlotStyleII.STEP:
                        return false;
                    default:
                        return _allowTrend;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds one trend line per AVG or TOTAL subset when IsTrendAllowed agrees. Table-based
        /// charts read samples through GetDataForTrend and key the line by subset name, skipping
        /// names already present. Custom-poller charts read one result table per instance through
        /// the poller adapter and key each line by that table's name. TOTAL data is first
        /// re-summarised into sample-size buckets between StartTime and EndTime, and
        /// CreateTrendLineArray receives the sample minutes plus the minutes to extend after and
        /// before the data.
        /// </summary>
        public void PopulateTrendData()
        {
            if (IsTrendAllowed())
            {
                foreach (Subset vSubset in Subsets)
                {
                    string subsetTypeUpper = vSubset.SubsetType.ToUpper();

                    if (subsetTypeUpper.Contains("AVG") || subsetTypeUpper.Contains("TOTAL"))
                    {
                        var dateTimes = new List<DateTime>();
                        var values = new List<double>();

                        if (_customPoller == null)
                        {
                            if (GetDataForTrend(vSubset, dateTimes, values))
                            {
                                if (!_trendLines.ContainsKey(vSubset.Name) && dateTimes.Count > 0)
                                {
                                    if (subsetTypeUpper.Contains("TOTAL"))
                                    {
                                        GraphPoints GraphValues = Trender.SumarizeDataForAnotherTimePeriod(dateTimes, values, _sampleSizeInMinutes, StartTime, EndTime);
                                        dateTimes = GraphValues.dates;
                                        values = GraphValues.values;
                                    }

                                    // The count is checked again because the TOTAL re-summarising
                                    // step can return no points.
                                    if (dateTimes.Count > 0)
                                    {
                                        _trendLines.Add(vSubset.Name, Trender.CreateTrendLineArray(dateTimes, values,
                                                                                                  _sampleSizeInMinutes,
                                                                                                  CalculateFutureMinutes
                                                                                                      (dateTimes),
                                                                                                  CalculateMinutesBefore
                                                                                                      (dateTimes)));
                                    }
                                }
                            }
                        }
                        else
                        {
                            DataSet queryDataSet;
                            using (var customPollerAdapter = NpmAdapterFactory.CreateCustomPollerAdapter())
                            {
                                queryDataSet = customPollerAdapter.GetPollerDataForTrend(this, vSubset);
                            }

                            if (queryDataSet != null)
                            {
                                foreach (DataTable queryData in queryDataSet.Tables)
                                {
                                    foreach (DataRow rowData in queryData.Rows)
                                    {
                                        // Rows whose Value is DBNull are dropped; the rest are
                                        // converted to local time and, for %UTIL subsets, rescaled
                                        // to a percentage of bandwidth.
                                        if (!(rowData["Value"] is DBNull))
                                        {
                                            dateTimes.Add(Convert.ToDateTime(rowData["DateTime"]).ToLocalTime());
                                            values.Add(ReformatTrendData(vSubset, Convert.ToDouble(rowData["Value"])));
                                        }
                                    }

                                    if (dateTimes.Count > 0)
                                    {
                                        if (subsetTypeUpper.Contains("TOTAL"))
                                        {
                                            GraphPoints GraphValues = Trender.SumarizeDataForAnotherTimePeriod(dateTimes, values, _sampleSizeInMinutes, StartTime, EndTime);
                                            dateTimes = GraphValues.dates;
                                            values = GraphValues.values;
                                        }

                                        if (dateTimes.Count > 0)
                                        {
                                            _trendLines.Add(queryData.TableName, Trender.CreateTrendLineArray(dateTimes, values,
                                                                                                          _sampleSizeInMinutes,
                                                                                                          CalculateFutureMinutes
                                                                                                            (dateTimes),
                                                                                                          CalculateMinutesBefore
                                                                                                            (dateTimes)));
                                        }
                                    }

                                    // The lists are cleared after each result table so that one
                                    // table's samples never leak into the next table's trend line.
                                    dateTimes.Clear();
                                    values.Clear();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Minutes from the last sample to EndTime, used to project the trend forward; for example,
        /// a last sample at 16:30 and an EndTime of 18:00 give 90. Convert.ToInt32 rounds
        /// fractional minutes to the nearest even integer, and if the conversion throws, a warning
        /// is logged and 0 is returned.
        /// </summary>
        private int CalculateFutureMinutes(List<DateTime> dateTimes)
        {
            if (dateTimes == null || dateTimes.Count == 0)
            {
                return 0;
            }
            else
            {
                try
                {
                    return Convert.ToInt32((EndTime - dateTimes[dateTimes.Count - 1]).TotalMinutes);
                }
                catch
                {
                    if (log.IsWarnEnabled)
                    {
                        log.WarnFormat("CalculateFutureMinutes for chart {0} failed.", Name);
                    }
                    return 0;
                }
            }
        }

        /// <summary>
        /// Minutes from StartTime to the first sample plus half a sample interval. A first sample
        /// 10 minutes after StartTime with 60-minute samples gives 10 + 30 = 40. Empty input, or a
        /// failed conversion, gives 0.
        /// </summary>
        private int CalculateMinutesBefore(List<DateTime> dateTimes)
        {
            if (dateTimes == null || dateTimes.Count == 0)
            {
                return 0;
            }
            else
            {
                try
                {
                    return Convert.ToInt32((dateTimes[0] - StartTime).TotalMinutes) + (SampleSizeInMinutes / 2);
                }
                catch
                {
                    if (log.IsWarnEnabled)
                    {
                        log.WarnFormat("CalculateMinutesBefore for chart {0} failed.", Name);
                    }
                    return 0;
                }
            }
        }

        /// <summary>
        /// For the four %UTIL subset types, converts a raw value to a percentage of the subset's
        /// bandwidth; for example, 25,000,000 with a bandwidth of 100,000,000 gives 25. When the
        /// bandwidth is 0 or less, and for every other type, the value is returned unchanged.
        /// </summary>
        private double ReformatTrendData(Subset subset, double value)
        {
            switch (subset.SubsetType.ToUpper())
            {
                case "MIN%UTIL":
                case "MAX%UTIL":
                case "MINMAX%UTIL":
                case "AVG%UTIL":
                    if (subset.Bandwidth > 0)
                    {
                        return (value / subset.Bandwidth) * 100;
                    }
                    else
                    {
                        return value;
                    }
                default:
                    return value;
            }

        }

        /// <summary>
        /// Fills the caller's two lists with the DateTime and subset field columns for the chart
        /// period and returns false when there is no data table or the query fails. Rows whose
        /// field is DBNull are skipped, and %UTIL values are converted to percentages. On an
        /// exception the lists may already hold the rows read before it.
        /// </summary>
        public virtual bool GetDataForTrend(Subset subset, List<DateTime> dateTimes, List<double> values)
        {
            // A chart with no DataTableName returns false at once, even when it has its own SQL.
            if (string.IsNullOrEmpty(DataTableName))
                return false;

            StringBuilder vSQL = new StringBuilder();
            if (!String.IsNullOrEmpty(SQL))
            {
                string processedSql = SQL;

                // The chart SQL's period macros are replaced with literal values: minutes for
                // ${SampleSize} and quoted timestamps in the sortable "s" format for the period
                // bounds. ParseMacro runs only when a "${" remains after the first character, and
                // the result is then passed to Limitation.LimitSQL.
                processedSql = processedSql.Replace("${SampleSize}", SampleSizeInMinutes.ToString());
                processedSql = processedSql.Replace("${PeriodBegin}", " '" + StartTime.ToString("s") + "' ");
                processedSql = processedSql.Replace("${PeriodEnd}", " '" + EndTime.ToString("s") + "' ");

                if (processedSql.IndexOf("${") > 0)
                {
                    processedSql = ParseMacro(processedSql);
                }

                vSQL.Append(Limitation.LimitSQL(processedSql));
            }
            else
            {
                // Without chart SQL the query becomes SELECT DateTime plus the subset field FROM
                // the table, followed by the expanded Where clause joined with AND and the
                // @StartDate and @EndDate range, ordered by DateTime.
                vSQL.AppendLine("SELECT DateTime, " + subset.Field);
                vSQL.AppendLine(" FROM " + DataTableName);
                string vWhere = ParseMacro(Where);
                if (!string.IsNullOrEmpty(vWhere))
                {
                    vSQL.AppendLine(" WHERE " + vWhere + " AND ");
                }
                else
                {
                    vSQL.AppendLine(" WHERE ");
                }

                vSQL.AppendLine(" (DateTime >= @StartDate AND DateTime <= @EndDate)");
                vSQL.AppendLine("ORDER BY [DateTime]");
            }

            using (var vCommand = SqlHelper.GetTextCommand(vSQL.ToString()))
            {
                // Both parameters are added for either query form; the chart's own SQL uses them
                // only when its text refers to @StartDate or @EndDate.
                vCommand.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartTime;
                vCommand.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = EndTime;

                try
                {
                    using (var vReader = SqlHelper.ExecuteReader(vCommand))
                    {
                        while (vReader.Read())
                        {
                            if (!(vReader.GetValue(vReader.GetOrdinal(subset.Field)) is DBNull))
                            {
                                dateTimes.Add(vReader.GetDateTime(vReader.GetOrdinal("DateTime")));
                                values.Add(ReformatTrendData(subset, Convert.ToDouble(vReader.GetValue(vReader.GetOrdinal(subset.Field)))));
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds percentile lines, then SLA and threshold lines, to the lists the renderer reads.
        /// Percentiles are computed only for subsets whose type contains "AVG" and only when the
        /// configured percentile is above 0. The first positive result starts the annotation text
        /// and sets the shared static AnnPercValue caption, and later results are appended.
        /// Threshold lines come from net object properties named by the SLA and Annotation
        /// settings.
        /// </summary>
        public void AddAnnotions()
        {
            int psCount = 0;  //percentile string count
            double Percentile;
            string psPercentile = string.Empty;  //percentile string
            string psThreshAnnotation = string.Empty;


            if (_annPercentile > 0)
            {
                foreach (Subset SubsetItem in Subsets)
                {
                    var unit = string.IsNullOrEmpty(SubsetItem.Units) ? Units : SubsetItem.Units;
                    if (SubsetItem.SubsetType.ToUpper().Contains("AVG"))
                    {
                        Percentile = CalcPercentile(SubsetItem);
                        if (Percentile > 0)
                        {
                            // With rescaling on and mode "1024", Convert_To_MB is called with
                            // true; every other combination passes false. The subset's own Units
                            // win over the chart's Units when set.
                            if (Rescaleable && RescaleMode == "1024")
                            {
                                psPercentile = string.Format(Core.Strings.Resources.LIBCODE_AK0_11,
                                    SubsetItem.Name,
                                    Macros.Convert_To_MB(Percentile, unit, true));
                            }
                            else
                            {
                                psPercentile = string.Format(Core.Strings.Resources.LIBCODE_AK0_11,
                                    SubsetItem.Name,
                                    Macros.Convert_To_MB(Percentile, unit, false));
                            }

                            HorzLineAnnotations.Add((Percentile/_divider));

                            if (psCount == 0)
                            {
                                _horzLineAnnotationText = string.Format(Core.Strings.Resources.CFGDATA_TM0_12, _annPercentile, psPercentile);
                                annPercValue = string.Format(Core.Strings.Resources.CFGDATA_TM0_14, _annPercentile);
                            }
                            else
                            {
                                _horzLineAnnotationText += string.Format(Core.Strings.Resources.CFGDATA_PS0_1, psPercentile);
                            }
                            psCount++;
                        }
                    }
                }
            }

            // The net object is created again from NetObjectID, replacing any instance set
            // earlier, and an SLA line is added only when the property named by SLA exists, parses
            // as a number, and is above 0.
            if (!string.IsNullOrEmpty(_netObjectID))
            {
                _netObject = NetObjectFactory.Create(_netObjectID);
                double threshValue;
                if (!string.IsNullOrEmpty(SLA) && _netObject.ObjectProperties.ContainsKey(SLA) &&
                    double.TryParse(_netObject[SLA].ToString(), out threshValue) && threshValue > 0)
                {
                    _customHorzLineAnnotations.Add(threshValue/_divider);
                    _customHorzLineAnnotationsText.Add(ParseMacro(SLAText));
                }

                double threshvalue;
                // The Annotation setting names the net object property that holds the threshold,
                // and AnnotationText names the property that holds its label; a missing label
                // property gives an empty text. Only a positive threshold adds a line.
                if (!string.IsNullOrEmpty(Annotation) && _netObject.ObjectProperties.ContainsKey(Annotation) &&
                    double.TryParse(_netObject[Annotation].ToString(), out threshvalue))
                {
                    if (_netObject.ObjectProperties.ContainsKey(AnnotationText))
                    {
                        psThreshAnnotation = _netObject[AnnotationText].ToString();
                    }
                    else
                    {
                        psThreshAnnotation = string.Empty;
                    }

                    if (threshvalue > 0)
                    {
                        _customHorzLineAnnotations.Add(threshvalue/_divider);
                        _customHorzLineAnnotationsText.Add(ParseMacro(psThreshAnnotation));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the configured percentile of the subset's field over the chart period, or 0 when
        /// it cannot be computed. Tables whose name contains "Orion.", empty table names, and table
        /// names that are themselves SELECT ... FROM queries are skipped. Query errors are logged
        /// and 0 is returned.
        /// </summary>
        protected virtual double CalcPercentile(Subset subset)
        {
            string tableName = DataTableName ?? string.Empty;
            // should skip orion-based charts
            if (tableName.IndexOf("Orion.", StringComparison.OrdinalIgnoreCase) > -1)
            {
                return 0;
            }
            if (string.IsNullOrEmpty(tableName.Trim()))
            {
                log.Warn("DataTable name is Empty, cannot calculate percentile.");
                return 0;
            }
            StringBuilder vSQL = new StringBuilder();
            String vWhere;
            double returnvalue = 0;

            if (DataTableName != null && !Regex.IsMatch(DataTableName, @"^.*select\s.+\sfrom\s.*$", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                int vPercentile = _annPercentile;
                // TOP n PERCENT of the rows, in ascending field order, followed by MAX, gives the
                // nth percentile value. With n = 95 and 200 rows, the lowest 190 values are kept
                // and the largest of them is returned.
                vSQL.AppendLine("SELECT MAX(Percentile) AS Percentile FROM (SELECT TOP " + vPercentile.ToString() + " PERCENT " + subset.Field + " AS Percentile");
                vSQL.AppendLine(" From " + DataTableName);
                vWhere = ParseMacro(Where);
                if (vWhere.Length > 0)
                {
                    vSQL.AppendLine(" WHERE " + vWhere + " AND ");
                }
                else
                {
                    vSQL.AppendLine(" WHERE ");
                }

                vSQL.AppendLine(" (DateTime >= @startTime AND DateTime <= @endTime) ");
                vSQL.AppendLine(" ORDER BY " + subset.Field + " ASC) DERIVEDTBL");

                using (var vCommand = SqlHelper.GetTextCommand(vSQL.ToString()))
                {
                    try
                    {
                        vCommand.Parameters.Add("@startTime", SqlDbType.DateTime).Value = StartTime;
                        vCommand.Parameters.Add("@endTime", SqlDbType.DateTime).Value = EndTime;

                        using (var executeReader = SqlHelper.ExecuteReader(vCommand))
                        {
                            if (executeReader.Read())
                            {
                                if (!string.IsNullOrEmpty(executeReader["Percentile"].ToString()))
                                {
                                    // For subset types containing "%", the raw percentile is
                                    // converted to a percentage of bandwidth, and a bandwidth of 0
                                    // or less leaves 0. The value is parsed from its string form
                                    // with the current culture.
                                    if (subset.SubsetType.Contains("%"))
                                    {
                                        if (subset.Bandwidth > 0)
                                        {
                                            returnvalue = Convert.ToDouble(executeReader["Percentile"].ToString(),
                                                CultureInfo.CurrentCulture)
                                                          /
                                                          subset.Bandwidth * 100;
                                        }
                                    }
                                    else
                                    {
                                        returnvalue = Convert.ToDouble(executeReader["Percentile"].ToString(),
                                            CultureInfo.CurrentCulture);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        log.ErrorFormat("Exception occured during calculation Percentile value for chart '{0}'. Exception - {1}. ", ShortName, ex.ToString());
                        return returnvalue;
                    }
                }
            }
            return returnvalue;
        }
    }
}
