namespace Infragistics.UltraChart.Data.Series
{
    using System;
    using System.ComponentModel;

	/// <summary>
    /// GanttSeriesDataAppearance
    /// This class defines data point columns for gantt charts.
    /// </summary>
    public class GanttSeriesDataAppearance : SeriesDataAppearance
	{
        #region Private Data
        /// <summary>
        /// Unlike the four-dimensional appearance, these fields start as null, not as an empty
        /// string, and no DefaultValue or ShouldSerialize members are declared for them.
        /// </summary>
        private string _StartTimeColumn;
        private string _EndTimeColumn;
        private string _TimeEntryIDColumn;
        private string _LinkToIDColumn;
        private string _PercentCompleteColumn;
        private string _OwnerColumn;
        #endregion //Private Data

        #region Constructor
        /// <summary>
        /// Class constructor
        /// </summary>
        public GanttSeriesDataAppearance() : this( null ) {}

        /// <summary>
        /// Constructor for the <b>GanttSeriesDataAppearance</b> class that accepts the containing chart object
        /// because numeric series data appearances need access to some method defined on the chart for data row analysis.
        /// </summary>
        /// <param name="chartComponent">The Chart component that contains this appearance.</param>
        public GanttSeriesDataAppearance(Infragistics.UltraChart.Resources.IChartComponent chartComponent):base(chartComponent){}
        #endregion //Constructor

        #region Properties
        /// <summary>
        /// Identifies the column in the data source that should be used to obtain the start time - applies to Gantt charts only.
        /// </summary>
        [Editor("Infragistics.UltraChart.Resources.Editor.SeriesDateTimeDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
        public string StartTimeColumn {
            // Returns null until a column name is assigned.
            get { return _StartTimeColumn; }
            // The design-time editor offers DateTime columns, but the setter itself stores any
            // name unchecked.
            set { _StartTimeColumn = value; }
        }

        /// <summary>
        /// Identifies the column in the data source that should be used to obtain the end time - applies to Gantt charts only.
        /// </summary>
        [Editor("Infragistics.UltraChart.Resources.Editor.SeriesDateTimeDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
        public string EndTimeColumn {
            get { return _EndTimeColumn; }
            // Stored as given; it is not compared with StartTimeColumn here.
            set { _EndTimeColumn = value; }
        }

        /// <summary>
        /// Identifies the column in the data source that should be used as this time point's entry ID - applies to Gantt charts only.
        /// </summary>
        [Editor("Infragistics.UltraChart.Resources.Editor.SeriesInt32DataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
        public string TimeEntryIDColumn {
            get { return _TimeEntryIDColumn; }
            // The design-time editor offers Int32 columns; nothing here enforces that the column
            // holds unique IDs.
            set { _TimeEntryIDColumn = value; }
        }

        /// <summary>
        /// Identifies the column in the data source that should be used as this time point's link to id - applies to Gantt charts only.
        /// </summary>
        [Editor("Infragistics.UltraChart.Resources.Editor.SeriesInt32DataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
        public string LinkToIDColumn {
            get { return _LinkToIDColumn; }
            // Stored as given; nothing here checks that it names a different column from
            // TimeEntryIDColumn.
            set { _LinkToIDColumn = value; }
        }

        /// <summary>
        /// Identifies the column in the data source that should be used for this time point's percent complete - applies to Gantt charts only.
        /// </summary>
        [Editor("Infragistics.UltraChart.Resources.Editor.SeriesNumericDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
        public string PercentCompleteColumn {
            get { return _PercentCompleteColumn; }
            // The editor offers numeric columns; the range of the values is not checked here.
            set { _PercentCompleteColumn = value; }
        }

        /// <summary>
        /// Identifies the column in the data source that should be used as this time point's owner - applies to Gantt charts only.
        /// </summary>
        [Editor("Infragistics.UltraChart.Resources.Editor.SeriesStringDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
        public string OwnerColumn {
            get { return _OwnerColumn; }
            // The editor offers string columns; the name is stored unchecked.
            set { _OwnerColumn = value; }
        }

        #endregion //Properties
    }
}
