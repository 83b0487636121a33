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
    /// A numeric series is a set of data points pertinent to that series.
    /// <para><seealso cref="Infragistics.UltraChart.Data.Series.NumericSeriesDataAppearance">Infragistics.UltraChart.Data.Series.NumericSeriesDataAppearance</seealso></para>
    /// </summary>
    public class NumericSeries : Infragistics.UltraChart.Data.Series.SeriesBase
	{
        #region Private Members
        /// <summary>
        /// Created once in the constructor and exposed read-only, so callers fill this collection
        /// in place rather than replacing it.
        /// </summary>
        private Infragistics.UltraChart.Data.Series.NumericDataPointCollection _Points;

        private Infragistics.UltraChart.Data.Series.NumericSeriesDataAppearance _Data;

        /// <summary>
        /// Returns the data appearance.
        /// </summary>
        protected override Infragistics.UltraChart.Data.Series.SeriesDataAppearance GetDataAppearance()
        {
            // Lets the base class reach the appearance without knowing its concrete type.
            return this.Data;
        }


        #endregion //Private Members

        #region Constructors

        /// <summary>
		/// Constructor</summary>
		///
		public NumericSeries() : this( null )
        {
        }

		/// <summary>
        /// Accepts a reference to the control who is the containing chart object because this.Data(numeric series data appearance)
        /// needs access to some method defined on the chart for data row analysis.</summary>
        ///
		public NumericSeries( Infragistics.UltraChart.Resources.IChartComponent chartComponent ) : base( chartComponent )
        {
            // The points are created before Data is assigned and receive the same chart component
            // as the appearance.
            _Points = new Infragistics.UltraChart.Data.Series.NumericDataPointCollection( chartComponent );

            //Create the default data format
            this.Data = new Infragistics.UltraChart.Data.Series.NumericSeriesDataAppearance( chartComponent );
        }

		#endregion //Constructors

		#region Properties

        #region Points

        /// <summary>
		/// Represents a collection of points that defines a data series</summary>
		[ 
		LocalizedDescription( "SR_20053_34" ),		
		System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ),
		PersistenceMode( PersistenceMode.InnerProperty )
		]
		public NumericDataPointCollection Points
		{
			get
			{
				return this._Points;
			}
		}
        #endregion

        
        #region Data

        /// <summary>
		/// Represents a set of rules as to how to convert the data contained in a series into a data set.
		/// <BR> Note: This property is hidden in the editor by way of the Attribute <B>[Browsable(false)]</B>.
		/// </summary>
        [
        NotifyParentProperty( true ),
        Browsable		( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Content ), 
        PersistenceMode( PersistenceMode.InnerProperty )
		]
		public NumericSeriesDataAppearance Data
		{
			get
			{
				return this._Data;
			}
			set
			{
				// A null value is accepted; InitializeData then adds no bound points.
				this._Data = value;
			}
        }
        #endregion //Data
        #endregion //Properties

        #region Methods

        /// <summary>
		/// Returns the Points.
		/// A hidden property designed for internal use. Do not remove!
		/// </summary>
		[EditorBrowsable ( EditorBrowsableState.Never )]
		public override Infragistics.UltraChart.Data.Series.IProvideDataPoints ProvidePoints
            (
            ) 
        {
			// Returns the live collection, not a copy.
			return this.Points;
		}

        /// <summary>
        /// Performs a deep copy of the current instance.
        /// Array and collections (PEs) properties of the current instance will hold 
        /// a new reference in the cloned instance.
        /// </summary>
        /// <returns>
        /// A cloned instance of the current instance.
        /// </returns>
        public NumericSeries Clone
            (
            )
        {
            // The clone shares the Data appearance object with this series, so changing a column
            // name on one affects both; the points and the PEs are copied.
            NumericSeries o = new NumericSeries( this.ChartComponent );
            o.Data = this.Data;
            o.Key = this.Key;
            o.Label = this.Label;
            o.Visible = this.Visible;
            o.SetPEs( this.PEs.Clone());
            foreach ( NumericDataPoint point in this.Points )
            {
                // Each point is cloned, so editing a point in the copy leaves the original
                // unchanged.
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

        #region InitializeData

        /// <summary>
        /// Initializes the data set from the series data.
        /// </summary>
        protected override void InitializeData()
        {
            base.InitializeData();

            // Binding runs only when the source is a DataTable and a value column is named; a
            // DataSet or any other source leaves only the points the base step produced.
            if (this.Data != null && this.Data.DataSource != null && this.Data.ValueColumn != null && this.Data.DataSource is System.Data.DataTable)
            {
                DataTable dt = (DataTable)this.Data.DataSource;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    NumericDataPoint point = new NumericDataPoint( );

                    // Added support for deleted rows
                    if (dt.Rows[i].RowState != DataRowState.Deleted)
                    {
						object valueColumnValue = dt.Rows[i][this.Data.ValueColumn];
						
						// A null LabelColumn gives an empty label; a name not found in the table
						// makes the row indexer throw.
						string labelColumnValue = this.Data.LabelColumn != null ? dt.Rows[i][this.Data.LabelColumn].ToString() : "";

                        INullable nullable = valueColumnValue as INullable;
                        // DBNull, null and SqlTypes nulls such as SqlDouble.Null all mark the
                        // point Empty, so the chart can tell it apart from a real zero.
                        point.Empty = valueColumnValue is DBNull || valueColumnValue == null || (nullable != null && nullable.IsNull);

                        point.Label = labelColumnValue;
						
						double val = 0;
						// Parsed with NumberStyles.Any in the current culture; for example
						// "1,234.5" under en-US gives 1234.5, while "abc" or the "" from DBNull
						// fails and gives 0.
						double.TryParse( valueColumnValue.ToString( ), NumberStyles.Any, null, out val );
						point.Value = val;

						// Flags the point as coming from the table rather than being added by
						// hand.
						point.DataBound = true;
                        this.Points.Add( point );
                    }
                }
            }
        }
		#endregion //InitializeData
		#region DataBind

		/// <summary>
		/// Performs a DataBind operation
		/// </summary>
		/// <param name="dataTable">The <see cref="DataTable"/> object that contains the data</param>
		/// <param name="valueColumn">Specifies the name of the column that contains the numberic value that will determine positions of data points and shapes of the slices in a Pie chart</param>
		/// <param name="labelColumn">Specifies the name of the column that contains labels associated with the data points</param>
		public void DataBind ( DataTable dataTable, string valueColumn, string labelColumn )
		{
			// The label overloads set all three properties and then rebind through the base
			// DataBind.
			this.Data.DataSource = dataTable;
			this.Data.ValueColumn = valueColumn;
			this.Data.LabelColumn = labelColumn;

			this.DataBind ( );
		}

		/// <summary>
		/// Performs a DataBind operation
		/// </summary>
		/// <param name="dataTable">The <see cref="System.Data.DataTable"/> object that contains the value</param>
		/// <param name="valueColumn">Specifies the name of the column that contains the numberic value that will determine positions of data points and shapes of the slices in a Pie chart</param>
		public void DataBind ( DataTable dataTable, string valueColumn )
		{
			this.Data.DataSource = dataTable;
			// LabelColumn keeps whatever value it had before, so a label column from an earlier
			// bind is still used.
			this.Data.ValueColumn = valueColumn;

			this.DataBind ( );
		}

		/// <summary>
		/// Performs a DataBind operation
		/// </summary>
		/// <param name="dataSet">The <see cref="DataSet"/> that contains the data</param>
		/// <param name="tableIndex">Identifier of the <see cref="DataTable"/> contained by the <see cref="DataSet"/></param>
		/// <param name="valueColumn">Specifies the name of the column that contains the numberic value that will determine positions of data points and shapes of the slices in a Pie chart</param>
		/// <param name="labelColumn">Specifies the name of the column that contains labels associated with the data points</param>

        public void DataBind ( DataSet dataSet, int tableIndex, string valueColumn, string labelColumn )
		{
			// Checked first so a null set fails with a named argument; tableIndex must still be a
			// valid table index.
			if ( dataSet == null )
				throw new ArgumentNullException( "dataSet" );

			this.Data.DataSource = dataSet.Tables [ tableIndex ];
			this.Data.ValueColumn = valueColumn;
			this.Data.LabelColumn = labelColumn;

			this.DataBind ( );
		}

		/// <summary>
		/// Performs a DataBind operation
		/// </summary>
		/// <param name="dataSet">The <see cref="DataSet"/> that contains the data</param>
		/// <param name="tableIndex">Identifier of the <see cref="DataTable"/> contained by the <see cref="DataSet"/></param>
		/// <param name="valueColumn">Specifies the name of the column that contains the numberic value that will determine positions of data points and shapes of the slices in a Pie chart</param>

        public void DataBind ( DataSet dataSet, int tableIndex, string valueColumn )
		{
			if ( dataSet == null )
				throw new ArgumentNullException( "dataSet" );

			// LabelColumn is left unchanged here, as in the two-argument table overload.
			this.Data.DataSource = dataSet.Tables [ tableIndex ];
			this.Data.ValueColumn = valueColumn;

			this.DataBind ( );
		}
		#endregion //DataBind

		#endregion //Methods
	}
}
