using System;
using System.Drawing;
using System.Collections;
using System.Web.UI;
using System.ComponentModel;

using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
    /// <summary>
    /// This class is used to set the appearance of the treemap chart. 
    /// </summary>
    public class TreeMapChartAppearance : ChartTypeAppearance
    {
        #region Private Variables
        private const int DEFAULT_MARGIN = 6;
        /// <summary>
        /// This is the template compared by ShouldSerializeLabelStyle. Instances work on clones of
        /// it, so it should not be changed through an instance.
        /// </summary>
        private static readonly LabelStyle DEFAULT_LABELSTYLE = new LabelStyle(
            new Font("Microsoft Sans Serif", 7.8f),
            Color.Black,
            false,
            true,
            false,
            StringAlignment.Near,
            StringAlignment.Near,
            TextOrientation.Horizontal);

        /// <summary>
        /// Null means no index order has been set. ShouldSerializeLabelIndex compares by reference,
        /// so any assigned array, even an empty one, counts as a change.
        /// </summary>
        internal static readonly int[] DEFAULT_INDEXORDER = null;

        /// <summary>
        /// Minus one means no column is chosen.
        /// </summary>
        internal const int DEFAULT_SIZEVALUEINDEX = -1;
        private const String DEFAULT_SIZEVALUELABEL = "SIZE_LABEL";

        /// <summary>
        /// Minus one means no colour column is chosen. In that case, according to the property
        /// docs, leaf colours come from the colour intervals.
        /// </summary>
        internal const int DEFAULT_COLORVALUEINDEX = -1;
        private const String DEFAULT_COLORVALUELABEL = "COLOR_LABEL";

        private int _margin = 6;
        private int[] _indexOrder;
        private LabelStyle _labelStyle = TreeMapChartAppearance.DEFAULT_LABELSTYLE;
        private int _sizeValueIndex = TreeMapChartAppearance.DEFAULT_SIZEVALUEINDEX;
        private String _sizeValueLabel = TreeMapChartAppearance.DEFAULT_SIZEVALUELABEL;
        private int _colorValueIndex = TreeMapChartAppearance.DEFAULT_COLORVALUEINDEX;
        private String _colorValueLabel = TreeMapChartAppearance.DEFAULT_COLORVALUELABEL;

        /// <summary>
        /// The colour intervals, in the order they were added. The lookup scans them from last to
        /// first, so this order decides overlaps.
        /// </summary>
        internal ArrayList _colorIntervals = new ArrayList();

        private static readonly Color DEFAULT_BORDERCOLOR = System.Drawing.Color.Gray;
        private const bool DEFAULT_DISABLECOLORVALUES = false;

        private const TreeMapType DEFAULT_TREEMAPTYPE = TreeMapType.Rectangular;
        private TreeMapType _treeMapType;

        private Color _borderColor = TreeMapChartAppearance.DEFAULT_BORDERCOLOR;
        private int _borderWidth = 1;

        private PaintElementCollection _PE;
        /// <summary>
        /// This is the template compared by ShouldSerializeStaticLeafPE. The constructor clones it
        /// for each instance.
        /// </summary>
        private static readonly PaintElement DEFAULT_LEAFPE = new PaintElement(Color.Silver, 
            Color.Gold, GradientStyle.HorizontalBump);
        private PaintElement _leafPE;

        private const int DEFAULT_BORDERWIDTH = 1;
        private const bool DEFAULT_SHOWLABELS = true;
        private const bool DEFAULT_SHOWCOLORINTERVALAXIS = true;
        private const bool DEFAULT_USELEAFPE = false;
        private const double DEFAULT_ROTATION = 45;
        private const String DEFAULT_CHARTTITLE = "";

        private bool _showLabels = TreeMapChartAppearance.DEFAULT_SHOWLABELS;
        private bool _showColorIntervalAxis = TreeMapChartAppearance.DEFAULT_SHOWCOLORINTERVALAXIS;
        private bool _useLeafPE = TreeMapChartAppearance.DEFAULT_USELEAFPE;
        private double _rotation = TreeMapChartAppearance.DEFAULT_ROTATION;
        private bool _disableColorValues = TreeMapChartAppearance.DEFAULT_DISABLECOLORVALUES;
         private String _chartTitle = TreeMapChartAppearance.DEFAULT_CHARTTITLE;		

         private bool _ShowHeadersForUnlabeledPoints = true;		
        #endregion

        #region public constructor

        /// <summary>
        /// Creates the new instance of a TreeMapChartAppearance class.
        /// </summary>
        public TreeMapChartAppearance()
            : this(null)
		{
		}
				
        #endregion		

        /// <summary>
        /// Creates the new instance of a TreeMapChartAppearance class.
        /// </summary>
        /// <param name="component">A chart component</param>
        /// <issue>Constructing components should not invalidate the saved values in the appearance.</issue>
        public TreeMapChartAppearance(IChartComponent component)
            : base(component)
        {
            // The shared default label style and leaf paint element are cloned, so that changes
            // made through this instance do not alter the static defaults that ShouldSerialize
            // compares against.
            this._labelStyle = TreeMapChartAppearance.DEFAULT_LABELSTYLE.Clone();
            // The clone is bound to this component so that changes to the label style reach the
            // chart that owns it.
            this.LabelStyle.SetComponent(component);
			// Each appearance gets its own level paint-element collection bound to the component.
			// It starts empty, which is the state ShouldSerializePEs treats as the default.
			this._PE = new PaintElementCollection(component);
            this._leafPE = TreeMapChartAppearance.DEFAULT_LEAFPE.Clone();
            // The leaf paint element is bound to the component as well, in the same way as the
            // label style.
            this.StaticLeafPE.SetComponent(component);
        }
        #region Properties
        /// <summary>
        /// Determines how much space (inside the control) to leave blank around each control edge.
        /// </summary>
        /// <remarks>
        /// Specify an integer value (usually positive) representing the number of pixels that should be added.
        /// </remarks>
        [LocalizedDescription("SR_TreeMapChartAppearance_Margin"), 
         NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
         PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty), DefaultValue(6) ]
        public int Margin
        {
            get { return this._margin; }
            set
            {
                // Values outside 0..100 are rejected before the field changes, so a failed set
                // leaves the old margin in place and does not trigger a refresh.
                ValidatePropertyInt("Margin", value, 0, 100);
                this._margin = value;

                // Every setter ends with this refresh, so the chart is redrawn after each single
                // property change.
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Array of Strings which defines how the labels should be generated.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// You define the label order by setting the index order in which the
        /// labels are generated (from "hull-most" to "leaf-most"). For example,
        /// you could display all labels from the binding with index 3, 
        /// then binding index 1 and finally binding index 2 (by using IndexOrder="3, 1, 2").
        /// </para>
        /// <para class="body">
        /// Please note that the data bindings are zero-based. So index 0 is the first binding added, 
        /// 1 is the second binding and so on.
        /// </para>
        /// <para class="body">
        /// Also, you can leave out bindings to exclude them from the tree map structure.
        /// That will mean that the bindings will not even be read from the data method specified.
        /// For example, you could display all labels from the binding with index 3, 
        /// then binding index 1 (by using <see cref="IndexOrder"/>
        /// "3, 1"), the 2nd binding will not be used.
        /// </para>
        /// </remarks>
        [LocalizedDescription("SR_TreeMapChartAppearance_IndexOrder"), 
         NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
         PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty)]
        public int[] IndexOrder
        {
            get { return this._indexOrder; }
            set
            {
                // The array is stored by reference, so later edits to the caller's array reach
                // this appearance without a refresh.
                this._indexOrder = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Determines how the each label the TreeMap is styled.
        /// </summary>
        /// <remarks>
        /// <para class="code">
        /// [C#]
        /// <br>chart.TreeMapChartAppearance.LabelStyle.VerticalAlign = StringAlignment.Center;</br>
        /// <br>chart.TreeMapChartAppearance.LabelStyle.HorizontalAlign = StringAlignment.Center;</br>
        /// <br>chart.TreeMapChartAppearance.LabelStyle.Orientation = TextOrientation.VerticalCenter;</br>
        /// </para>
        /// 
        /// <para class="body">
        /// Without setting these three properties, the text of a label would by offset from the top-left
        /// corner of the node by 1 pixel. Most likely, you would want all the labels in the center
        /// of each node.
        /// </para>
        /// </remarks>
        /// <seealso cref="ShowLabels"/>
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
         LocalizedDescription("SR_TreeMapChartAppearance_LabelStyle"), 
         NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LabelStyle LabelStyle
        {
            get { return this._labelStyle; }
            set
            {
                // A null value is accepted here. SetComponent and ShouldSerializeLabelStyle check
                // for null before using it.
                this._labelStyle = value;

                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Determines which of the data bindings will be the value (or attribute) used as the size value of the tree map.
        /// </summary>
        /// <remarks>
        /// Specify an integer value (usually positive) representing the number of a binding (zero-based). 
        /// </remarks>
        [LocalizedDescription("SR_TreeMapChartAppearance_SizeValueIndex"), 
         NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute), DefaultValue(DEFAULT_SIZEVALUEINDEX)]
        public int SizeValueIndex
        {
            get { return this._sizeValueIndex; }
            set
            {
                this._sizeValueIndex = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Determines the label to be used as the identifier of a size value when <see cref="LabelStyle"/>
        /// has either <see cref="LabelStyle.FormatString"/> or <see cref="LabelStyle.FormatStringDefault"/>
        /// set to "INFO" in one of the formatting strings.
        /// </summary>
        [LocalizedDescription("SR_TreeMapChartAppearance_SizeValueLabel"), 
         NotifyParentProperty(true),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute), DefaultValue(DEFAULT_SIZEVALUELABEL)]
        public String SizeValueLabel
        {
            get { return this._sizeValueLabel; }
            set
            {
                this._sizeValueLabel = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Determines which of the data bindings will be the value (or attribute) 
        /// used to determine the color of a tree map node.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The colors of leaf nodes will be determined through color intervals 
        /// if color value index &lt; 0 and 
        /// <seealso cref="DisableColorValues"/> = <b>False</b>.
        /// </para>
        /// 
        /// <para class="body">
        /// The leaf node's color value will be used as the color if
        /// <seealso cref="ColorValueIndex"/> &gt;= <b>0</b> and
        /// <see cref="DisableColorValues"/> = <b>False</b>.
        /// </para>
        /// 
        /// <para class="body">
        /// All leaf nodes will be colored the same as specified in 
        /// <see cref="StaticLeafPE"/> if
        /// <see cref="DisableColorValues"/> = <b>True</b>
        /// </para>
        /// </remarks>
        [PersistenceMode(System.Web.UI.PersistenceMode.Attribute), 
         LocalizedDescription("SR_TreeMapChartAppearance_ColorValueIndex"), 
         NotifyParentProperty(true),
         DefaultValue(DEFAULT_COLORVALUEINDEX)]
        public int ColorValueIndex
        {
            get { return this._colorValueIndex; }
            set
            {
                this._colorValueIndex = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Defines the label to be used as the identifier of a color value when <see cref="LabelStyle"/>
        /// has either <see cref="LabelStyle.FormatString"/> or <see cref="LabelStyle.FormatStringDefault"/>
        /// set to "INFO" in one of the formatting strings.
        /// </summary>
        [LocalizedDescription("SR_TreeMapChartAppearance_ColorValueLabel"), 
         NotifyParentProperty(true),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute), DefaultValue(DEFAULT_COLORVALUELABEL)]
        public String ColorValueLabel
        {
            get { return this._colorValueLabel; }
            set
            {
                this._colorValueLabel = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Defines the mode in which the TreeMap is created.
        /// </summary>
        [LocalizedDescription("SR_TreeMapChartAppearance_TreeMapType"), 
         NotifyParentProperty(true), 
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute), DefaultValue(DEFAULT_TREEMAPTYPE)]
        public TreeMapType TreeMapType
        {
            get { return this._treeMapType; }
            set
            {
                this._treeMapType = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// This is the array of paintelements used to paint the treemap. 
        /// </summary>
        /// <remarks>
        /// <para class="body">Each consecutive level of the Treemap will take the next entry in the array.
        /// </para>
        /// 
        /// <para class="body">
        /// If there is no paint element defined for the last level(s), the last element from this collection
        /// will be used.
        /// </para>        
        /// </remarks>
        [NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
        Editor("Infragistics.UltraChart.Resources.Editor.PaintElementCollectionEditor, Infragistics.WebUI.UltraChart.v8.2.Design, Version=8.2.20082.1000, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor)), 
        LocalizedDescription("SR_TreeMapChartAppearance_PEs")]
        public PaintElementCollection PEs 
        {
            // The collection has no setter. It is cleared in place by Reset and rebound to the
            // component in SetComponent.
            get{ return _PE; }
        }
        /// <summary>
        /// Determines the color of the border on a node in the tree map.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The line used to form the border color of a tree map node will
        /// have the width specified by <see cref="BorderWidth"/>.
        /// </para>
        /// </remarks>
        [LocalizedDescription("SR_TreeMapChartAppearance_BorderColor"),
         NotifyParentProperty(true), DefaultValue(typeof(Color), "Gray"), 
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public Color BorderColor
        {
            get { return this._borderColor; }
            set
            {
                this._borderColor = value;
                this.UpdateAll(false, true);
            }
        }

        /// <summary>
        /// Determines the width of the line used to display the border of a tree map node.
        /// </summary>
        /// <remarks>
        /// Setting to 0 will not 
        /// display the border at all.
        /// </remarks>
        /// <seealso cref="BorderColor"/>
        [PersistenceMode(System.Web.UI.PersistenceMode.Attribute),
         LocalizedDescription("SR_TreeMapChartAppearance_BorderWidth"), 
         NotifyParentProperty(true), DefaultValue(DEFAULT_BORDERWIDTH)]
        public int BorderWidth
        {
            get { return this._borderWidth; }
            set
            {
                this._borderWidth = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Defines the object that determines how the leaf nodes of the TreeMap will be painted.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// For more information, see <see cref="UseStaticLeafPE"/>.
        /// </para>
        /// </remarks>
        /// <seealso cref="DisableColorValues"/>
        /// <seealso cref="UseStaticLeafPE"/>
        [PersistenceMode(System.Web.UI.PersistenceMode.InnerProperty),
        LocalizedDescription("SR_TreeMapChartAppearance_LeafPE"), 
        NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        TypeConverter(typeof(PaintElementConverter))]
        public PaintElement StaticLeafPE
        {
            get { return this._leafPE; }
            set
            {
                // A null value is accepted here. SetComponent and ShouldSerializeStaticLeafPE
                // check for null before using it.
                this._leafPE = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Determines whether the labels in each node will be shown.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The labels are formatted using <seealso cref="LabelStyle.FormatString"/>
        /// and <see cref="LabelStyle.FormatStringDefault"/> in the style element.
        /// </para>
        /// </remarks>
        [LocalizedDescription("SR_TreeMapChartAppearance_ShowLabels"), 
         NotifyParentProperty(true), PersistenceMode(System.Web.UI.PersistenceMode.Attribute), 
         DefaultValue(DEFAULT_SHOWLABELS)]
        public bool ShowLabels
        {
            get { return this._showLabels; }
            set
            {
                this._showLabels = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// If the color intervals are used to generate the leaf node colors, this determines
        /// whether a color interval axis will be shown with a reversed color bar.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The labels of the axis can be formatted using <seealso cref="LabelStyle.FormatString"/>
        /// and <see cref="LabelStyle.FormatStringDefault"/> in the style element.
        /// </para>
        /// </remarks>
        /// <seealso cref="ShowLabels"/>
        [LocalizedDescription("SR_TreeMapChartAppearance_ShowColorIntervalAxis"),
         NotifyParentProperty(true), DefaultValue(DEFAULT_SHOWCOLORINTERVALAXIS),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public bool ShowColorIntervalAxis
        {
            get { return this._showColorIntervalAxis; }
            set
            {
                this._showColorIntervalAxis = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Determines whether the leaf nodes will be painted according to <see cref="PEs"/>
        /// or with the static PE defined in <see cref="StaticLeafPE"/>.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// If the value of this field is <b>true</b>, the static <see cref="StaticLeafPE"/>
        /// will be used to 
        /// paint all the leaf nodes.
        /// </para>
        /// 
        /// <para class="body">
        /// If the value of this field is <b>false</b>, leaf nodes will be determined in
        /// the same manner as other non-leaf nodes. The <see cref="PEs"/> collection
        /// will be used to determine how to paint a given node.
        /// </para>
        /// </remarks>
        [NotifyParentProperty(true), DefaultValue(DEFAULT_USELEAFPE),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute), 
         LocalizedDescription("SR_TreeMapChartAppearance_UseStaticLeafPE")]
        public bool UseStaticLeafPE
        {
            get { return this._useLeafPE; }
            set
            {
                this._useLeafPE = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Determines how much "tilt" will be applied to the viewing angle of the Chart
        /// when the <see cref="Is3D"/> field is <b>true</b>. Units in degrees.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// This property is only used when Is3D is <b>true</b>.
        /// </para>
        /// 
        /// <para class="note">
        /// <b>Note: </b>This only works in <b>IE5.5 or greater</b> or <b>NS4.5 or greater</b>
        /// on the <b>Microsoft Win32 platform</b>.
        /// </para>
        /// </remarks>
        [NotifyParentProperty(true), DefaultValue(DEFAULT_ROTATION), 
         LocalizedDescription("SR_TreeMapChartAppearance_Rotation"),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public double Rotation
        {
            get { return this._rotation; }
            set
            {
                this._rotation = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// String to show as the "Series" name in the tooltips. 
        /// </summary>
        [NotifyParentProperty(true), DefaultValue(DEFAULT_CHARTTITLE), 
         LocalizedDescription("SR_TreeMapChartAppearance_ChartTitle"),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public String ChartTitle
        {
            get { return this._chartTitle; }
            set
            {
                this._chartTitle = value;
                this.UpdateAll(false, true);
            }
        }
        /// <summary>
        /// Determines whether colors are generated by using color values or color intervals.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// The colors of leaf nodes will be determined through color intervals if 
        /// <see cref="ColorValueIndex"/> &lt; 0 and 
        /// <seealso cref="DisableColorValues"/> = <b>False</b>.
        /// </para>
        /// 
        /// <para class="body">
        /// The leaf node's color value will be used as the color if 
        /// <see cref="ColorValueIndex"/> &gt;= <b>0</b> and
        /// <see cref="DisableColorValues"/> = <b>False</b>.
        /// </para>
        /// 
        /// <para class="body">
        /// All leaf nodes will be colored the same as specified in <see cref="StaticLeafPE"/>
        /// if
        /// <see cref="DisableColorValues"/> = <b>True</b>
        /// </para>
        /// </remarks>
        /// <seealso cref="ColorValueIndex"/>
        [NotifyParentProperty(true), DefaultValue(DEFAULT_DISABLECOLORVALUES), 
        LocalizedDescription("SR_TreeMapChartAppearance_DisableColorValues"),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public bool DisableColorValues
        {
            get { return this._disableColorValues; }
            set
            {
                this._disableColorValues = value;
                this.UpdateAll(false, true);
            }
        }		

        /// <summary>
        /// Unlike the other setters, this one does not call UpdateAll, so changing it does not
        /// refresh the chart by itself.
        /// </summary>
        [NotifyParentProperty(true), DefaultValue(true), 
        LocalizedDescription("SR_TreeMapChartAppearance_ShowHeadersForUnlabeledPoints"),
         PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
        public bool ShowHeadersForUnlabeledPoints
        {
            get { return this._ShowHeadersForUnlabeledPoints; }
            set
            {
                this._ShowHeadersForUnlabeledPoints = value;
            }
        }		
		
        #endregion
        #region Methods

        /// <summary>
        /// Adds a color interval in which a color range represents a range of values.
        /// </summary>
        /// <param name="StartValue"></param>
        /// <param name="StartColor"></param>
        /// <param name="EndValue"></param>
        /// <param name="EndColor"></param>        
        public void AddColorInterval(double StartValue, System.Drawing.Color StartColor,
												double EndValue, System.Drawing.Color EndColor)
        {
		    // Reversed bounds are swapped by the ColorInterval constructor, so the start and end
		    // may be passed in either order.
		    _colorIntervals.Add(new ColorInterval(StartValue, StartColor, EndValue, EndColor));
			this.UpdateAll( false, true );
        }

        /// <summary>
        /// Adds a color interval in which a color range represents a single value.
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="ValueColor"></param>
        public void AddColorValue( double Value, Color ValueColor )
        {
			// A single-value interval contains only its exact value. Values near it reach it only
			// as the nearest neighbour, and they get the same colour.
			this._colorIntervals.Add( new ColorInterval( Value, ValueColor, Value, ValueColor ) );
			this.UpdateAll( false, true );
        }		

        /// <summary>
        /// Clears color intervals used to generate the leaf node colors.
        /// </summary>
        public void ClearColorIntervals()
        {
			// After the list is cleared, GetColorForValue returns Color.Empty for every value.
			this._colorIntervals.Clear();
			this.UpdateAll( false, true );
        }		

		/// <summary>
		/// Finds the interval used to colour a value. The scan runs from the last added interval to
		/// the first and returns the first one that contains the value. So when intervals overlap,
		/// the most recently added one wins. When no interval contains the value, it falls back to
		/// the nearest interval below the value, and then to the nearest interval above it. The
		/// result is null only when the list is empty or the value matches nothing, for example
		/// NaN.
		/// </summary>
		private ColorInterval _getColorIntervalForValue( double value )
		{
			// if not found, caches the largest end value that is less than value
			ColorInterval biggestBoundedValue = null;
			// if not found, caches the smallest start value that is bigger than value
			ColorInterval smallestValue = null;
			// The scan runs backwards, so the position in _colorIntervals decides which of several
			// overlapping intervals is returned. Reversing the loop would change the colours of
			// values in overlapping ranges.
			for ( int i = this._colorIntervals.Count - 1; i >= 0; i-- )
			{
				ColorInterval interval = (ColorInterval)this._colorIntervals[i];
				// Contains treats the end as open, so a value equal to EndValue of a wider
				// interval does not match here. It lands in the "below" cache instead, and the
				// clamp later still gives it EndColor. For example, with [0,15) and [15,30], the
				// value 15 matches the second interval.
				if ( interval.Contains( value ) )
				{
					// found a matching interval
					return interval;
				}
				else
				{
					// value does not fall in the interval
					// update caches
					if ( interval.EndValue <= value )
					{
						// interval is below value
						if ( biggestBoundedValue == null || interval.EndValue > biggestBoundedValue.EndValue )
						{
							biggestBoundedValue = interval;
						}
					}
					else if ( interval.StartValue > value )
					{
						// interval is above value, but not include it
						if ( smallestValue == null || interval.StartValue < smallestValue.StartValue )
						{
							smallestValue = interval;
						}
					}
				}
			} // for
			
			// we didn't find the matching interval
			// best bet is the closest entry
			if ( biggestBoundedValue != null )
				return biggestBoundedValue;

			if ( smallestValue != null )
				return smallestValue;

			// This is reached only when no interval was cached. With a non-empty list, that
			// happens only for values that fail every comparison, such as NaN.
			return null;
		}
        /// <summary>
        /// Returns Color.Empty when there is no interval or none applies, so callers must treat
        /// Empty as "no colour from intervals".
        /// </summary>
        internal System.Drawing.Color GetColorForValue(double value)
        {
			// This check makes an empty interval list give Color.Empty without running the scan.
			if ( this._colorIntervals.Count == 0 )
			{
				return Color.Empty;
			}

			ColorInterval interval = this._getColorIntervalForValue( value );
			if ( interval == null )
			{
				return System.Drawing.Color.Empty;
			}
			return this.GetColorForValueAndInterval( value, interval );
		}
        /// <summary>
        /// Blends linearly between StartColor and EndColor according to where the value sits in the
        /// interval. Values outside the interval are clamped to the end colours. The alpha of both
        /// colours is ignored, and the result is always opaque.
        /// </summary>
        internal System.Drawing.Color GetColorForValueAndInterval(double value, ColorInterval interval)
        {
			
			double startValue = interval.StartValue;
			double endValue = interval.EndValue;

			// The constructors order the bounds, but the fields are public and can be changed
			// afterwards. An inverted interval yields Color.Empty rather than a blend.
			if ( endValue < startValue )
			{
				return System.Drawing.Color.Empty;
			}

			// When both colours are equal, no blending is needed. This also covers single-value
			// intervals added by AddColorValue.
			if ( interval.StartColor == interval.EndColor )
			{
				return interval.StartColor;
			}

			// Clamping below and above comes before the division. An interval with StartValue
			// equal to EndValue therefore never reaches the division by zero, because every value
			// is either at or below the start or at or above the end.
			if ( value <= startValue )
			{
				return interval.StartColor;
			}
			
			// Values at or past the end, including those chosen as the nearest lower interval, get
			// EndColor unchanged.
			if ( value >= endValue )
			{
				return interval.EndColor;
			}

			// interpolate
			double interpolate = (double)value;
			double startR = Convert.ToDouble(interval.StartColor.R);
			double endR = Convert.ToDouble(interval.EndColor.R);
			double startG = Convert.ToDouble(interval.StartColor.G);
			double endG = Convert.ToDouble(interval.EndColor.G);
			double startB = Convert.ToDouble(interval.StartColor.B);
			double endB = Convert.ToDouble(interval.EndColor.B);

			// shift values
			endValue -= startValue;
			interpolate -= startValue;
			// This zeroes startValue. Only endValue and interpolate are used after this point.
			startValue -= startValue;

			// The fraction lies strictly between 0 and 1 here, because the clamps above removed
			// the end points.
			double interpolateColor = (interpolate)/(endValue);

			// Each channel is blended on its own. For example, from (0,0,0) to (200,100,50) at 0.5
			// gives (100,50,25), and at 0.25 gives (50,25,12.5).
			double R = startR + ((endR-startR) * interpolateColor);
			double G = startG + ((endG-startG) * interpolateColor);
			double B = startB + ((endB-startB) * interpolateColor);

			// Convert.ToInt32 rounds halves to even, so 12.5 becomes 12 and 13.5 becomes 14. The
			// three-argument Color.FromArgb always sets alpha to 255.
			return Color.FromArgb(Convert.ToInt32(R), Convert.ToInt32(G), Convert.ToInt32(B));
        }
        #endregion
        #region Lifetime Tracking
        /// <summary>
        /// Should the BorderColor property be persisted? Normally called by a PropertyGrid control. 
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeBorderColor()
        {
            // Color equality compares name and state as well as the ARGB value, so a named Gray
            // and an ARGB colour with the same channels compare as different.
            return this.BorderColor != TreeMapChartAppearance.DEFAULT_BORDERCOLOR;
        }
        /// <summary>
        /// Should the BorderWidth property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeBorderWidth()
        {
            return this.BorderWidth != TreeMapChartAppearance.DEFAULT_BORDERWIDTH;
        }
        /// <summary>
        /// Should the color intervals be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeColorIntervals()
        {
            // An empty list counts as the default, so any added interval marks the appearance as
            // changed.
            return this._colorIntervals.Count != 0;
        }
        /// <summary>
        /// Should the ColorValueIndex property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeColorValueLabel()
        {
            return this.ColorValueIndex != TreeMapChartAppearance.DEFAULT_COLORVALUEINDEX ||
                this.ColorValueLabel != TreeMapChartAppearance.DEFAULT_COLORVALUELABEL;
        }
        /// <summary>
        /// Should the LabelIndex property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeLabelIndex()
        {
            return this.IndexOrder != TreeMapChartAppearance.DEFAULT_INDEXORDER;
        }

        /// <summary>
        /// Should the LabelStyle property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeLabelStyle()
        {
            // Compares the style by value against the shared template, so an unedited clone is not
            // saved.
            return this.LabelStyle != null && !this.LabelStyle.Match(TreeMapChartAppearance.DEFAULT_LABELSTYLE);
        }
        /// <summary>
        /// Should the LeafPE property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeStaticLeafPE()
        {
            // Compares the leaf paint element by value against the shared template, so an unedited
            // clone is not saved.
            return this.StaticLeafPE != null && !this.StaticLeafPE.Match(TreeMapChartAppearance.DEFAULT_LEAFPE);
        }
        /// <summary>
        /// Should the Margin property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeMargin()
        {
            return this.Margin != TreeMapChartAppearance.DEFAULT_MARGIN;
        }
        /// <summary>
        /// Should the PEs property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializePEs()
        {
            // The default collection is empty, so any level paint element marks the appearance as
            // changed.
            return this.PEs.Count != 0;            
        }
        /// <summary>
        /// Should the Rotation property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeRotation()
        {
            return this.Rotation != TreeMapChartAppearance.DEFAULT_ROTATION;
        }
        /// <summary>
        /// Should the show color interval axis property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeShowColorIntervalAxis()
        {
            return this.ShowColorIntervalAxis != TreeMapChartAppearance.DEFAULT_SHOWCOLORINTERVALAXIS;
        }
        /// <summary>
        /// Should the show labels property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeShowLabels()
        {
            return this.ShowLabels != TreeMapChartAppearance.DEFAULT_SHOWLABELS;
        }
        /// <summary>
        /// Should the SizeValueLabel property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeSizeValueLabel()
        {
            return this.SizeValueIndex != TreeMapChartAppearance.DEFAULT_SIZEVALUEINDEX ||
                this.SizeValueLabel != TreeMapChartAppearance.DEFAULT_SIZEVALUELABEL;
        }
        /// <summary>
        /// Should the type property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeTreeMapType()
        {
            return this.TreeMapType != TreeMapChartAppearance.DEFAULT_TREEMAPTYPE;
        }
        /// <summary>
        /// Should the UseStaticLeafPE property be persisted? Normally called by a PropertyGrid control.
        /// This method is for internal use only.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual bool ShouldSerializeUseLeafPE()
        {
            return this.UseStaticLeafPE != TreeMapChartAppearance.DEFAULT_USELEAFPE;
        }
		
		/// <summary>
		/// Indicates whether there are any updated values.
		/// </summary>
		/// <returns>Whether there are any updated values.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ShouldSerialize()
        {
            // This returns true as soon as any one part differs from its default. The order of the
            // checks affects only which ones are evaluated.
            return this.ShouldSerializeBorderColor() ||
                this.ShouldSerializeBorderWidth() ||
                this.ShouldSerializeColorIntervals() ||
                this.ShouldSerializeColorValueLabel() ||
                this.ShouldSerializeLabelStyle() ||
                this.ShouldSerializeLabelIndex() ||
                this.ShouldSerializeStaticLeafPE() ||
                this.ShouldSerializeMargin() ||
                this.ShouldSerializePEs() ||
                this.ShouldSerializeRotation() ||
                this.ShouldSerializeShowColorIntervalAxis() ||
                this.ShouldSerializeShowLabels() ||
                this.ShouldSerializeSizeValueLabel() ||
                this.ShouldSerializeTreeMapType() ||
                this.ShouldSerializeUseLeafPE();
        }

		/// <summary>
		/// Clears data from the instance.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Reset()
        {
            // Each setter called here runs UpdateAll, so a reset refreshes the chart once per
            // property.
            this.BorderColor = TreeMapChartAppearance.DEFAULT_BORDERCOLOR;
            this.BorderWidth = TreeMapChartAppearance.DEFAULT_BORDERWIDTH;
            // A new list replaces the old one rather than clearing it, so any outside reference to
            // the old list keeps the old intervals.
            this._colorIntervals = new ArrayList();
            this.ColorValueIndex = TreeMapChartAppearance.DEFAULT_COLORVALUEINDEX;
            // This assigns a clone of the shared template.
            this.LabelStyle = TreeMapChartAppearance.DEFAULT_LABELSTYLE.Clone();
            this.IndexOrder = TreeMapChartAppearance.DEFAULT_INDEXORDER;
            // This assigns a clone of the shared template.
            this.StaticLeafPE = TreeMapChartAppearance.DEFAULT_LEAFPE.Clone();
            this.Margin = TreeMapChartAppearance.DEFAULT_MARGIN;
            // The collection is cleared in place, so its binding to the component is kept.
            this.PEs.Clear();
            this.Rotation = TreeMapChartAppearance.DEFAULT_ROTATION;
            this.ShowColorIntervalAxis = TreeMapChartAppearance.DEFAULT_SHOWCOLORINTERVALAXIS;
            this.ShowLabels = TreeMapChartAppearance.DEFAULT_SHOWLABELS;
            this.SizeValueIndex = TreeMapChartAppearance.DEFAULT_SIZEVALUEINDEX;
            this.TreeMapType = TreeMapChartAppearance.DEFAULT_TREEMAPTYPE;
            this.UseStaticLeafPE = TreeMapChartAppearance.DEFAULT_USELEAFPE;
        }

		/// <summary>
		/// Gets or sets component.
		/// </summary>
		/// <param name="component">Chart component.</param>
		/// <returns></returns>
        public override void SetComponent(IChartComponent component)
        {
            // Binding runs from the base outward. The level collection and the two style objects
            // follow the new component, so later refreshes go to that component.
            base.SetComponent( component );

            this.PEs.ChartComponent = component;
            // The label style and leaf paint element can be set to null, so they are checked
            // first. PEs has no setter and is never null here.
            if (this.LabelStyle != null)
                this.LabelStyle.SetComponent( component );
            if ( this.StaticLeafPE != null )
                this.StaticLeafPE.SetComponent( component );
        }
		
		#endregion //Lifetime Tracking Methods

        /// <summary>
        /// Defines the color interval to which a value belongs in the tree map.
        /// </summary>
        /// <remarks>
        /// <para class="body">
        /// All the leaf nodes in a tree map are colored using a color interval
        /// that the leaf node's value belongs to. The leaf node's value is the value at
        /// the index defined in <see cref="ColorValueIndex"/>. If this value is not specified,
        /// the size value (specified in <see cref="SizeValueIndex"/>) is used as the
        /// value to determine the color.
        /// </para>
        /// 
        /// <para class="body">
        /// If the values of the color intervals overlap, the first color interval that is added
        /// will take the precedence. That means that if the value falls into two color intervals
        /// the first one found will be used to find the interpolated color value, rather than the second.
        /// </para>
        /// </remarks>
        /// <example>
        /// In the following example, the value of a leaf node is calculated in the form of
        /// an overdraft value (0, 100] and is stored in a data column 2 (0-based).
        /// <code>
        ///             
        /// this.UltraChart4.ColorModel.ColorBegin = System.Drawing.Color.FromArgb(0,0,255);
        /// this.UltraChart4.ColorModel.ColorEnd = System.Drawing.Color.Red;
        /// this.UltraChart4.ColorModel.ModelStyle = ColorModels.CustomLinear;
        /// this.UltraChart4.TreeMapChartAppearance.AddColorInterval((double)0, Color.Green, 
        ///                                                          (double)15, Color.Gold);
        /// this.UltraChart4.TreeMapChartAppearance.AddColorInterval(15, Color.Gold, 
        ///                                                          30, Color.Red);
        /// this.UltraChart4.TreeMapChartAppearance.AddColorInterval(45, Color.White, 
        ///                                                          60, Color.White);
        /// this.UltraChart4.TreeMapChartAppearance.AddColorInterval(90, Color.White, 
        ///                                                          100, Color.White);
        /// this.UltraChart4.TreeMapChartAppearance.ColorValueIndex = 2;
        /// </code>
        /// 
        /// Notice how the colors are assigned based on the value. They are interpolated between
        /// the starting and ending colors. If the value is less than the minimum,
        /// the color will be the same as the minimum bound color. The same goes for the
        /// maximum bound. That means in this example that the value of 179.23 (when the
        /// leaf is "2 Yr Note 179.23" will cause the node's color to be interpolated between
        /// white and white, which is white. So, the node will be painted white.
        /// <para class="body">
        /// (Below, each leaf node sits at an x-coordinate that is in the middle of the label's
        /// weidth.)
        /// </para>
        /// <img src="TreeMapChartAppearance.AddColorInterval.jpg"></img>
        /// </example>
        /// 
        /// <example>
        /// 
        /// <code>
        /// UltraChart1.Data.SwapRowsAndColumns = true;
        /// UltraChart1.Axis.X.IsMarginZero = true;
        /// UltraChart1.Axis.X.RangeType = AxisRangeType.Custom;
        /// UltraChart1.Axis.X.RangeMin = 0;
        /// UltraChart1.Axis.X.RangeMax = NUMROWS;
        /// UltraChart1.TreeMapChartAppearance.Margin = 4;
        /// UltraChart1.TreeMapChartAppearance.LabelStyle.VerticalAlign = StringAlignment.Center;
        /// UltraChart1.TreeMapChartAppearance.LabelStyle.HorizontalAlign = StringAlignment.Center;
        /// UltraChart1.TreeMapChartAppearance.LabelStyle.Orientation = TextOrientation.VerticalCenter;
        /// </code>
        /// 
        /// </example>
		public class ColorInterval
		{	    
            /// <summary>
            /// The start value of the color interval.
            /// </summary>
            public double StartValue;
            /// <summary>
            /// The color defining the lower end of a color interval.
            /// </summary>
			public Color StartColor;
            /// <summary>
            /// The end value of the color interval.
            /// </summary>
			public double EndValue;
            /// <summary>
            /// The color defining the upper end of a color interval
            /// </summary>
			public Color EndColor;
            /// <summary>
            /// The custom label to use as the label of this color
            /// interval in <see cref="LabelStyle.FormatString"/> and
            /// <see cref="LabelStyle.FormatStringDefault"/> when they both
            /// define the label to be the 'COLOR' label, such as "[COLOR]".
            /// </summary>
            /// <remarks>
            /// <para class="body">
            /// This is only used in color intervals, not color values.
            /// </para>
            /// 
            /// <para class="note">
            /// <b>Note: </b>If this is null or empty, it's going to be formatted according to other
            /// formats as specified in <see cref="LabelStyle"/>
            /// </para>
            /// </remarks>
            public string CustomLabel;
						
			/// <summary>
			/// Constructs a color interval
			/// </summary>
			/// <param name="sValue"></param>
			/// <param name="sColor"></param>
			/// <param name="eValue"></param>
			/// <param name="eColor"></param>
			public ColorInterval( double sValue, Color sColor, double eValue, Color eColor)
			{
				// Bounds given in reverse order are swapped, so this constructor accepts them
				// either way. Only the values move: the colours stay with the position they were
				// passed in. For example, (30, Red, 15, Gold) becomes 15..30 running from Red to
				// Gold.
				if (eValue < sValue)
				{
                    double tempD = eValue;
					eValue = sValue;
					sValue = tempD; ;
                }

				this.StartValue = sValue;
				this.StartColor = sColor;
				this.EndValue = eValue;
				this.EndColor = eColor;

                this.CustomLabel = null;
			}

            /// <summary>
            /// Constructs a color interval with a custom label.
            /// </summary>
            /// <param name="sValue"></param>
            /// <param name="sColor"></param>
            /// <param name="eValue"></param>
            /// <param name="eColor"></param>
            /// <param name="customLabel"></param>
            public ColorInterval( double sValue, Color sColor, double eValue, Color eColor, string customLabel)
            {
                // Unlike the four-argument constructor, this overload rejects reversed bounds with
                // an ArgumentException instead of swapping them.
                if (eValue < sValue)
                    throw new System.ArgumentException("ColorInterval Start Value must be <= End Value.");

                this.StartValue = sValue;
                this.StartColor = sColor;
                this.EndValue = eValue;
                this.EndColor = eColor;
                this.CustomLabel = customLabel;
            }

			/// <summary>
			/// Determines whether the value falls into this color interval.
			/// </summary>
			/// <param name="value">The value to check.</param>
			/// <returns>Whether the value falls into this color interval.</returns>
			public bool Contains(double value)
			{
				// This test lets a single-value interval, where start equals end, contain its own
				// value. The half-open range test below would reject it.
				if ( value == this.StartValue )
				{
					return true;
				}

				// The range is half-open: the start is included and the end is not. For example,
				// [15,30) contains 15 but not 30.
				if ( this.StartValue <= value && value < this.EndValue )
				{
					return true;
				}

				return false;
			}
		}
    }
}
