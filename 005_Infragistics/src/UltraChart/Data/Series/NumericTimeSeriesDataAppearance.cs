using System;
using System.ComponentModel;
using System.Web.UI;
using Infragistics.UltraChart.Resources;


namespace Infragistics.UltraChart.Data.Series
{
    #region NumericTimeSeriesDataAppearance
    /// <summary>
    /// NumericTimeSeriesDataAppearance
    /// Numeric series data appearance holds all the needed data to create a numeric data series.
    /// <P>Typically the user will just set the datasource of the appearance, and then 
    /// set the data appearance of the series to the appearance. Once the series has a data src then
    /// the control will draw it.</P>
    /// <P>The user can access the series points directly and add points which will visualize the data
    /// correctly as well.</P>
    /// <pre>
    /// private sub CreateNumericDataSeries()
    ///   'Create a new appearance, set it's DataSrc to our aray, and the DataArray to "Novices". In this case
    ///   'the array should contain numbers only.
    ///   Dim sda As New NumericTimeSeriesDataAppearance()
    ///   sda.DataSource = GenerateNumericArray().Clone()
    ///   sda.ValueColumn = "Age"
    ///   sda.TimeValueColumn = "TimeRow"
    ///   Me.UltraChart1.BarChart.NumericTimeSeries.Data = sda 
    /// End sub
    ///</pre>
    /// <pre>
    /// private void CreateNumericDataSeries()
    /// {
    ///   sda = new NumericTimeSeriesDataAppearance();
    ///   sda.DataSource = GenerateNumericArray().Clone();
    ///   sda.ValueColumn = "Age";
    ///   sda.TimeValueColumn = "TimeRow"
    ///   UltraChart1.BarChart.NumericTimeSeries.Data = sda; 
    /// }
    ///</pre>
    /// <pre>
    ///private void CreateNumericDataSeries()
    /// {
    ///   sda = new NumericTimeSeriesDataAppearance();
    ///   sda.DataSource = GenerateNumericArray().Clone();
    ///   sda.ValueColumn = "Age";
    ///   sda.TimeValueColumn = "TimeRow"
    ///   UltraChart1.BarChart.NumericTimeSeries.Data = sda; 
    /// }
    ///</pre>
    /// </summary>
    #endregion

    public class NumericTimeSeriesDataAppearance : SeriesDataAppearance
    {
        #region Private Data

 
		/// <summary>
		/// Both names start as null; a null value column disables binding.
		/// </summary>
		private string _ValueColumn;
		/// <summary>
		/// Has no default of its own, so binding with only ValueColumn set reaches a row lookup on
		/// a null name.
		/// </summary>
		private string _TimeValueColumn;
		#endregion // Private Data

        #region Constructor


        #region Class ConstructorA
        /// <summary>
        /// Creates an appearance with no chart component.
        /// </summary>
        public NumericTimeSeriesDataAppearance() : this( null ) {}

        /// <summary>
        /// Accepts a reference to the control who is the containing chart object because this class
        /// needs access to some method defined on the chart for data row analysis.
        /// </summary>
        public NumericTimeSeriesDataAppearance(Infragistics.UltraChart.Resources.IChartComponent chartComponent):base(chartComponent)
        {
        }
        #endregion //Class ConstructorA
        #endregion //Constructor

        #region Properties

        #region ValueColumn
		/// <summary>
		/// Identifies the column in the data source that should be used to obtain the data values.
		/// </summary>
		[Editor("Infragistics.UltraChart.Resources.Editor.SeriesNumericDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
		public string ValueColumn
		{
			get
			{
				return this._ValueColumn;
			}
			set
			{
				// Stored as given, with no check that the column exists.
				this._ValueColumn = value;
			}
		}
		#endregion // ValueColumn

		#region TimeValueColumn
		/// <summary>
		/// Identifies the column in the data source that should be used to obtain the time data values
		/// of the data series. 
		/// </summary>
		/// <remarks>The appropriate column markup in the datasource should be a string representing a
		/// date or time.</remarks>
		[Editor("Infragistics.UltraChart.Resources.Editor.SeriesDateTimeDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
		public string TimeValueColumn
		{
			get
			{
				// InitializeData passes this column's text to DateTime.Parse, so it must hold a
				// parseable date or time.
				return this._TimeValueColumn;
			}
			set
			{
				// Stored as given; it is not checked against the data source here.
				this._TimeValueColumn = value;
			}
		}
        #endregion // TimeValueColumn

        #endregion //Properties

        #region Methods


        #endregion //Methods
    }
}
