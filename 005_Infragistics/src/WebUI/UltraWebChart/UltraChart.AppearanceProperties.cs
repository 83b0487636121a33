#region Using directives

using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Infragistics.UltraChart.Shared.Styles;

using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Resources.TypeConverters;

using Infragistics.WebUI.Design;

using Infragistics.UltraChart.Core.Layers;

using Infragistics.UltraChart.Core.Primitives;

using Infragistics.UltraChart.Core.Util;
using Infragistics.WebUI.Shared;

using Infragistics.UltraChart.Shared.Events;

using Infragistics.WebUI.Util.Serialization;

#endregion


namespace Infragistics.WebUI.UltraWebChart
{
	/// <summary>
	/// <para>UltraChart for ASP.NET implements a true client-server model wherein an Graphical image (PNG) is dynamically generated on the server whenever chart needs to be re-drawn. It does not use client side DHTML script, client side applet or plug-ins for its functionality. This common ASP.NET model enables broader Browser support. UltraChart is supported on any 3.2+ Browser including Netscape Navigator(TM), Firefox, Seamonkey, Safari and Mozilla Fire Bird.</para>
	/// <para>The filtered chart/data (filtering is possible based on different Axis dimension) can be broken down further using any characteristics or combination of characteristics of this chart or by one of the properties of your data. The following drill down properties are available to UltraChart Web:</para>
	/// <list type="bullet">
	/// <item> <b>Chart Type</b> can be changed dynamically based on button clicks or list selection</item>
	/// <item> <b>Axis and Bar</b> based on different search parameters can contain calculated (associated) data which can be reported through SummaryTable, SummaryFooter, SummaryNote or Exported to Excel or XML</item>
	/// <item> For example, you can set the number of pixels of bar width where reported number of units may be based on client click on particular bar chart.</item>
	/// <item> <b>Axis Selection</b> - Calculations for Axis X, Y, Y2 can be connected to Axis Selection events where Axis Type, DataType (Numeric, DateTime, String), Start Range and End Range can all be changed dynamically.</item>
	/// </list>
	/// <para>The following chart types are supported in Ultra WebChart version 3.</para> 
	/// <list type="bullet">	
	/// <item> (2D and 3D) Area 2D, 3D,100% Stacked and 100% Stacked Split – by default each data point is connected (stacked) to its previous data point</item>
	/// <item> (2D) Bar, Stacked, Stacked split (percentage)</item>
	/// <item> (2D and 3d) Bubble –3D Glint</item>
	/// <item> (2d/3D Line, Stacked, Stacked split (percentage)</item>
	/// <item> (2D) Pie</item>
	/// <item> (2D and 3D) Scatter – 3D Glint</item>
	/// <item> (2D and 3D) Vertical Column, vertical 3D Column, 100% Stacking and 100% Stacking Split.</item>
	/// </list>
	/// <para>Once created, the user can move through a wide array of gallery samples to see which chart types will support your options.</para>
	/// </summary>
	public partial class UltraChart : System.Web.UI.WebControls.DataBoundControl, 
		IChartComponent,
		IPostBackEventHandler,
		Infragistics.WebUI.Design.IGetClientSideEvents,
		IProvideDesignTimeHtml,
		IUltraLicensedComponent, ISupportPresetSerialization
	{
		#region public appearance properties

		/// <summary>Gets or sets value indicating the appearance of the 3D Bar Chart.</summary>
		/// <value>A styles object containing all of the properties needed for bar chart.</value>
		/// <remarks>
		/// <p class="body">The <b>BarChart3D</b> provides access to the visual characteristics of the type of a chart.  These properties are grouped in BarChart3DAppearance and affect only chart with BarChart3D.</p>
		/// </remarks>
		[LocalizedDescription("Web_SR_20")]
		[LocalizedCategory("Web_SR_1")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public BarChart3DAppearance BarChart3D
		{
			get
			{
				// This cast expects the BarChart3D slot to hold a BarChart3DAppearance. Any other
				// type stored there throws InvalidCastException.
				return (BarChart3DAppearance)this.chartTypeAppearance[ (int)ChartType.BarChart3D ];
			}
			set
			{
				// Assigning null installs a fresh default appearance, so the getter never hands
				// back null after a reset.
				if ( value == null )
					value = new BarChart3DAppearance( this );

				// The new object is bound to this control with SetComponent, so changes made
				// through it reach this chart.
				this.chartTypeAppearance[ (int)ChartType.BarChart3D ] = value;
				this.chartTypeAppearance[ (int)ChartType.BarChart3D ].SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing BarChart3D property value.</summary>
		protected bool ShouldSerializeBarChart3D()
		{
			return this.BarChart3D.ShouldSerialize();
		}

		/// <summary>Method for resetting BarChart3D property value.</summary>
		public void ResetBarChart3D()
		{
			// Reset works by assigning null, which makes the setter create a fresh default and
			// invalidate the layers.
			this.BarChart3D = null;
		}

		/// <summary>Gets or sets value indicating the appearance of the Column Chart.</summary>
		/// <value>A styles object containing all of the properties needed for column chart.</value>
		/// <remarks>
		/// <p class="body">The <b>ColumnChart</b> provides access to the visual characteristics for column chart.  These properties are grouped in ColumnChartAppearance and affect only chart with ColumnChart. </p>
		/// </remarks>
		[LocalizedCategory("Web_SR_1")]
		[LocalizedDescription("Web_SR_21")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public ColumnChartAppearance ColumnChart
		{
			get
			{
				return (ColumnChartAppearance)this.chartTypeAppearance[ (int)ChartType.ColumnChart ];
			}
			set
			{
				if ( value == null )
					value = new ColumnChartAppearance( this );

				this.chartTypeAppearance[ (int)ChartType.ColumnChart ] = value;
				this.chartTypeAppearance[ (int)ChartType.ColumnChart ].SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing ColumnChart property value.</summary>
		protected bool ShouldSerializeColumnChart()
		{
			return this.ColumnChart.ShouldSerialize();
		}

		/// <summary>Method for resetting ColumnChart property value.</summary>
		public void ResetColumnChart()
		{
			this.ColumnChart = null;
		}

		/// <summary>Gets or sets value indicating the appearance of the Gantt chart.</summary>
		/// <value>A styles object containing all of the properties needed for Gantt chart.</value>
		/// <remarks>
		/// <p class="body">The <b>GanttChart</b> provides access to the visual characteristics for column chart.  These properties are grouped in GanttChartAppearance and affect only chart with GanttChart. </p>
		/// </remarks>
		[LocalizedDescription("Web_SR_1040")]
		[LocalizedCategory("Web_SR_1")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public GanttChartAppearance GanttChart
		{
			// This property is read-only. The only way to replace the Gantt appearance is
			// ResetGanttChart.
			get
			{
				return (GanttChartAppearance)this.chartTypeAppearance[ (int)ChartType.GanttChart ];
			}
		}


		/// <summary>Method for serializing GanttChart property value.</summary>
		protected bool ShouldSerializeGanttChart()
		{
			return this.GanttChart.ShouldSerialize();
		}

		/// <summary>Method for resetting GanttChart property value.</summary>
		public void ResetGanttChart()
		{
			// This writes the slot directly instead of going through a setter, so no SetComponent
			// or Invalidate call is made here.
			this.chartTypeAppearance[ (int)ChartType.GanttChart ] = new GanttChartAppearance(this);
		}

		/// <summary>Gets or sets value indicating the appearance of the 3D column chart.</summary>
		/// <value>A styles object containing all of the properties needed for 3D column chart.</value>
		/// <remarks>
		/// <p class="body">The <b>ColumnChart3D</b> provides access to the visual characteristics for 3D column chart.  These properties are grouped in ColumnChart3DAppearance and affect only chart with ColumnChart3D. </p>
		/// </remarks>
		[LocalizedDescription("Web_SR_22")]
		[LocalizedCategory("Web_SR_1")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public ColumnChart3DAppearance ColumnChart3D
		{
			get
			{
				return (ColumnChart3DAppearance)this.chartTypeAppearance[ (int)ChartType.ColumnChart3D ];
			}
			set
			{
				if ( value == null )
					value = new ColumnChart3DAppearance( this );

				this.chartTypeAppearance[ (int)ChartType.ColumnChart3D ] = value;
				this.chartTypeAppearance[ (int)ChartType.ColumnChart3D ].SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing ColumnChart3D property value.</summary>
		protected bool ShouldSerializeColumnChart3D()
		{
			return this.ColumnChart3D.ShouldSerialize();
		}

		/// <summary>Method for resetting ColumnChart3D property value.</summary>
		public void ResetColumnChart3D()
		{
			this.ColumnChart3D = null;
		}


		/// <summary>Gets or sets value indicating the appearance of the Area Chart.</summary>
		/// <value>A styles object containing all of the properties needed for area chart.</value>
		/// <remarks>
		/// <p class="body">The <b>AreaChart</b> provides access to the visual characteristics for area chart.  These properties are grouped in AreaChartAppearance and affect only chart with AreaChart. </p>
		/// </remarks>
		[LocalizedDescription("Web_SR_23")]
		[LocalizedCategory("Web_SR_1")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public AreaChartAppearance AreaChart
		{
			get
			{
				return (AreaChartAppearance)this.chartTypeAppearance[ (int)ChartType.AreaChart ];
			}
			set
			{
				if ( value == null )
					value = new AreaChartAppearance( this );

				this.chartTypeAppearance[ (int)ChartType.AreaChart ] = value;
				this.chartTypeAppearance[ (int)ChartType.AreaChart ].SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing AreaChart property value.</summary>
		protected bool ShouldSerializeAreaChart()
		{
			return this.AreaChart.ShouldSerialize();
		}

		/// <summary>Method for resetting AreaChart property value.</summary>
		public void ResetAreaChart()
		{
			this.AreaChart = null;
		}



		/// <summary>Gets or sets value indicating the appearance of the axis line.</summary>
		/// <value>A styles object containing all of the properties needed for axis, x Axis, y Axis, y2 Axis, x2 Axis, z Axis and z2 Axis.</value>
		/// <remarks>
		/// <p class="body">The <b>Axis</b> provides access to the default visual characteristics of an Axis.  To modify appearances of the other axis, use the properties from GridAppearance class, such as x Axis, y Axis, y2 Axis, etc.  </p>
		/// </remarks>
		[LocalizedDescription("Web_SR_24")]
		[LocalizedCategory("Web_SR_1")]
		[TypeConverter(typeof(Infragistics.UltraChart.Resources.Appearance.ChartTypeAppearance.ChartTypeAppearanceConverter))]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
        [PersistenceMode(PersistenceMode.InnerProperty)]
		[Editor("Infragistics.UltraChart.Resources.Editor.GridEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public ChartGridAppearance Axis
		{
			get
			{
				// The axis appearance lives in its own field rather than in the chart-type array,
				// and GetChartAppearance reads individual axes from it.
				return this.gridAppearance;
			}
			set
			{
				if ( value == null )
					value = new ChartGridAppearance( this );

				this.gridAppearance = value;
				this.gridAppearance.SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing Axis property value.</summary>
		protected bool ShouldSerializeAxis()
		{
			return this.gridAppearance.ShouldSerialize();
		}

		/// <summary>Method for resetting Axis property value.</summary>
		public void ResetAxis()
		{
			// Unlike most resets here, this resets the existing axis object in place, so
			// references held elsewhere stay valid.
			this.Axis.Reset();
		}


		/// <summary>Gets or sets value indicating the appearance of the Heat map chart.</summary>
		/// <value>A styles object containing all of the properties needed for heat map chart.</value>
		/// <remarks>
		/// <p class="body">The <b>HeatMapChart</b> provides access to the visual characteristics for heat map chart.  These properties are grouped in HeatMapChartAppearance and affect only chart with HeatMapChart. </p>
		/// </remarks>
		[LocalizedDescription("Web_SR_25")]
		[LocalizedCategory("Web_SR_1")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public HeatMapChartAppearance HeatMapChart
		{
			get
			{
				return (HeatMapChartAppearance)this.chartTypeAppearance[ (int)ChartType.HeatMapChart ];
			}
			set
			{
				if ( value == null )
					value = new HeatMapChartAppearance( this );

				this.chartTypeAppearance[ (int)ChartType.HeatMapChart ] = value;
				this.chartTypeAppearance[ (int)ChartType.HeatMapChart ].SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing HeatMapChart property value.</summary>
		protected bool ShouldSerializeHeatMapChart()
		{
			return this.HeatMapChart.ShouldSerialize();
		}

		/// <summary>Method for resetting HeatMapChart property value.</summary>
		public void ResetHeatMapChart()
		{
			this.HeatMapChart = null;
		}

		
		/// <summary>Gets or sets value indicating the appearance of the Bubble Chart.</summary>
		/// <value>A styles object containing all of the properties needed for heat map chart.</value>
		/// <remarks>
		/// <p class="body">The <b>BubbleChart</b> provides access to the visual characteristics for bubble chart.  These properties are grouped in BubbleChartAppearance and affect only chart with BubbleChart. </p>
		/// </remarks>
		[LocalizedDescription("Web_SR_26")]
		[LocalizedCategory("Web_SR_1")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public BubbleChartAppearance BubbleChart
		{
			get
			{
				return (BubbleChartAppearance)this.chartTypeAppearance[ (int)ChartType.BubbleChart ];
			}
			set
			{
				if ( value == null )
					value = new BubbleChartAppearance( this );

				this.chartTypeAppearance[ (int)ChartType.BubbleChart ] = value;
				this.chartTypeAppearance[ (int)ChartType.BubbleChart ].SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}



		/// <summary>Method for serializing BubbleChart property value.</summary>
		protected bool ShouldSerializeBubbleChart()
		{
			return this.BubbleChart.ShouldSerialize();
		}

		/// <summary>Method for resetting BubbleChart property value.</summary>
		public void ResetBubbleChart()
		{
			this.BubbleChart = null;
		}

		
		/// <summary>Gets or sets value indicating the background color of chart border layer. </summary>
		/// <value>A styles object containing the properties needed for background color.</value>
		/// <remarks>
		/// <p class="body">The <b>BackColor </b> property provides access to the background color of chart border layer. </p>
		/// <p class="body">At this time, when the background image is used in non-custom style, the border stays the same size.  It may have been desired that the border size would shrink/grow/scroll according to the selected background style. </p>
		/// <p class="body">Those owners who do not use a background image will find this property handy.  Let say that the owner has a massive area that they wish the chart to appear within, but they want a constant padding around the chart.  A background color coupled with the padding property can achieve this, providing an unscalable, but easily persistent outlay of the data within the chart.</p>
		/// <p class="body">Additionally, color alpha blending can be used for this property, therefore if no background image is used, the color itself would be transparent with alpha channel, or it could introduce no color effect at all.</p>
		/// <p class="body"><a href="c_webuc_appearances.htm"><b>&lt; Back</b></a> <a href="c_webuc_appearances.htm"><b>Top ^ </b></a> <a href="c_webuc_appearances_colors.htm"><b>&lt; Colors </b></a>  <a href="c_webuc_appearances_crosshair.htm"><b>&gt; Crosshair</b></a></p> 
		/// </remarks>
		[LocalizedCategory("Web_SR_1")]
		[LocalizedDescription("Win_SR_6")]
		public override System.Drawing.Color BackColor
		{
			get
			{
				// The control's background color is stored on the border layer rather than in the
				// base WebControl state.
				return this.borderLayer.GetBackgroundColor();
			}
			set
			{
				this.borderLayer.SetBackgroundColor( value );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing BackColor property value.</summary>
		protected bool ShouldSerializeBackColor()
		{
			// The default is compared against the title-layer background constant, and the reset
			// method uses the same value. These two must stay in step for serialization and reset
			// to agree.
			return this.BackColor != DefaultConstants.D_TitleLayerBackgroundColor;
		}

		/// <summary>Method for resetting BackColor property value.</summary>
		public void ResetBackColor()
		{
			this.BackColor = DefaultConstants.D_TitleLayerBackgroundColor;
		}



		///<summary>Gets or sets the color for cross hair.</summary>
		/// <value>A <b>Color</b> object indicating the Crosshair color.</value>
        /// <remarks>
        /// <p class="body"><b>CrosshairColor</b> property provides access to the Crosshair color.</p>
        /// </remarks>
		[LocalizedDescription("SR_45")]
		[LocalizedCategory("Web_SR_1")]
		public System.Drawing.Color CrossHairColor
		{
			get
			{
				// Crosshair settings are plain fields. Changing them does not invalidate the chart
				// cache.
				return this.crosshairColor;
			}
			set
			{
				this.crosshairColor = value;
			}
		}

		/// <summary>Method for serializing CrossHairColor property value.</summary>
		protected bool ShouldSerializeCrossHairColor()
		{
			// Blue is the default, and the reset method below uses the same value. Only non-blue
			// colors are persisted.
			return this.crosshairColor.Equals( System.Drawing.Color.Blue ) == false;
		}

		/// <summary>Method for resetting CrossHairColor property value.</summary>
		public void ResetCrossHairColor()
		{
			this.crosshairColor = System.Drawing.Color.Blue;
		}

		///<summary>Gets or sets the setting to enable CrossHair</summary>
		/// <value>A <b>boolean</b> indicating the CrossHair.</value>
		/// <remarks>
		/// <p class="body">The <b>EnableCrossHair</b> property provides access to enable the Crosshair.  When set to true, a cursor line is shown following the mouse movement. </p>
		/// </remarks>
		[LocalizedDescription("Web_SR_46")]
		[LocalizedCategory("Web_SR_1")]
		public bool EnableCrossHair
		{
			get
			{
				return this.crosshair;
			}
			set
			{
				this.crosshair = value;
			}
		}


		/// <summary>Method for serializing CrossHair property value.</summary>
		protected bool ShouldSerializeEnableCrossHair()
		{
			// The flag defaults to false, so it is persisted only when it is enabled.
			return this.crosshair;
		}

		/// <summary>Method for resetting CrossHair property value.</summary>
		public void ResetEnableCrossHair()
		{
			this.crosshair = false;
		}


		/// <summary>Gets or sets filename containing the background image for chart. </summary>
		/// <value>A string containing the background image properties.</value>
		/// <remarks>
		/// <p class="body">The <b>BackgroundImageFileName </b> provides access to the filename of background image. </p>
		/// <p class="body"><a href="c_webuc_appearances.htm"><b>&lt; Back</b></a> <a href="c_webuc_appearances.htm"><b>Top ^ </b></a> <a href="c_webuc_appearances_backgroundimagestyle.htm"><b>&lt; Background Image Style </b></a>  <a href="c_webuc_appearances_border.htm"><b>&gt; Border</b></a></p> 
		/// </remarks>
		[LocalizedDescription("Web_SR_28")]
		[LocalizedCategory("Web_SR_1")]
		[Editor("System.Windows.Forms.Design.FileNameEditor, System.Design",typeof(UITypeEditor))]
		public string BackgroundImageFileName
		{
			get
			{	
				return this.backgroundImageFilename;
			}
			set
			{
				// A null or whitespace-only name clears the image. Any other name is trimmed
				// before it is stored and loaded, so " a.png " and "a.png" refer to the same file.
				if ( value != null && value.Trim().Length > 0 )
				{
					// The trimmed name is stored before the bitmap is loaded, so the field already
					// holds it if the load throws.
					this.backgroundImageFilename = value.Trim();
					try
					{
						// The file is loaded from the path as given, so a relative name resolves
						// against the process working directory.
						Bitmap bitmap = new Bitmap(this.backgroundImageFilename);
						this.borderLayer.SetBackgroundImage(bitmap);
					}
					catch(System.ArgumentException pEx1)
					{
						// this try-catch is present to cover an exception that,
						// when there is no file at filename, results in an argument exception
						// but there is no helpful information like parameter name or actual value
						// here, we are checking the exception to see that it happened on
						// the constructor of a bitmap.
						if ( pEx1.TargetSite != null &&
							pEx1.TargetSite.DeclaringType == typeof(Bitmap) )
						{
							throw new InvalidOperationException( SR.GetString("Web_SR_148") );
						}
						else throw pEx1;
					}
					
				}
				else
				{
					// An empty name is stored as "" rather than null, and the border layer's image
					// is removed.
					this.backgroundImageFilename = "";
					this.borderLayer.SetBackgroundImage( null );
				}

				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing BackgroundImage property value.</summary>
		protected bool ShouldSerializeBackgroundImageFileName()
		{
			// This returns true for any non-null name, including the "" that is stored when the
			// name is cleared.
			return ( this.backgroundImageFilename != null );
		}

		/// <summary>Method for resetting BackgroundImage property value.</summary>
		public void ResetBackgroundImageFileName()
		{
			// Reset only clears the stored name. It does not touch the border layer's image and
			// does not invalidate the chart.
			this.backgroundImageFilename = null;
		}

		/// <summary>Gets or sets flags  that represents the style of background image used.</summary>
		/// <value>Flags <b>ImageFitStyle</b> representing the style of background image used.</value>
		/// <remarks>
		/// <p class="body">The <b>BackgroundImageStyle </b> provides access to the style of background image. </p> 
		/// </remarks>
		[LocalizedDescription("Web_SR_29")]
		[LocalizedCategory("Web_SR_1")]
		public Infragistics.UltraChart.Shared.Styles.ImageFitStyle BackgroundImageStyle
		{
			get
			{
				// The fit style is held by the border layer, next to the background image it
				// applies to.
				return this.borderLayer.BackgroundImageStyle;
			}
			set
			{
				this.borderLayer.BackgroundImageStyle = value;
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing BackgroundImageStyle property value.</summary>
		protected bool ShouldSerializeBackgroundImageStyle()
		{
			// StretchedFit is the default, and ResetBackgroundImageStyle restores it. Only other
			// styles are persisted.
			return ( this.borderLayer.BackgroundImageStyle != ImageFitStyle.StretchedFit);
		}

		/// <summary>Method for resetting BackgroundImageStyle property value.</summary>
		public void ResetBackgroundImageStyle()
		{
			this.borderLayer.BackgroundImageStyle = ImageFitStyle.StretchedFit;
			((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
		}


		/// <summary>Gets or sets value indicating the appearance of the tooltips.</summary>
		/// <value>A styles object containing all of the properties needed for web tooltip.</value>
		/// <remarks>
		/// <p class="body">The <b>Tooltips</b> provides access to the visual characteristics of tooltips.  This element is accessed by setting the toolTips property and it respond to any updates of the values.</p>
        /// <p class="body">For more tips, Refer to Customizing UltraWebChart using Appearances chapter, Web Tips section</p>
		/// </remarks>
		[LocalizedDescription("Web_SR_30")]
		[LocalizedCategory("Web_SR_1")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public WebTooltipAppearance Tooltips
		{
			// The tooltip field is returned as is. Its setter and reset replace null with a
			// default object.
			get
			{
				return tooltipAppearance;
			}
			set
			{
				if ( value == null )
					value = new WebTooltipAppearance(this);

				this.tooltipAppearance = value;
				this.tooltipAppearance.SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing Tooltips property value.</summary>
		protected bool ShouldSerializeTooltips()
		{
			return this.tooltipAppearance.ShouldSerialize();
		}

		/// <summary>Method for resetting Tooltips property value.</summary>
		public void ResetTooltips()
		{
			this.Tooltips = null;
		}


		/// <summary>Gets or sets value indicating the appearance of the candle chart.</summary>
		/// <value>A styles object containing all of the properties needed for candle chart.</value>
		/// <remarks>
		/// <p class="body">The <b>CandleChart</b> provides access to the visual characteristics for candle chart.  These properties are grouped in CandleChartAppearance and affect only chart with CandleChart. </p>
		/// </remarks>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[LocalizedCategory("Web_SR_1")]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[LocalizedDescription("Web_SR_31")]
		public CandleChartAppearance CandleChart
		{
			get
			{
				return (CandleChartAppearance)this.chartTypeAppearance[ (int)ChartType.CandleChart ];
			}
			set
			{
				if ( value == null )
					value = new CandleChartAppearance( this );

				this.chartTypeAppearance[ (int)ChartType.CandleChart ] = value;
				this.chartTypeAppearance[ (int)ChartType.CandleChart ].SetComponent( this );
				((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}

		/// <summary>Method for serializing CandleChart property value.</summary>
		protected bool ShouldSerializeCandleChart()
		{
			return this.CandleChart.ShouldSerialize();
		}

		/// <summary>Method for resetting CandleChart property value.</summary>
		public void ResetCandleChart()
		{
			this.CandleChart = null;
		}

		#endregion
		#region IChartComponent Members

		/// <summary>
		/// Demo data is handled entirely by the chart core.
		/// </summary>
		void IChartComponent.ResetDemoData()
		{
			this.chartCore.ResetDemoData();
		}

		/// <summary>
		/// Property names are resolved as paths against this control by DVS.DigAndGetProperty. The
		/// setter below uses the matching DigAndSetProperty.
		/// </summary>
		object IChartComponent.GetProperty( string propName )
		{
			return Infragistics.UltraChart.Resources.DVS.DigAndGetProperty( propName, this);
		}

		object IChartComponent.SetProperty( string propName, object newValue )
		{
			return Infragistics.UltraChart.Resources.DVS.DigAndSetProperty( propName, this, newValue );
		}

		/// <summary>
		/// Appearance changes need no extra handling here, because each setter already calls
		/// Invalidate.
		/// </summary>
		void IChartComponent.OnAppearanceChanged()
		{
		}

		/// <summary>
		/// Invalidation is skipped entirely while the chart is initializing, so the many property
		/// setters that run during setup do not each mark the core dirty. Nothing is recorded in
		/// that case, not even the requested cache level.
		/// </summary>
		void IChartComponent.Invalidate(CacheLevel cacheLevel)
		{
            if (_ChartInitilizing)
            {
                return;
            }

            // The requested level is stored before the switch, so it reflects the latest call even
            // for levels that do not mark the core dirty.
            this.cacheLevel = cacheLevel;
            switch (cacheLevel)
            {
                // Image-level and adornment-level requests only update the stored cache level and
                // leave the core's Dirty flag unchanged.
                case CacheLevel.ImageLevelCache:
                    break;

                // Only layer-level and unrecognized levels set Dirty on the chart core. Every
                // appearance setter in this file passes LayerLevelCache so the layers are rebuilt
                // on the next render.
                case CacheLevel.LayerLevelCache:
                    this.chartCore.Dirty = true;
                    break;

                case CacheLevel.AdornmentLayerCache:
                    break;

                // Any level not listed above is treated like a layer-level change, so new cache
                // levels rebuild the layers by default.
                default:
                    this.chartCore.Dirty = true;
                    break;
            }
		}

		ChartType IChartComponent.ChartType
		{
			get
			{
				return this.getChartType();
			}
		}


		/// <summary>
		/// Maps an appearance kind to the object that holds its settings. Chart-kind appearances
		/// are read straight from the chartTypeAppearance slot indexed by ChartType, axis kinds
		/// come from the grid appearance, and titles come from the titleAppearance slot indexed by
		/// SpatialElementType.
		/// </summary>
		ChartAppearance IChartComponent.GetChartAppearance( ChartAppearanceTypes appearanceType )
		{
			switch ( appearanceType )
			{
				case ChartAppearanceTypes.Area:
					return this.chartTypeAppearance[ (int)ChartType.AreaChart ];
				case ChartAppearanceTypes.AxisX:
					return this.gridAppearance.X;
				case ChartAppearanceTypes.AxisY:
					return this.gridAppearance.Y;
				case ChartAppearanceTypes.AxisX2:
					return this.gridAppearance.X2;
				case ChartAppearanceTypes.AxisY2:
					return this.gridAppearance.Y2;
				case ChartAppearanceTypes.AxisZ:
					return this.gridAppearance.Z;
				case ChartAppearanceTypes.AxisZ2:
					return this.gridAppearance.Z2;
				case ChartAppearanceTypes.Bar:
					return this.chartTypeAppearance[ (int)ChartType.BarChart ];
				case ChartAppearanceTypes.Border:
					return this.borderAppearance;
				case ChartAppearanceTypes.Bubble:
					return this.chartTypeAppearance[ (int)ChartType.BubbleChart ];
				case ChartAppearanceTypes.Color:
					return this.colorAppearance;
				case ChartAppearanceTypes.Column3D:
					return this.chartTypeAppearance[ (int)ChartType.ColumnChart3D ];
				case ChartAppearanceTypes.Bar3D:
					return this.chartTypeAppearance[ (int)ChartType.BarChart3D ];
				case ChartAppearanceTypes.Column:
					return this.chartTypeAppearance[ (int)ChartType.ColumnChart ];
				case ChartAppearanceTypes.Data:
					return this.dataAppearance;
				case ChartAppearanceTypes.HeatMap:
					return this.chartTypeAppearance[ (int)ChartType.HeatMapChart ];
				case ChartAppearanceTypes.Legend:
					return this.legendAppearance;
				case ChartAppearanceTypes.Line:
					return this.chartTypeAppearance[ (int)ChartType.LineChart ];
				case ChartAppearanceTypes.Pie:
					return this.chartTypeAppearance[ (int)ChartType.PieChart ];
				case ChartAppearanceTypes.Radar:
                    return this.chartTypeAppearance[(int)ChartType.RadarChart];
				case ChartAppearanceTypes.Scatter:
					return this.chartTypeAppearance[ (int)ChartType.ScatterChart ];
				case ChartAppearanceTypes.TitleBottom:
					return this.titleAppearance[ (int)SpatialElementType.Bottom ];
				case ChartAppearanceTypes.TitleLeft:
					return this.titleAppearance[ (int)SpatialElementType.Left ];
				case ChartAppearanceTypes.TitleRight:
					return this.titleAppearance[ (int)SpatialElementType.Right ];
				case ChartAppearanceTypes.TitleTop:
					return this.titleAppearance[ (int)SpatialElementType.Top ];
				case ChartAppearanceTypes.Tooltip:
					return this.tooltipAppearance;
				case ChartAppearanceTypes.Candle:
					return this.chartTypeAppearance[ (int)ChartType.CandleChart ];
				case ChartAppearanceTypes.View3D:
					return this.view3dAppearance;
				case ChartAppearanceTypes.Axis:
					return this.gridAppearance;
                case ChartAppearanceTypes.Stack:
                    return this.stackAppearance;
				case ChartAppearanceTypes.Doughnut:
					return this.chartTypeAppearance[ (int)ChartType.DoughnutChart ];
				case ChartAppearanceTypes.Spline:
					return this.chartTypeAppearance[ (int)ChartType.SplineChart ];
				case ChartAppearanceTypes.SplineArea:
					return this.chartTypeAppearance[ (int)ChartType.SplineAreaChart ];
				case ChartAppearanceTypes.ColumnLine:
					return this.chartTypeAppearance[ (int)ChartType.ColumnLineChart ];
				case ChartAppearanceTypes.ScatterLine:
					return this.chartTypeAppearance[ (int)ChartType.ScatterLineChart ];
				case ChartAppearanceTypes.Skin:
					return this.colorAppearance.Skin;
                // From here several kinds go through the public properties rather than the backing
                // fields, so any logic in those getters applies to lookups made here.
                case ChartAppearanceTypes.Annotations:
                    return this.Annotations;
                case ChartAppearanceTypes.Effects:
                    return this.Effects;
                case ChartAppearanceTypes.Override:
                    return this.Override;
                case ChartAppearanceTypes.Gantt:
                    return this.GanttChart;
                case ChartAppearanceTypes.Section508:
                    return this.Section508;
                case ChartAppearanceTypes.Polar:
                    return this.chartTypeAppearance[(int)ChartType.PolarChart];
                case ChartAppearanceTypes.Empty:
                    return this.Data.EmptyStyle;
				case ChartAppearanceTypes.Pareto:
					return this.chartTypeAppearance[ (int)ChartType.ParetoChart ];
                case ChartAppearanceTypes.Series:
                    return this.Series;
                case ChartAppearanceTypes.Composite:
                    return this.CompositeChart;
                case ChartAppearanceTypes.BoxChart:
				return this.BoxChart;
                case ChartAppearanceTypes.Probability:
                    return this.ProbabilityChart;
				case ChartAppearanceTypes.Point3D:
                    return this.PointChart3D;
				case ChartAppearanceTypes.Funnel:
					return this.FunnelChart;
				case ChartAppearanceTypes.Funnel3D:
					return this.FunnelChart3D;
				case ChartAppearanceTypes.Pyramid:
					return this.PyramidChart;
				case ChartAppearanceTypes.Pyramid3D:
					return this.PyramidChart3D;
				case ChartAppearanceTypes.Cone3D:
					return this.ConeChart3D;
				case ChartAppearanceTypes.SplineArea3D:
					return this.SplineAreaChart3D;
				case ChartAppearanceTypes.Spline3D:
					return this.SplineChart3D;
				case ChartAppearanceTypes.Histogram:
					return this.HistogramChart;
				case ChartAppearanceTypes.TreeMap:
					return this.TreeMapChart;
			}
			// Kinds not handled above return null, so callers must check for null before using the
			// result.
			return null;
		}


		/// <summary>Gets or sets value indicating the appearance of the Pareto Chart.</summary>
		/// <value>A styles object containing all of the properties needed for pareto chart.</value>
		/// <remarks>
		/// <p class="body">The <b>ParetoChart</b> provides access to the visual characteristics for pareto chart.  These properties are grouped in ParetoChartAppearance and affect only chart with ParetoChart. </p>
		/// </remarks>
		[LocalizedCategory("Web_SR_1")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[PersistenceMode( PersistenceMode.InnerProperty )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		public ParetoChartAppearance ParetoChart
		{
			get
			{
				return (ParetoChartAppearance)this.chartTypeAppearance[ (int)ChartType.ParetoChart ];
			}
			set
			{
				if ( value == null )
					value = new ParetoChartAppearance( this );

				this.chartTypeAppearance[ (int)ChartType.ParetoChart ] = value;
				this.chartTypeAppearance[ (int)ChartType.ParetoChart ].SetComponent( this );
                ((IChartComponent)this).Invalidate(Infragistics.UltraChart.Shared.Styles.CacheLevel.LayerLevelCache);
			}
		}
		/// <summary>Method for serializing ParetoChart property value.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeParetoChart()
		{
			return this.ParetoChart.ShouldSerialize();
		}
		/// <summary>Method for resetting ParetoChart property value.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetParetoChart()
		{
			// The Pareto appearance is also reset in place, keeping the same instance in its slot.
			this.ParetoChart.Reset();
		}
		/// <summary>
		/// Resizing is delegated to the core, which resizes every layer.
		/// </summary>
		void IChartComponent.ResizeAll()
		{
			this.chartCore.ResizeAllLayers();
		}

		/// <summary>
		/// The event name carries its action in its first character: "+" subscribes and "-"
		/// unsubscribes. For example, "+ChartTypeChanged" adds the handler and "-ChartTypeChanged"
		/// removes it.
		/// </summary>
		void IChartComponent.Subscribe( string evtName, EventHandler handler )
		{
			// Names without a leading sign, and signed names that match no case, are ignored
			// without an error. A null name throws because StartsWith is called on it.
			if( evtName.StartsWith( "+" ) ) {
				switch( evtName )
				{
					case "+ChartTypeChanged":
						// The plain EventHandler is wrapped in a ChartTypeChangedEventHandler.
						// Removal builds a new wrapper around the same handler, and delegate
						// equality lets that new wrapper match the one added earlier.
						bl += new ChartTypeChangedEventHandler( handler );
						break;
				}
			} else if( evtName.StartsWith( "-" ) ) {
				switch( evtName )
				{
					case "-ChartTypeChanged":
						bl -= new ChartTypeChangedEventHandler( handler  );
						break;
				}
			}
		}

		/// <summary>
		/// Returns the propsToRemove list as the component info.
		/// </summary>
		object IChartComponent.GetComponentInfo()
		{
			return this.propsToRemove;
		}


		/// <summary>
		/// Hit testing runs in two steps: first it finds the primitive under the point, then it
		/// turns that primitive into chart data event arguments.
		/// </summary>
		ChartDataEventArgs IChartComponent.GetChartInfoFromPoint( System.Drawing.Point point )
		{
			return ChartCore.GetChartInfoFromPrimitive(ChartCore.GetChartPrimitiveFromPoint( point ) );
		}


		#endregion



	}




	
}
