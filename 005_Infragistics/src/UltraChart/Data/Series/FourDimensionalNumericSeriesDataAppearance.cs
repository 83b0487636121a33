namespace Infragistics.UltraChart.Data.Series
{
    using System;
    using System.ComponentModel;

	/// <summary>
	/// FourDimensionalNumericSeriesDataAppearance
	/// Numeric series data appearance holds all the needed data to create a numeric data series.
	/// This series is useful for the bubble chart which is 4-dimensional and the only charts that
	/// use the u-components.
	/// <P>
	/// Typically the user will just set the datasource of the appearance, and then 
	/// set the data appearance of the series to the appearance. Once the series has a data src then
	/// the control will draw it.</P>
	/// <P>
	/// The user can access the series points directly and add points which will visualize the data
	/// correctly as well.</P>
	/// <pre>
	/// private sub CreateNumericDataSeries()
	/// 	'Create a new appearance, set it's DataSrc to our aray, and the DataArray to "Novices". In this case
	/// 	'the array should contain numbers only.
	/// 	Dim sda As New FourDimensionalNumericSeriesDataAppearance()
	/// 	sda.DataSource = GenerateNumericArray().Clone()
	/// 	sda.ValueWColumn = "Novices"
	/// 	sda.ValueXColumn = "Intermediate"
	/// 	sda.ValueYColumn = "Experts"
	/// 	sda.ValueZColumn = "Total"
	/// 	Me.UltraChart1.BarChart.NumericSeries.Data = sda
	/// End sub
	/// </pre>
	/// <pre>
	/// private void CreateNumericDataSeries()
	/// {
	/// 	sda = new FourDimensionalNumericSeriesDataAppearance();
	/// 	sda.DataSource = GenerateNumericArray().Clone();
	/// 	sda.ValueWColumn = "Novices";
	/// 	sda.ValueXColumn = "Intermediate";
	/// 	sda.ValueYColumn = "Experts";
	/// 	sda.ValueZColumn = "Total";
	/// 	UltraChart1.BarChart.NumericSeries.Data = sda;
	/// }
	/// </pre>
	/// <pre>
	///	private void CreateNumericDataSeries()
	/// {
	///		sda = new FourDimensionalNumericSeriesDataAppearance();
	///		sda.DataSource = GenerateNumericArray().Clone();
	///		sda.ValueWColumn = "Novices";
	///		sda.ValueXColumn = "Intermediate";
	///		sda.ValueYColumn = "Experts";
	///		sda.ValueZColumn = "Total";
	///		UltraChart1.BarChart.NumericSeries.Data = sda;
	///	}
	/// </pre>
	/// </summary>
	public class FourDimensionalNumericSeriesDataAppearance : SeriesDataAppearance
	{
        #region Private Data

        /// <summary>
        /// Every column name starts as the empty string, so ShouldSerialize returns false and the
        /// designer persists nothing until a column is chosen.
        /// </summary>
        private string _ValueWColumn = "";
        private string _ValueXColumn = "";
        private string _ValueYColumn = "";
        private string _ValueZColumn = "";
        #endregion //Private Data

        #region Constructor
        /// <summary>
        /// Class constructor
        /// </summary>
        public FourDimensionalNumericSeriesDataAppearance() : this( null ) {}

        /// <summary>
        /// Constructor for the FourDimensionalNumericSeriesDataAppearance class that accepts the containing chart object
        /// because numeric series data appearances need access to some method defined on the chart for data row analysis.
        /// </summary>
        /// <param name="chartComponent">The Chart component that contains this appearance.</param>
        public FourDimensionalNumericSeriesDataAppearance(Infragistics.UltraChart.Resources.IChartComponent chartComponent):base(chartComponent)
        {
        }
        #endregion //Constructor
        #region Properties

		/// <summary>
		/// Identifies the column in the data source that should be used to obtain the data value for the W-dimension value 
		/// (note: Only used for bubble charts)
		/// </summary>
        [
        DefaultValue( "" ),
        Editor("Infragistics.UltraChart.Resources.Editor.SeriesNumericDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )
		]
		public string ValueWColumn
		{
			// Returns whatever was last set, which may be null; the four columns are not checked
			// against each other or against the data source.
			get
			{
				return _ValueWColumn;
			}
			// Any string, null or empty is stored as given; the shown code does no column lookup
			// here.
			set
			{
				_ValueWColumn = value;
			}
        }

        #region VS Serialization

        /// <summary>Determines whether the specified member should be persisted by the VS designer.</summary>
        /// <returns>True if the value is modified.</returns>
        [EditorBrowsable( EditorBrowsableState.Never )]
        protected virtual bool ShouldSerializeValueWColumn( ){ return ValueWColumn != null && ValueWColumn.Length > 0; }

        /// <summary>Resets the value to its default.</summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void ResetValueWColumn( ) { ValueWColumn = ""; }

        #endregion //VS Serialization

        /// <summary>
		/// Identifies the column in the data source that should be used to obtain the data value for the X-dimension value 
		/// (note: Only used for bubble charts)
		/// </summary>
		[
        DefaultValue( "" ),
        Editor("Infragistics.UltraChart.Resources.Editor.SeriesNumericDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )
		]
		public string ValueXColumn
		{
			// Returns the stored X column name unchanged.
			get
			{
				return _ValueXColumn;
			}
			// Stored as given, with no validation.
			set
			{
				_ValueXColumn = value;
			}
        }
        #region VS Serialization

        /// <summary>Determines whether the specified member should be persisted by the VS designer.</summary>
        /// <returns>True if the value is modified.</returns>
        [EditorBrowsable( EditorBrowsableState.Never )]
        protected virtual bool ShouldSerializeValueXColumn( ){ return ValueXColumn != null && ValueXColumn.Length > 0; }

        /// <summary>Resets the value to its default.</summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void ResetValueXColumn( ) { ValueXColumn = ""; }

        #endregion //VS Serialization

        /// <summary>
		/// Identifies the column in the data source that should be used to obtain the data value for the Y-dimension value
		/// (note: Only used for bubble charts)
		/// </summary>
        [
        DefaultValue( "" ),
        Editor("Infragistics.UltraChart.Resources.Editor.SeriesNumericDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )
		]
		public string ValueYColumn
        {
            // Returns the stored Y column name unchanged.
            get
            {
                return _ValueYColumn;
            }
            // Stored as given, with no validation.
            set
            {
                _ValueYColumn = value;
            }
        }
        #region VS Serialization

        /// <summary>Determines whether the specified member should be persisted by the VS designer.</summary>
        /// <returns>True if the value is modified.</returns>
        [EditorBrowsable( EditorBrowsableState.Never )]
        protected virtual bool ShouldSerializeValueYColumn( ){ return ValueYColumn != null && ValueYColumn.Length > 0; }

        /// <summary>Resets the value to its default.</summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void ResetValueYColumn( ) { ValueYColumn = ""; }

        #endregion //VS Serialization

        /// <summary>
		/// Identifies the column in the data source that should be used to obtain the data value for the Z-dimension value.
		/// (note: Only used for bubble charts)
		/// </summary>
		[
        DefaultValue( "" ),
        Editor("Infragistics.UltraChart.Resources.Editor.SeriesNumericDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )
		]
		public string ValueZColumn
		{
			// Returns the stored Z column name unchanged.
			get
			{
				return _ValueZColumn;
			}
			// Stored as given, with no validation.
			set
			{
				_ValueZColumn = value;
			}
        }
        #region VS Serialization

        /// <summary>Determines whether the specified member should be persisted by the VS designer.</summary>
        /// <returns>True if the value is modified.</returns>
        [EditorBrowsable( EditorBrowsableState.Never )]
        protected virtual bool ShouldSerializeValueZColumn( ){ return ValueZColumn != null && ValueZColumn.Length > 0; }

        /// <summary>Resets the value to its default.</summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public virtual void ResetValueZColumn( ) { ValueZColumn = ""; }

        #endregion //VS Serialization

        #endregion //Properties
    }
}
