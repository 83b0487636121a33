/*
 * Base chart info for charts that draw a set of series per selected object, plus an optional sum
 * or average. CustomLoadResourceProperties turns resource parameters into ElementType, ElementList
 * and AggregationType. AdjustStartTime widens the time window backward. ReformatDataSet buckets
 * each object's raw rows into fixed sample periods through the Subset objects, then builds the
 * "Sum" table through AddAggregateTable and trims the rows added by the widened window.
 * CreateChart builds the linear chart control from the subsets, the YAxis settings and a site
 * setting for data-point dots. StartTime can be overridden here, so the widening can move it
 * without changing the base period.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Xml;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.DAL;
using SettingsDAL = ValteMex.Orion.Web.DAL.SettingsDAL;
using ValteMex.Orion.Web.Helpers;
using System.Xml.Xsl;

namespace ValteMex.Orion.Web.Charting.MultipleSourceCharts
{
    public abstract class MultiSourceChartInfo : ChartInfo
    {
        #region Constructors

        protected MultiSourceChartInfo() { }

        #endregion
        #region Members

        private static ValteMex.Logging.Log log = new ValteMex.Logging.Log();

        /// <summary>
        /// Rows per reformatted table, set in ReformatDataSet and reused by AddAggregateTable so
        /// the Sum table has the same number of rows; a partial last period counts as one more
        /// sample.
        /// </summary>
        protected double _numberOfSamples;

        private string _dataIdColumnName = null;

        private string _dataNameColumn = null;

        private string _dateTimeColumn = "DateTime";

        /// <summary>
        /// Running count of raw rows consumed over every table and every ReformatDataSet call on
        /// this instance, reported by GetValidSamples.
        /// </summary>
        private int _samples = 0;

        //we need this value to add points from previous intervals
        //it is greater 0 only after AdjustStartTime has been called
        private int _intervalsAdded = 0;

        protected string _elementList = null;

        protected string _elementType = null;

        protected ChartAggregation _aggregationType;

        protected string _dataColumnName = null;

        #endregion


        public string DataIdColumnName
        {
            get { return _dataIdColumnName; }
            set { _dataIdColumnName = value; }
        }

        public string DataNameColumn
        {
            get { return _dataNameColumn; }
            set { _dataNameColumn = value; }
        }

        public string DateTimeColumn
        {
            get
            {
                return _dateTimeColumn;
            }
            set
            {
                _dateTimeColumn = value;
            }
        }

        /// <summary>
        /// Comma-separated element ids, passed to the interval lookup in AdjustStartTime and split
        /// on commas by derived charts.
        /// </summary>
        public override string ElementList
        {
            get { return _elementList; }
            set { _elementList = value; }
        }

        /// <summary>
        /// Entity name taken from the ChartEntity parameter; AdjustStartTime matches it against the
        /// node and interface entity names.
        /// </summary>
        public override string ElementType
        {
            get { return _elementType; ; }
            set { _elementType = value; }
        }

        public override ChartAggregation AggregationType
        {
            get { return _aggregationType; }
            set { _aggregationType = value; }
        }

        public override string DataColumnName
        {
            get { return _dataColumnName; }
            set { _dataColumnName = value; }
        }

        public override ChartBase CreateChart()
        {
            LinearChart linearChartControl =null;

            //UDP - showing dots in line charts
            var shouldShowDataPointsOnLines = true;
            // Dots stay on unless the setting exists with a value other than 1.
            var udpSetting = SettingsDAL.GetSetting("Web-ShowDataPointsOnLines");
            if (udpSetting != null) shouldShowDataPointsOnLines = udpSetting.SettingValue == 1;

            if (!shouldShowDataPointsOnLines)
                linearChartControl = new LinearChartNoDots(this);
            else
                linearChartControl = new LinearChart(this);

            linearChartControl.ChartSubsets = Subsets;
            foreach (Axis axis in this.Axis)
            {
                if (axis.AxisName == "YAxis")
                {
                    linearChartControl.YAxisLabel = axis.Label;
                    // Unit is the trimmed text after the last '|' in LabelFormat, or the whole
                    // format when there is no '|' since LastIndexOf then gives -1 and the
                    // substring starts at 0.
                    linearChartControl.Unit = ParseMacro(axis.LabelFormat.Substring(axis.LabelFormat.LastIndexOf('|') + 1).Trim());

				    // Only the bounds named by the ManualScale mode are forced; any other mode
				    // leaves the control's range as it is.
				    switch (axis.ManualScale)
				    {
					    case EManualScaleControl.MAX:
						    linearChartControl.RangeMax = axis.Max;
						    break;
					    case EManualScaleControl.MIN:
						    linearChartControl.RangeMin = axis.Min;
						    break;
					    case EManualScaleControl.MINMAX:
						    linearChartControl.RangeMax = axis.Max;
						    linearChartControl.RangeMin = axis.Min;
						    break;
				    }                
                }
            }

			linearChartControl.IsCPChart = true;
            linearChartControl.PercentileValue = HorzLineAnnotations;
            linearChartControl.PercentileLineLabel = HorzLineAnnotationText;
            linearChartControl.CustomAnnotationValues = CustomHorzLineAnnotations;
            linearChartControl.CustomAnnotationTexts = CustomHorzLineAnnotationsText;

            linearChartControl.PlotStyle = PlotStyle;

            // A default title is set only when the chart title text is still empty.
            if (string.IsNullOrEmpty(linearChartControl.ChartTitle.Text))
                linearChartControl.Title = "Multiple series chart";

            return linearChartControl;
        }

        
        /// <summary>
        /// Transforms DataSet for MultiSource charts. Adds DateTime column and fills its values, fills subset values.
        /// Values of -126000 are returned when some polling info is missing; they are left empty unless chartDataPage is set.
        /// </summary>
        /// <param name="dataSet">original dataSet recieved from Entity. It consists of number of tables, each table represents single object and is named by the object Ord</param>
        /// <param name="UDPChart">Switch that affects result dataSet formatting</param>
        /// <returns>Reformated dataset</returns>
        protected DataSet ReformatDataSet(DataSet dataSet, bool UDPChart, bool chartDataPage)
        {
            DataSet reformatedDS = new DataSet();

            foreach (DataTable originalTable in dataSet.Tables)
            {
                int originalTableRowIndex = 0;

                // Number of periods is the whole periods in the window plus one for a trailing
                // partial period: 60 minutes with 10-minute samples gives 6 rows, 65 minutes gives
                // 6.5 + 1 = 7.5, so the loop runs 7 times.
                DateTime EndTimeSum = this.EndTime;
                TimeSpan EndTimeSub = EndTimeSum.Subtract(this.StartTime);

                if (EndTimeSub.TotalMinutes % SampleSizeInMinutes == 0)
                    _numberOfSamples = EndTime.Subtract(StartTime).TotalMinutes / SampleSizeInMinutes;
                else
                    _numberOfSamples = EndTime.Subtract(StartTime).TotalMinutes / SampleSizeInMinutes + 1;

                // Columns are DateTime, a string column for each subset Field and Field2, and
                // Label for UDP charts; AddAggregateTable builds the Sum table with the same
                // layout.
                DataTable reformatedTable = new DataTable();
                reformatedTable.Columns.Add("DateTime", typeof(DateTime));
                foreach (Subset subset in Subsets)
                {
                    reformatedTable.Columns.Add(subset.Field, typeof(string));
                    if (!String.IsNullOrEmpty(subset.Field2))
                        reformatedTable.Columns.Add(subset.Field2, typeof(string));
                }

                if (UDPChart)
                    reformatedTable.Columns.Add("Label", typeof(string));

                // Row i is stamped at StartTime plus (i-1) samples and takes the raw rows earlier
                // than one second before StartTime plus i samples; raw rows before StartTime all
                // fall into the first row.
                for (int i = 1; i <= _numberOfSamples; i++)
                {
                    DataRow newRow = reformatedTable.NewRow();
                    reformatedTable.Rows.Add(newRow);
                    int validSamples = 0;
                    DateTime compareTo = StartTime.AddMinutes(SampleSizeInMinutes * i);

                    newRow["DateTime"] = compareTo.AddMinutes(-1 * SampleSizeInMinutes);

                    // Label is copied from the next unconsumed raw row, so it is set only while
                    // raw rows remain.
                    if (UDPChart && originalTableRowIndex < originalTable.Rows.Count)
                        newRow["Label"] = originalTable.Rows[originalTableRowIndex]["Label"];

                    compareTo = compareTo.AddSeconds(-1);

                    // NewPeriod resets each subset's accumulation before this period's rows are
                    // loaded into it.
                    foreach (Subset subset in Subsets)
                        subset.NewPeriod();

                    // The row index only moves forward, so raw rows must be sorted by time
                    // ascending. UDP charts compare raw times with the cutoff converted to UTC;
                    // other charts compare them with the cutoff as it is.
                    while (originalTableRowIndex < originalTable.Rows.Count &&
                        ((UDPChart && 
                        Convert.ToDateTime(originalTable.Rows[originalTableRowIndex]["DateTime"]) < compareTo.ToUniversalTime()) 
                        ||
                        (!UDPChart &&
                        Convert.ToDateTime(originalTable.Rows[originalTableRowIndex]["DateTime"]) < compareTo)))
                    {
                        validSamples++;
                        _samples++;

                        foreach (Subset subset in Subsets)
				        {
					        subset.LoadFromDataReader(originalTable.Rows[originalTableRowIndex]);
				        }

                        originalTableRowIndex++;
                    }

                    foreach (Subset subset in Subsets)
                    {
                        // Since && binds tighter than ||, a period with no raw rows is always
                        // emptied, and outside the chart data page a value equal to the
                        // missing-data marker is emptied too; only values that are written update
                        // RangeMin and RangeMax.
                        if (subset.Value == -126000 && !chartDataPage || validSamples == 0)
                        {
                            newRow[subset.Field] = null;
                        }
                        else
                        {
                            if (validSamples != 0)
                                newRow[subset.Field] = subset.Value.ToString();

                            if (subset.Value < subset.RangeMin)
                                subset.RangeMin = subset.Value;
                            if (subset.Value > subset.RangeMax)
                                subset.RangeMax = subset.Value;
                        }

                        // Field2 follows the same emptying and range rules, using Value2.
                        if (!String.IsNullOrEmpty(subset.Field2))
                        {
                            if (subset.Value2 == -126000 && !chartDataPage || validSamples == 0)
                            {
                                newRow[subset.Field2] = null;
                            }
                            else
                            {
                                if (validSamples != 0)
                                    newRow[subset.Field2] = subset.Value2.ToString();

                                if (subset.Value2 < subset.RangeMin)
                                    subset.RangeMin = subset.Value2;
                                if (subset.Value2 > subset.RangeMax)
                                    subset.RangeMax = subset.Value2;
                            }
                        }

                    }
                }

                // The trailing-row check applies to area plots and only when Period contains no
                // '~'. A subset counts as empty when its Field, or its Field2 if present, is
                // DBNull, and the row goes only when every subset counts.
                if (this.PlotStyle == EPlotStyle.AREA || GetChartType() == "Area")
                {
                    if (!this.Period.Contains("~"))
                    {
                        //If all values in last row are null, remove it
                        int countNullSubsetValues = 0;
                        foreach (Subset subsetIter in Subsets)
                        {
                            if ((reformatedTable.Rows[reformatedTable.Rows.Count - 1][subsetIter.Field] == DBNull.Value || (!String.IsNullOrEmpty(subsetIter.Field2) && reformatedTable.Rows[reformatedTable.Rows.Count - 1][subsetIter.Field2] == DBNull.Value)))
                            {
                                countNullSubsetValues++;
                            }
                        }
                        if (countNullSubsetValues == this.Subsets.Count)
                        {
                            reformatedTable.Rows.RemoveAt(reformatedTable.Rows.Count - 1);
                        }
                    }
                }
                reformatedDS.Tables.Add(reformatedTable);
            }

            // Sum is added before the leading rows are trimmed, so all tables share the same row
            // indexes while the aggregate is computed.
            reformatedDS.DataSetName = "HistoryDataset";
            AddAggregateTable(_aggregationType, ref reformatedDS, UDPChart, chartDataPage);

            // Removes the leading rows that exist only because AdjustStartTime widened the window,
            // one row per added interval, from every table including Sum.
            for (int i = _intervalsAdded; i > 0; i--)
                foreach (DataTable reformattedTable in reformatedDS.Tables)
                    if (reformattedTable.Rows.Count > 0)
                        reformattedTable.Rows.RemoveAt(0);

            return reformatedDS;
        }

        public override string GetChartType()
        {
            return "Line";
        }

        public override int GetValidSamples()
        {
            return _samples;
        }

        /// <summary>
        /// Column-name overrides are read from child elements before the node goes to the base, and
        /// unknown elements are ignored. AllowTrend is set to false after the base has loaded, so
        /// it ends up off whatever the base set.
        /// </summary>
        public override bool LoadFromXML(XmlNode Properties)
        {
            foreach (XmlNode propNode in Properties.ChildNodes)
            {
                switch (propNode.Name)
                {
                    case "DataIDColumn":
                        _dataIdColumnName = propNode.InnerText;
                        break;
                    case "DataNameColumn":
                        _dataNameColumn = propNode.InnerText;
                        break;
                    case "DateTimeColumn":
                        _dateTimeColumn = propNode.InnerText;
                        break;
                    case "DataColumn":
                        _dataColumnName = propNode.InnerText;
                        break;
                    default:
                        break;
                }
            }

            bool rtrnval = base.LoadFromXML(Properties);
            AllowTrend = false;

            return rtrnval;
        }

        /// <summary>
        /// FilterEntities must be absent or a valid Boolean string, since Boolean.Parse throws
        /// otherwise. ShowSum is required, because Enum.Parse throws when it is missing or names no
        /// ChartAggregation value.
        /// </summary>
        protected override bool CustomLoadResourceProperties(NameValueCollection parameters)
        {
            //FilterEntities - if "true" we need to filter by NetObjectType
            bool filterEntities = !string.IsNullOrEmpty(parameters["FilterEntities"]) && Boolean.Parse(parameters["FilterEntities"]);
            string topXX = parameters["TopXX"];

            //Chart entity - example: Orion.Node
            if (!string.IsNullOrEmpty(parameters["ChartEntity"]))
            {
                // The chart entity also becomes the data table name.
                ElementType = parameters["ChartEntity"];
                DataTableName = parameters["ChartEntity"];
            }
            else
            {
                ElementType = string.Empty;
            }


            //Selected entities - entities determining selected objects
            //For example - show me chart of Cisco nodes
            if (!string.IsNullOrEmpty(parameters["SelectedEntities"]))
            {
                // The helper receives the net object id only when FilterEntities is true, plus the
                // selected entities and TopXX, and returns the element list.
                ElementList =
                    OrionChartingHelper.GetEntitiesFilteredByNetObject(ElementType,
                                                                       filterEntities ? NetObjectID : string.Empty,
                                                                       parameters["SelectedEntities"], topXX);
            }
            else
            {
                ElementList = string.Empty;
            }

            //Sum type - NoSum when charting entities,AlsoSum when charting sum also
            AggregationType = (ChartAggregation)Enum.Parse(typeof(ChartAggregation), parameters["ShowSum"]);

            // The base loads after this class has set ElementList, ElementType and
            // AggregationType.
            return base.CustomLoadResourceProperties(parameters);
        }

        /// <summary>
        /// Builds a "Sum" table whose cells add each subset Field over every object table row by
        /// row, puts it first in the data set, then keeps or drops tables and divides according to
        /// the aggregation type.
        /// </summary>
        protected virtual void AddAggregateTable(ChartAggregation aggregationType, ref DataSet originalDataSet, bool UDPChart, bool chartDataPage)
        {
            bool workingWithKoreCharts = true;
            DataTable avgTable = null;

            // NoSum, or a data set with no tables, returns without changing anything.
            if (_aggregationType != ChartAggregation.NoSum && originalDataSet.Tables.Count > 0)
            {
                avgTable = new DataTable("Sum");
                workingWithKoreCharts = false;
            }
            else
                return;
            if (!workingWithKoreCharts)
                avgTable.Columns.Add("DateTime", typeof(DateTime));
            if (!workingWithKoreCharts)
            {
                foreach (Subset subset in Subsets)
                {
                    avgTable.Columns.Add(subset.Field, typeof(string));
                    if (!String.IsNullOrEmpty(subset.Field2))
                        avgTable.Columns.Add(subset.Field2, typeof(string));
                }

                if (UDPChart)
                    avgTable.Columns.Add("Label", typeof(string));
            }

            bool isNull;

            // The row grid repeats ReformatDataSet's timestamps, and the label column gets a fixed
            // resource string.
            for (int i = 1; i <= _numberOfSamples; i++)
            {
                DataRow newRow = null;
                    newRow = avgTable.NewRow();
                    avgTable.Rows.Add(newRow);

                    DateTime compareTo = StartTime.AddMinutes(SampleSizeInMinutes * i);
                    newRow["DateTime"] = compareTo.AddMinutes(-1 * SampleSizeInMinutes);
                    if (UDPChart)
                        newRow["Label"] = (Resources.LIBCODE_VB1_32);
                    compareTo = compareTo.AddSeconds(-1);
                
                // Only Field is summed, so Field2 cells in Sum stay empty. A table adds to a cell
                // only when it has row i and the value parses as a number; if no table adds, the
                // cell is emptied instead of left at 0. Values 3, empty and 5 give 8.
                foreach (Subset subset in Subsets)
                {
                    isNull = true;
                    avgTable.Rows[i - 1][subset.Field] = 0;
                    foreach (DataTable dataTable in originalDataSet.Tables)
                    {
                        double rValue;
                        if (i > dataTable.Rows.Count || !double.TryParse(dataTable.Rows[i - 1][subset.Field].ToString(), out rValue))
                        {
                            continue;
                        }
                        isNull = false;
                        avgTable.Rows[i-1][subset.Field] = Convert.ToDouble(avgTable.Rows[i - 1][subset.Field]) + rValue;
                    }
                    if (isNull) avgTable.Rows[i - 1][subset.Field] = null;
                }
            }

            DataSet reformattedResultDS = new DataSet();
            reformattedResultDS.Tables.Add(avgTable);
            #region Move the original tables after the average table
            // Tables are moved one at a time because a DataTable can belong to only one DataSet.
            // Sum ends up first, followed by the object tables in their original order, and the
            // caller's reference is replaced.
            int count = 0;
            DataTable reformattedResultDSTable;
            if (originalDataSet.Tables != null)
            {
                count = originalDataSet.Tables.Count;

                for (int i = 0; i < count; i++)
                {
                    reformattedResultDSTable = originalDataSet.Tables[0];
                    originalDataSet.Tables.RemoveAt(0);
                    reformattedResultDS.Tables.Add(reformattedResultDSTable);
                }
                originalDataSet = reformattedResultDS;
            }
            #endregion

            switch (_aggregationType)
            {
				// OnlySum keeps only the Sum table.
				case ChartAggregation.OnlySum:
					var tablessum = new System.Collections.Generic.List<DataTable>();
					foreach (DataTable table in originalDataSet.Tables)
					{
						if (table.TableName != "Sum")
							tablessum.Add(table);
					}
					foreach (DataTable table in tablessum)
					{
						originalDataSet.Tables.Remove(table);
					}
					break;
				// OnlyAvg keeps only Sum and divides each numeric Field cell by the number of
				// object tables removed; a sum of 12 over 3 objects becomes 4.
				case ChartAggregation.OnlyAvg:
					var tablesavg = new System.Collections.Generic.List<DataTable>();
					foreach (DataTable table in originalDataSet.Tables)
					{
						if (table.TableName != "Sum")
						tablesavg.Add(table);
					}
					foreach (DataTable table in tablesavg)
					{
						originalDataSet.Tables.Remove(table);
					}
					double parsedValue;
					foreach (Subset subset in Subsets)
					{
						foreach (DataRow row in originalDataSet.Tables["Sum"].Rows)
						{
							if (double.TryParse(row[subset.Field].ToString(), out parsedValue))
								row[subset.Field] = parsedValue / tablesavg.Count;
						}
					}
					break;
                // AlsoAvg keeps every table and divides by the table count minus one, leaving out
                // the Sum table itself.
                case ChartAggregation.AlsoAvg:
                    double parseD;
                    foreach (Subset subset in Subsets)
                    {
                        foreach (DataRow row in originalDataSet.Tables["Sum"].Rows)
                        {
                            if (double.TryParse(row[subset.Field].ToString(), out parseD))
                                row[subset.Field] = parseD / (originalDataSet.Tables.Count - 1);
                        }
                    }
                    break;
                case ChartAggregation.NoSum:
				case ChartAggregation.AlsoSum:
                default:
                    break;
            }
        }

        #region Adding From Previous Intervals

        /// <summary>
        /// Moves start time back by the largest polling interval of the charted objects
        /// </summary>
        /// <returns>Number of intervals added</returns>
        protected virtual int AdjustStartTime()
        {
            // The counter is reset on every call; the value computed here is what ReformatDataSet
            // trims.
            _intervalsAdded = 0;            

            int maximumInterval = 0;

            // Only nodes and interfaces look up a polling interval. Other types use 0, which takes
            // the first branch below and moves nothing.
            switch (_elementType)
            {
                case "Orion.Nodes":
                case "Orion.NPM.Interfaces":
                    maximumInterval = OrionChartingDAL.GetMaxObjectStatsInterval(_elementType, _elementList);
                    break;
                default:
                    maximumInterval = 0;
                    break;
            }            

            //add needed intervals
            if (maximumInterval % SampleSizeInMinutes == 0)
            {
                // An interval that is a whole number of samples moves back exactly that much; an
                // interval of 10 with 5-minute samples moves 10 minutes and adds 2 intervals.
                StartTime = StartTime.AddMinutes(-maximumInterval);
                _intervalsAdded = maximumInterval / SampleSizeInMinutes;
            }
            else
            {
                // Otherwise the interval is rounded up to whole samples: 7 with 5-minute samples
                // gives 7/5 + 1 = 2 samples, or 10 minutes, and an interval shorter than one
                // sample adds one.
                if (maximumInterval > SampleSizeInMinutes)
                    _intervalsAdded = maximumInterval / SampleSizeInMinutes + 1;
                else
                    _intervalsAdded = 1;
                StartTime = StartTime.AddMinutes(-1 * SampleSizeInMinutes * _intervalsAdded);
            }
            return _intervalsAdded;
        }
        #endregion

        //Sets start time to overriden value if set-, otherwise same as period.
        public override DateTime StartTime
        {
            // Returns the override once it has been set, as AdjustStartTime and the LoadData
            // overrides do; until then it returns the base start.
            get
            {
                if (_startTimeOverride != null)
                    return _startTimeOverride.Value;
                else
                    return base.StartTime;
            }
            protected set
            {
                _startTimeOverride = value;
            }
        }
        DateTime? _startTimeOverride = null;

        /// <summary>
        /// No per-subset percentile is computed for these charts; every subset reports 0.
        /// </summary>
        protected override double CalcPercentile(Subset subset)
        {
            return 0;
        }
    }
}
