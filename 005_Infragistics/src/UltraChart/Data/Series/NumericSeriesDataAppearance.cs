using System;
using System.ComponentModel;
using System.Web.UI;
using Infragistics.UltraChart.Resources;


namespace Infragistics.UltraChart.Data.Series
{
    #region NumericSeriesDataAppearance
    /// <summary>
    /// NumericSeriesDataAppearance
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
    ///   Dim sda As New NumericSeriesDataAppearance()
    ///   sda.DataSource = GenerateNumericArray().Clone()
    ///   sda.ValueColumn = "Age"
    ///   Me.UltraChart1.BarChart.NumericSeries.Data = sda 
    /// End sub
    ///</pre>
    /// <pre>
    /// private void CreateNumericDataSeries()
    /// {
    ///   sda = new NumericSeriesDataAppearance();
    ///   sda.DataSource = GenerateNumericArray().Clone();
    ///   sda.ValueColumn = "Age";
    ///   UltraChart1.BarChart.NumericSeries.Data = sda; 
    /// }
    ///</pre>
    /// <pre>
    ///private void CreateNumericDataSeries()
    /// {
    ///   sda = new NumericSeriesDataAppearance();
    ///   sda.DataSource = GenerateNumericArray().Clone();
    ///   sda.ValueColumn = "Age";
    ///   UltraChart1.BarChart.NumericSeries.Data = sda; 
    /// }
    ///</pre>
    /// </summary>
    #endregion

    public class NumericSeriesDataAppearance : SeriesDataAppearance
    {
        #region Private Data

		/// <summary>
		/// Starts as null, which matches DefaultValue(null); InitializeData binds nothing until
		/// this is set.
		/// </summary>
		private string _ValueColumn;

        #endregion // Private Data

        #region Constructor


        #region Class ConstructorA
        /// <summary>
        /// Creates an appearance with no chart component.
        /// </summary>
        public NumericSeriesDataAppearance() : this( null ) {}

        /// <summary>
        /// Accepts a reference to the control who is the containing chart object because this class
        /// needs access to some method defined on the chart for data row analysis.
        /// </summary>
        public NumericSeriesDataAppearance(Infragistics.UltraChart.Resources.IChartComponent chartComponent):base(chartComponent)
        {
        }
        #endregion //Class ConstructorA
        #endregion //Constructor

        #region Properties

        #region ValueColumn
        /// <summary>
		/// Identifies the column in the data source that should be used to obtain the data values.
		/// </summary>
        [DefaultValue( null ), NotifyParentProperty( true ), PersistenceMode( PersistenceMode.Attribute ), DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ), Editor("Infragistics.UltraChart.Resources.Editor.SeriesNumericDataColumnEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb" , typeof(System.Drawing.Design.UITypeEditor) )]
		public string ValueColumn
		{
			// Returns null until a column name is set.
			get
			{
				return this._ValueColumn;
			}
			// Stored as given; the column is looked up only when the series binds.
			set
			{
				this._ValueColumn = value;
			}
		}
		#endregion // ValueColumn

        #endregion //Properties

        #region Methods


        #endregion //Methods
    }
}
