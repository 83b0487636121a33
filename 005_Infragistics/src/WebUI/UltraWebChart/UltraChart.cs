using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing.Design;
using System.ComponentModel.Design;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Layers;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Core.Annotations;

namespace Infragistics.WebUI.UltraWebChart
{
	/// <summary>
	/// UltraWebChart control
	/// </summary>
	public partial class UltraChart : System.Web.UI.WebControls.DataBoundControl, IChartComponent, IPostBackEventHandler, Infragistics.WebUI.Design.IGetClientSideEvents, Infragistics.WebUI.Design.IProvideDesignTimeHtml, Infragistics.WebUI.Util.Serialization.ISupportPresetSerialization, Infragistics.WebUI.Shared.IUltraLicensedComponent
	{

		#region ResetOverride

		/// <summary>
		/// Reset Override to defaults.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetOverride()
        {
            // The overrides list is cleared and overriding is enabled again. The Override instance
            // itself is kept.
            this.Override.Overrides.Clear();
            this.Override.Enabled = true;
        }

		#endregion

		#region Effects/Annotations

		/// <summary>
		/// Returns an instance of EffectsAppearance class which contains properties and collections related to effects.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_61")]
		public EffectsAppearance Effects
		{
			get
			{
				// Created on first read, so Effects is never null. ShouldSerializeEffects and
				// ResetEffects go through this getter and so never see null.
				if (this._effects == null)
					this._effects = new EffectsAppearance(this);
				return _effects;
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeEffects()
		{
			return this.Effects.ShouldSerialize();
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetEffects()
		{
			// The effects list is cleared and effects are enabled again. The same
			// EffectsAppearance instance is kept, not replaced.
			this.Effects.Effects.Clear();
			this.Effects.Enabled = true;
		}

		/// <summary>
		/// Returns an instance of AnnotationsAppearance class which contains properties and collections related to annotations.
		/// </summary>		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_62")]
		public AnnotationsAppearance Annotations
		{
			get
			{
				// Created on first read, so Annotations is never null.
				if (this._annotations == null)
					this._annotations = new AnnotationsAppearance(this);
				return _annotations;
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeAnnotations()
		{
			return this.Annotations.ShouldSerialize();
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAnnotations()
		{
			// The annotations list is cleared and annotations are made visible again. The same
			// instance is kept.
			this.Annotations.Annotations.Clear();
			this.Annotations.Visible = true;
		}
		#endregion

		/// <summary>
		/// Returns/Sets an instance of DataAppearance class which contains properties and collections related data.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_10")]
		public DataAppearance Data
		{
			get
			{	
				return this.dataAppearance;
			}
			set
			{
				// A null assignment is turned into a fresh default DataAppearance, so Data is
				// never left null by this setter. ResetData relies on this.
				if (value == null)
				{
					value = new DataAppearance(this);
				}

				this.dataAppearance = value;
				// The appearance is bound to this chart even when it was created elsewhere, so
				// later changes are reported to this control.
				this.dataAppearance.SetComponent(this);
				// The new data settings are marked dirty so that they are applied again on the
				// next render.
				this.dataAppearance.SetDirty(true);

				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeData()
		{
			return this.dataAppearance.ShouldSerialize();
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetData()
		{
			// Resetting is done through the setter's null path, which builds a default instance,
			// re-binds it, marks it dirty and invalidates the layer cache.
			this.Data = null;
		}

		/// <summary>
		/// Gets or sets the string to display when the chart has not been databound yet at design-time.
		/// </summary>	
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_11")]
		public string EmptyChartText
		{
			get
			{
				return this.chartCore.DataBindNotCalledMessage;
			}
			set
			{
				// A null text is stored as an empty string, so the placeholder itself is never
				// null.
				if (value == null)
				{
					value=	"";
				}

				this.chartCore.DataBindNotCalledMessage = value;
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeEmptyChartText()
		{
			// Serialized only when the text differs from the localized default message. A page
			// whose text matches that default under the current culture writes nothing.
			return this.chartCore.DataBindNotCalledMessage != SR.GetString("Web_SR_36");
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetEmptyChartText()
		{
			// This writes the core message directly and skips the setter, so no layer-cache
			// invalidation is raised here.
			this.chartCore.DataBindNotCalledMessage = SR.GetString("Web_SR_36");
		}


		/// <summary>
		/// Returns/Sets an instance of StackAppearance class which contains properties and collections related tostacking.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("StackChart")]
		public StackAppearance StackChart
		{
			get
			{
				return this.stackAppearance;
			}
			set
			{
				if (value == null)
				{
					// Null is replaced with a default StackAppearance, so StackChart is never null
					// and ResetStackChart can assign null.
					value = new StackAppearance(this);
				}

				this.stackAppearance = value;
				// Binds a StackAppearance created elsewhere to this chart. Unlike Data, it is not
				// marked dirty.
				this.stackAppearance.SetComponent(this);
				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);

			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected bool ShouldSerializeStackChart()
		{
			return this.stackAppearance.ShouldSerialize();
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetStackChart()
		{
			this.StackChart = null;
		}

		
		#region TitleTop
		/// <summary>
		/// Returns/Sets an instance of TitleAppearance class which contains properties and collections related to the top title of the chart.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_12")]
		public TitleAppearance TitleTop
		{
			get
			{
				// Slot 0 of titleAppearance holds the top title; the left, right and bottom titles
				// use slots 1, 2 and 3, and each title property reads and writes only its own
				// slot.
				return (TitleAppearance)this.titleAppearance[0];
			}
			set
			{
				if (value == null)
				{
					value = new TitleAppearance(this, TitleLocation.Top, TextOrientation.Horizontal);
				}

				// Each title setter replaces its slot before binding, so the binding and location
				// calls act on the stored object.
				this.titleAppearance[0] = value;

				this.titleAppearance[0].SetComponent(this);
				// An assigned title is re-bound to this chart and forced to the top location, so a
				// title object set up for another side still ends up at the top.
				this.titleAppearance[0].SetTitleLocation( TitleLocation.Top );
				// The horizontal orientation is applied only while the title still reports
				// DefaultOrientation; an orientation chosen explicitly on the assigned object is
				// kept.
				if (this.titleAppearance[0].DefaultOrientation)
					this.titleAppearance[0].Orientation	= TextOrientation.Horizontal;

				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        protected bool ShouldSerializeTitleTop()
        {
            return this.TitleTop.ShouldSerialize();
        }

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        public void ResetTitleTop()
        {
            // Assigning null makes the setter build a default top title with horizontal text.
            this.TitleTop = null;
        }

		#endregion TitleTop

		#region TitleLeft
		/// <summary>
		/// Returns/Sets an instance of TitleAppearance class which contains properties and collections related to the left title of the chart.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_12")]
		public TitleAppearance TitleLeft
		{
			get
			{
				return (TitleAppearance)this.titleAppearance[1];
			}
			set
			{
				if (value == null)
				{
					value = new TitleAppearance(this, TitleLocation.Left, TextOrientation.VerticalLeftFacing);
				}
				this.titleAppearance[1] = value;

				this.titleAppearance[1].SetComponent(this);
				// The same re-binding as for the top title: an assigned object is pinned to the
				// left side whatever location it carried before.
				this.titleAppearance[1].SetTitleLocation( TitleLocation.Left );
				// A left title that still uses its default orientation is rotated to read
				// vertically facing left; an explicitly chosen orientation is left alone.
				if (this.titleAppearance[1].DefaultOrientation)
					this.titleAppearance[1].Orientation	= TextOrientation.VerticalLeftFacing;

				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        protected bool ShouldSerializeTitleLeft()
        {
            return this.TitleLeft.ShouldSerialize();
        }

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        public void ResetTitleLeft()
        {
            // Assigning null makes the setter build a default left title facing left.
            this.TitleLeft = null;
        }


		#endregion TitleLeft

		#region TitleRight
		/// <summary>
		/// Returns/Sets an instance of TitleAppearance class which contains properties and collections related to the right title of the chart.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter( typeof( System.ComponentModel.ExpandableObjectConverter ) )]
		[PersistenceMode( System.Web.UI.PersistenceMode.InnerProperty )]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_12")]
		public TitleAppearance TitleRight
		{
			get
			{
				return (TitleAppearance)this.titleAppearance[2];
			}
			set
			{
				if ( value == null ) 
				{
					value = new TitleAppearance(this, TitleLocation.Right, TextOrientation.VerticalRightFacing);
				}

				this.titleAppearance[2] = value;
				this.titleAppearance[2].SetComponent( this );
				// An assigned object is pinned to the right side whatever location it carried
				// before.
				this.titleAppearance[2].SetTitleLocation( TitleLocation.Right );

				// A right title that still uses its default orientation reads vertically facing
				// right; an explicitly chosen orientation is left alone.
				if (this.titleAppearance[2].DefaultOrientation)
					this.titleAppearance[2].Orientation	= TextOrientation.VerticalRightFacing;

				((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        protected bool ShouldSerializeTitleRight()
        {
            return this.TitleRight.ShouldSerialize();
        }

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        public void ResetTitleRight()
        {
            // Assigning null makes the setter build a default right title facing right.
            this.TitleRight = null;
        }


		#endregion

        #region TitleBottom
        /// <summary>
        /// Returns/Sets an instance of TitleAppearance class which contains properties and collections related to the bottom title of the chart.
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_12")]
        public TitleAppearance TitleBottom
        {
            get
            {
                return (TitleAppearance)this.titleAppearance[3];
            }
            set
            {
                if (value == null)
                {
                    value = new TitleAppearance(this, TitleLocation.Bottom, TextOrientation.Horizontal);
                }
                this.titleAppearance[3] = value;

                this.titleAppearance[3].SetComponent(this);
                // An assigned object is pinned to the bottom side whatever location it carried
                // before.
                this.titleAppearance[3].SetTitleLocation(TitleLocation.Bottom);
                // A bottom title that still uses its default orientation is set horizontal, as the
                // top title is.
                if (this.titleAppearance[3].DefaultOrientation)
                    this.titleAppearance[3].Orientation = TextOrientation.Horizontal;

                ((IChartComponent)this).Invalidate(CacheLevel.LayerLevelCache);
            }
        }

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        protected bool ShouldSerializeTitleBottom()
        {
            return this.TitleBottom.ShouldSerialize();
        }

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        public void ResetTitleBottom()
        {
            // Assigning null makes the setter build a default horizontal bottom title.
            this.TitleBottom = null;
        }

		#endregion TitleBottom

		#region ColorModel
		/// <summary>
		/// Returns/Sets an instance of ColorAppearance class which contains color related properties.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_13")]
		public ColorAppearance ColorModel
		{
			get
			{
				// Created on first read. There is no setter, so the instance can only be replaced
				// by ResetColorModel.
				if (this.colorAppearance == null)
					this.colorAppearance = new ColorAppearance(this);
				return this.colorAppearance;
			}
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        protected bool ShouldSerializeColorModel()
        {
            // This reads the field and not ColorModel, so it relies on the field having been
            // created earlier; a null field here would throw NullReferenceException.
            return this.colorAppearance.ShouldSerialize();
        }

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
        public void ResetColorModel()
        {
            // A new default instance is created instead of clearing the old one, and no cache
            // invalidation is raised. Code that kept the previous ColorAppearance keeps a detached
            // object.
            this.colorAppearance = new ColorAppearance(this);
        }

        #endregion ColorModel

        #region ChartTypeAppearances

        #region LineAppearance

        /// <summary>
		/// Returns an instance of LineAppearance class which contains properties specific to Line charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_14")]
		public LineChartAppearance LineChart
		{
			get	
			{	
				// chartTypeAppearance is indexed by a fixed slot per chart style: bar 1, line 3,
				// pie 4, scatter 6, heat map 7, radar 19, doughnut 20, spline 21, spline area 22.
				// Each getter casts its slot to its own appearance type, so a slot holding another
				// type throws InvalidCastException.
				return (LineChartAppearance)this.chartTypeAppearance[3];
			}
			set
			{
				if (value == null)
				{
					value = new LineChartAppearance(this);
				}
										   		
				this.chartTypeAppearance[3] = value;
				this.chartTypeAppearance[3].SetComponent(this);
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
				
			}		
			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeLineChart()
		{
			return this.LineChart.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetLineChart()
		{
			// Every chart-style reset assigns null, so the setter stores a new default appearance,
			// binds it and invalidates the layer cache.
			this.LineChart = null;
		}
		#endregion

		#region ScatterAppearance

		/// <summary>
		/// Returns an instance of ScatterAppearance class which contains properties specific to Scatter charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_15")]
		public ScatterChartAppearance ScatterChart
		{
			get	
			{	
				return (ScatterChartAppearance)this.chartTypeAppearance[6];
			}
			set
			{
				if (value == null)
				{
					value = new ScatterChartAppearance(this);
				}
										   		
				this.chartTypeAppearance[6] = value;
				this.chartTypeAppearance[6].SetComponent(this);
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
				
			}		
			
		}
		
		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeScatterChart()
		{
			return this.ScatterChart.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetScatterChart()
		{
			this.ScatterChart = null;
		}
		#endregion

		#region PieAppearance

		/// <summary>
		/// Returns an instance of PieAppearance class which contains properties specific to Pie charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_16")]
		public PieChartAppearance PieChart
		{
			get	
			{
				// Slot 4 is shared with PieChart3D; both properties expose one PieChartAppearance
				// instance.
				return (PieChartAppearance)this.chartTypeAppearance[4];
			}
			set
			{
				if (value == null)
				{
					value = new PieChartAppearance(this);
				}
				this.chartTypeAppearance[4] = value;
				this.chartTypeAppearance[4].SetComponent(this);
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}

			
		}

        /// <summary>
        /// This method is for internal use only.
        /// </summary>
 		protected bool ShouldSerializePieChart()
		{
			return this.PieChart.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetPieChart()
		{
			this.PieChart = null;
		}

        #endregion

        #region HeatMap3DAppearance

        /// <summary>
		/// Returns an instance of HeatMap3DAppearance class which contains properties specific to HeatMap charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_17")]
		public HeatMapChartAppearance HeatMapChart3D
		{
			get	
			{	
				return (HeatMapChartAppearance)this.chartTypeAppearance[7];
			}
			set
			{
				if (value == null)
				{
					value = new HeatMapChartAppearance(this);
				}

				this.chartTypeAppearance[7] = value;
				this.chartTypeAppearance[7].SetComponent(this);
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
			
		}
		
		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeHeatMapChart3D()
		{
			return this.HeatMapChart3D.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetHeatMapChart3D()
		{
			this.HeatMapChart3D = null;
		}
		#endregion

		#region Doughnut Appearance

		/// <summary>
		/// Returns an instance of DoughnutAppearance class which contains properties specific to Doughnut charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Win_SR_20")]
        public DoughnutChartAppearance DoughnutChart
        {
            get 
            {	
                // DoughnutChart and DoughnutChart3D share slot 20, so both properties return the
                // same object and setting either one replaces it for both.
                return (DoughnutChartAppearance)this.chartTypeAppearance[20];
            }
            set
            {	
                if (value == null)
                {
                    value = new DoughnutChartAppearance(this);
                }
                this.chartTypeAppearance[20] = value;
                this.chartTypeAppearance[20].SetComponent(this);
                ((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
            }
		}

		/// <summary>
		/// Returns an instance of DoughnutAppearance class which contains properties specific to Doughnut charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Win_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_18")]
		public DoughnutChartAppearance DoughnutChart3D
		{
			get	
			{	
				// Same slot as DoughnutChart. Only ShouldSerializeDoughnutChart exists for this
				// slot, so the designer may judge this view by a different rule.
				return (DoughnutChartAppearance)this.chartTypeAppearance[20];
			}
			set
			{	
				if (value == null)
				{
					value = new DoughnutChartAppearance(this);
				}
				this.chartTypeAppearance[20] = value;
				this.chartTypeAppearance[20].SetComponent(this);
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}

			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeDoughnutChart()
		{
			return this.DoughnutChart.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetDoughnutChart()
		{
			// This also resets DoughnutChart3D, since both properties share slot 20.
			this.DoughnutChart = null;
		}
		#endregion


		#region SplineAppearance

		/// <summary>
		/// Returns an instance of SplineAppearance class which contains properties specific to Spline charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("SplineChartAppearance")]
		public SplineChartAppearance SplineChart
		{
			get
			{
				return (SplineChartAppearance)this.chartTypeAppearance[21];
			}
			set
			{
				if (value == null)
				{
					value = new SplineChartAppearance(this);
				}	

				this.chartTypeAppearance[21] = value;
				this.chartTypeAppearance[21].SetComponent(this);
				
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);

			}			

		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeSplineChart()
		{
			return this.SplineChart.ShouldSerialize();
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetSplineChart()
		{
			this.SplineChart = null;
		}
		#endregion

		#region SplineAreaAppearance

		/// <summary>
		/// Returns an instance of SplineAreaAppearance class which contains properties specific to Spline charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("SplineAreaChartAppearance")]
		public SplineAreaChartAppearance SplineAreaChart
		{
			get
			{
				return (SplineAreaChartAppearance)this.chartTypeAppearance[22];
			}
			set
			{
				if (value == null)
				{
					value = new SplineAreaChartAppearance(this);
				}	

				this.chartTypeAppearance[22] = value;
				this.chartTypeAppearance[22].SetComponent(this);
				
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);

			}			

		}
		
		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeSplineAreaChart()
		{
			return this.SplineAreaChart.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetSplineAreaChart()
		{
			this.SplineAreaChart = null;
		}
		#endregion

		#region RadarAppearance

		/// <summary>
		/// Returns an instance of RadarAppearance class which contains properties specific to Radar charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("SR_2003")]
		public RadarChartAppearance RadarChart
		{
			get
			{
				return (RadarChartAppearance)this.chartTypeAppearance[19];
			}
			set
			{
				if (value == null)
				{
					value = new RadarChartAppearance(this);
				}	

				this.chartTypeAppearance[19] = value;
				this.chartTypeAppearance[19].SetComponent(this);
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}			

		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeRadarChart()
		{
			return this.RadarChart.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetRadarChart()
		{
			this.RadarChart = null;
		}
		#endregion

		#region PieChart3DAppearance
		/// <summary>
		/// Returns an instance of PieChart3DAppearance class which contains properties specific to PieChart3D charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter( typeof( System.ComponentModel.ExpandableObjectConverter )
						) ]
		[PersistenceMode( System.Web.UI.PersistenceMode.InnerProperty )]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_18")]
		public PieChartAppearance PieChart3D
		{
			get	
			{
				// PieChart and PieChart3D share slot 4, so assigning or resetting one also
				// replaces the appearance seen through the other.
				return (PieChartAppearance)this.chartTypeAppearance[4];
			}
			set
			{
				if (value == null)
				{
					value = new PieChartAppearance(this);
				}
				this.chartTypeAppearance[4] = value;
				this.chartTypeAppearance[4].SetComponent(this);
				
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}

			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializePieChart3D()
		{
			return this.PieChart3D.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetPieChart3D()
		{
			// This also resets PieChart, since both properties share slot 4.
			this.PieChart3D = null;
		}

		#endregion


		#region BarChart3DAppearance

		/// <summary>
		/// Returns an instance of BarChartAppearance class which contains properties specific to BarChart3D charts.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter( typeof( System.ComponentModel.ExpandableObjectConverter )
						) ]
		[PersistenceMode( System.Web.UI.PersistenceMode.InnerProperty )]
		[Infragistics.UltraChart.Resources.LocalizedCategory("Web_SR_1")]
		[Infragistics.UltraChart.Resources.LocalizedDescription("Web_SR_19_0")]
		public BarChartAppearance BarChart
		{
			get	
			{	
				return (BarChartAppearance)this.chartTypeAppearance[1];
			}
			set
			{
				if (value == null)
				{
					value = new BarChartAppearance(this);
				}

				this.chartTypeAppearance[1] = value;
				this.chartTypeAppearance[1].SetComponent(this);						
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
				
			}
			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		protected bool ShouldSerializeBarChart()
		{
			return this.BarChart.ShouldSerialize();			
		}

		/// <summary>
		/// This method is for internal use only.
		/// </summary>
		public void ResetBarChart()
		{
			this.BarChart = null;
		}
		#endregion

		#endregion ChartTypeAppearances
    }

    
}
