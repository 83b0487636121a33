using System;
using System.ComponentModel;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Data.Series;
using System.Web.UI;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;

namespace Infragistics.UltraChart.Resources.Appearance
{
    /// <summary>
    /// A NumericTimeSeries is a set of NumericTimeDataPoints bound by the "range" of the graph that have a linear or datetime relation, as well as a numeric one.
    /// </summary>
    public class NumericTimeSeries : Infragistics.UltraChart.Data.Series.SeriesBase
	{
        #region Private Members
        private Infragistics.UltraChart.Data.Series.NumericTimeDataPointCollection _Points;

        private Infragistics.UltraChart.Data.Series.NumericTimeSeriesDataAppearance _Data;

        /// <summary>
        /// Returns the data appearance.
        /// </summary>
        protected override Infragistics.UltraChart.Data.Series.SeriesDataAppearance GetDataAppearance()
        {
            return this.Data;
        }


        #endregion //Private Members

        #region Constructors
        
		/// <summary>
		/// Constructor</summary>
		///
		public NumericTimeSeries() : this( null )
        {
        }

		/// <summary>
        /// Accepts a reference to the control who is the containing chart object because this.Data(numeric series data appearance)
        /// needs access to some method defined on the chart for data row analysis.</summary>
        ///
		public NumericTimeSeries( Infragistics.UltraChart.Resources.IChartComponent chartComponent ) : base( chartComponent )
        {
            // Created before Data is assigned and given the same chart component.
            _Points = new Infragistics.UltraChart.Data.Series.NumericTimeDataPointCollection( chartComponent );

            //Create the default data format
            this.Data = new Infragistics.UltraChart.Data.Series.NumericTimeSeriesDataAppearance( chartComponent );
        }

		#endregion Constructors

		#region Properties

        #region Points

        /// <summary>
		/// Represents a collection of points that defines a data series</summary>
		[
		System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ), 
		PersistenceMode( PersistenceMode.InnerProperty ),
		LocalizedDescription( "SR_20053_34" )
		]
		public NumericTimeDataPointCollection Points
		{
			get
			{
				return this._Points;
			}
		}
        #endregion

        

        #endregion //Properties

        #region Methods

        #region ProvidePoints

		/// <summary>
		/// Returns the Points.
		/// </summary>
		public override Infragistics.UltraChart.Data.Series.IProvideDataPoints ProvidePoints
            (
            ) 
        {
			// Returns the live collection, not a copy.
			return this.Points;
		}
        #endregion //ProvidePoints

        #region Clone

        /// <summary>
        /// Performs a deep copy of the current instance.
        /// Array and collections (PEs) properties of the current instance will hold 
        /// a new reference in the cloned instance.
        /// </summary>
        /// <returns>
        /// A cloned instance of the current instance.
        /// </returns>
        public NumericTimeSeries Clone
            (
            )
        {
            // The clone shares the same Data appearance object; the points and the PEs are copied.
            NumericTimeSeries o = new NumericTimeSeries( this.ChartComponent );
            o.Data = this.Data;
            o.Key = this.Key;
            o.Label = this.Label;
            o.Visible = this.Visible;
            o.SetPEs(this.PEs.Clone());
            foreach ( NumericTimeDataPoint point in this.Points )
            {
                o.Points.Add( point.Clone() );
            }
            
            return o;
        }

        /// <summary>
        /// Clone implementation
        /// </summary>
        protected override Infragistics.UltraChart.Data.Series.ISeries OnClone()
        {
            return this.Clone(); //Invoke public clone implementation (this is a virtual method defined on the base)
        }
        #endregion //Clone

        /// <summary>
        /// Represents a set of rules as to how to convert the data contained in a series into a data set.
        /// <BR> Note: This property is hidden in the editor by way of the Attribute <B>[Browsable(false)]</B>.
        /// </summary>
        [
        DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
        Browsable( false ),
        PersistenceMode( PersistenceMode.InnerProperty )
        ]
        public NumericTimeSeriesDataAppearance Data
        {
            get
            {
                return this._Data;
            }
            set
            {
                // Accepts null, which makes InitializeData add no bound points.
                this._Data = value;
            }
        }
        #region InitializeData

        /// <summary>
        /// Initializes the data set from the series data.
        /// </summary>
        protected override void InitializeData()
        {
            base.InitializeData();

            // Only a DataTable source with a named value column and a named time column is bound;
            // both are read for every row.
            if (this.Data != null && this.Data.DataSource != null && this.Data.ValueColumn != null && this.Data.TimeValueColumn != null && this.Data.DataSource is System.Data.DataTable)
            {
                DataTable dt = (DataTable)this.Data.DataSource;
                // Checked once before the loop: a label column missing from the table is treated
                // as no label rather than raising an error on each row.
                bool usesLabelColumn = this.Data.LabelColumn != null && dt.Columns.Contains( this.Data.LabelColumn );

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    NumericTimeDataPoint point = new NumericTimeDataPoint( );

					object valueColumnValue = dt.Rows[i][this.Data.ValueColumn];
					
					string labelColumnValue = usesLabelColumn ? dt.Rows[i][this.Data.LabelColumn].ToString() : "";

                    // A DBNull, null or SqlTypes null value marks the point Empty; its
                    // NumericValue is still set to the parsed value.
                    point.Empty = valueColumnValue is DBNull || valueColumnValue == null || ( valueColumnValue is INullable && ((INullable)valueColumnValue).IsNull );
                    point.Label = labelColumnValue;
                    
					double val = 0;
					// NumberStyles.Any in the current culture; text that cannot be parsed leaves
					// 0, for example "n/a" gives 0.
					double.TryParse( valueColumnValue.ToString( ), NumberStyles.Any, null, out val );
					point.NumericValue = val;
					
					// A DBNull, null or SqlTypes null time marks the point Empty; DateTime.Parse
					// throws for any other text that cannot be parsed.
					object timeColumnValue = dt.Rows[i][this.Data.TimeValueColumn];
					if ( timeColumnValue is DBNull || timeColumnValue == null || ( timeColumnValue is INullable && ((INullable)timeColumnValue).IsNull ) )
					{
						point.Empty = true;
					}
					else
					{
						DateTime timeValue = DateTime.Parse( timeColumnValue.ToString() );
						point.TimeValue = timeValue;
					}
					
					point.DataBound = true;
                    this.Points.Add( point );
                    
                }
            }
        }
		#endregion //InitializeData

		#region DataBind

		/// <summary>
		/// Performs a DataBind operation
		/// </summary>
		/// <param name="dataTable">The <see cref="DataTable"/> object that contains the data</param>
		/// <param name="timeValueColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> representing times in data point values.</param>
		/// <param name="valueColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> object that contains the numberic value that will determine positions of data points</param>
		/// <param name="labelColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> object that contains labels associated with the data points</param>
		
		public void DataBind ( DataTable dataTable, string timeValueColumn, string valueColumn, string labelColumn )
		{
			this.Data.DataSource = dataTable;
			// The time column is set together with the value column because InitializeData reads
			// both for every row.
			this.Data.TimeValueColumn = timeValueColumn;
			this.Data.ValueColumn = valueColumn;
			this.Data.LabelColumn = labelColumn;

			this.DataBind ( );
		}

		/// <summary>
		/// Performs a DataBind operation
		/// </summary>
		/// <param name="dataTable">The <see cref="DataTable"/> object that contains the value</param>
		/// <param name="timeValueColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> representing times in data point values.</param>
		/// <param name="valueColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> object that contains the numberic value that will determine positions of data points</param>
		public void DataBind ( DataTable dataTable, string timeValueColumn, string valueColumn )
		{
			this.Data.DataSource = dataTable;
			// LabelColumn keeps its earlier value in this overload.
			this.Data.TimeValueColumn = timeValueColumn;
			this.Data.ValueColumn = valueColumn;

			this.DataBind ( );
		}

		/// <summary>
		/// Performs a DataBind operation
		/// </summary>
		/// <param name="dataSet">The <see cref="DataSet"/> that contains the data</param>
		/// <param name="tableIndex">Identifier of the <see cref="DataTable"/> contained by the <see cref="DataSet"/></param>
		/// <param name="timeValueColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> representing times in data point values.</param>
		/// <param name="valueColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> object that contains the numberic value that will determine positions of data points</param>
		/// <param name="labelColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> object that contains labels associated with the data points</param>
		public void DataBind ( DataSet dataSet, int tableIndex, string timeValueColumn, string valueColumn, string labelColumn )
		{
			// A null dataSet or an invalid tableIndex throws here, before any column property is
			// changed.
			this.Data.DataSource = dataSet.Tables [ tableIndex ];
			this.Data.TimeValueColumn = timeValueColumn;
			this.Data.ValueColumn = valueColumn;
			this.Data.LabelColumn = labelColumn;

			this.DataBind ( );
		}

		/// <summary>
		/// Performs a DataBind operation
		/// </summary>
		/// <param name="dataSet">The <see cref="DataSet"/> that contains the data</param>
		/// <param name="tableIndex">Identifier of the <see cref="DataTable"/> contained by the <see cref="DataSet"/></param>
		/// <param name="timeValueColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> representing times in data point values.</param>
		/// <param name="valueColumn">The <see cref="DataColumn"/> from the <see cref="DataTable"/> object that contains the numberic value that will determine positions of data points</param>
		public void DataBind ( DataSet dataSet, int tableIndex, string timeValueColumn, string valueColumn )
		{
			// LabelColumn keeps its earlier value in this overload.
			this.Data.DataSource = dataSet.Tables [ tableIndex ];
			this.Data.TimeValueColumn = timeValueColumn;
			this.Data.ValueColumn = valueColumn;

			this.DataBind ( );
		}
		#endregion //DataBind


		#endregion //Methods
	}
}
