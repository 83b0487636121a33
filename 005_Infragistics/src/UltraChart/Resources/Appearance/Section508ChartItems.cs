using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;

namespace Infragistics.UltraChart.Resources.Appearance
{
	#region Section508ChartItems Class

	/// <summary>
		/// Class for containing appearance properties of Charts
		/// </summary>
		public class Section508ChartItems : ChartAppearance
		{
			#region Private Members
			/// <summary>
			/// Empty by default, so the title attribute is left out until a format string is set.
			/// </summary>
			private string _TitleFormatString = "";
			private string _LongDescUrl = "";
			
			#endregion //Private Members

			#region Constructor

			/// <summary>
			/// Constructor
			/// </summary>
			public Section508ChartItems() : base()
			{
			}

			#endregion //Constructor
        
			#region TitleFormatString

			/// <summary>
			/// Gets or sets the Title format string for charts.
			/// </summary>

	[LocalizedDescription( "Web_SR_1044" )]
			[NotifyParentProperty(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]

			public string TitleFormatString 
			{
				get
				{
					return _TitleFormatString;
				}
				set
				{
					_TitleFormatString = value;
				}
			}

			/// <summary>
			/// Method called by design-time IDE to determine if the value has been changed.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeTitleFormatString()
			{
				// A null or empty string both count as unchanged, so neither is persisted into the
				// page markup.
				return _TitleFormatString != null && _TitleFormatString.Length > 0;
			}
			
			/// <summary>
			/// Restores the value to its initial state.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void ResetTitleFormatString()
			{
				TitleFormatString = "";
			}
        

			#endregion // TitleFormatString

			#region LongDescUrl

			/// <summary>
			/// Gets or sets the URL of the long description, written out as the longdesc attribute.
			/// </summary>

	[LocalizedDescription( "Web_SR_1045" )]
			[NotifyParentProperty(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]

			public string LongDescUrl 
			{
				get
				{
					return _LongDescUrl;
				}
				set
				{
					_LongDescUrl = value;
				}
			}

			/// <summary>
			/// Method called by design-time IDE to determine if the value has been changed.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeLongDescUrl()
			{
				// Unlike the title check, a null value counts as changed here and would be
				// serialized.
				return _LongDescUrl != "";
			}
			
			/// <summary>
			/// Restores the value to its initial state.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void ResetLongDescUrl()
			{
				LongDescUrl = "";
			}


    
			#endregion // LongDescUrl

			#region AltTextFormatString
			private string _altTextFormatString = "";

			/// <summary>
			/// Gets or sets the alternate text format string, written out as the alt attribute.
			/// </summary>

	[LocalizedDescription("Web_SR_1041")]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
			[NotifyParentProperty(true)]

			public string AltTextFormatString 
			{
				get
				{
					return _altTextFormatString;
				}
				set
				{
					_altTextFormatString = value;
				}
			}

			/// <summary>
			/// Method called by design-time IDE to determine if the value has been changed.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeAltTextFormatString()
			{
				// Compares against the empty string only; a null value reports as changed.
				return AltTextFormatString != "";
			}
			
			/// <summary>
			/// Restores the value to its initial state.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void ResetAltTextFormatString()
			{
				AltTextFormatString = "";
			}


			#endregion // AltTextFormatString

			#region Recursive Reset Methods
			/// <summary>
			/// Causes all about attributes to be reset.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void Reset()
			{
				// The order does not matter, since each reset only assigns an empty string through
				// its own setter.
				ResetLongDescUrl();
				ResetTitleFormatString();
				ResetAltTextFormatString();
			}


        
			#endregion //Recursive Reset Methods
		
			#region Recursive ShouldSerialize Methods
        
			/// <summary>
			/// Returns true if any of the attributes should be serialized.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerialize()
			{									
				// True as soon as any one of the three strings is set, so the whole group is
				// persisted if a single attribute differs from its default.
				return ShouldSerializeLongDescUrl() ||
					ShouldSerializeTitleFormatString()  || ShouldSerializeAltTextFormatString();
			}

			#endregion //Recursive ShouldSerialize Methods
		
			#region ToString()
			/// <summary>
			/// Returns a string representation of this object.
			/// </summary>
			public override String ToString()
			{	
				return "508 attributes";
			}

			#endregion //ToString

			#region Internal Methods

			/// <summary>
			/// Gets the title attribute, or an empty string when no title format string is set.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			internal string TitleAttribute
			{
				get
				{
					// A null or empty format string yields no attribute at all, not an empty
					// title="".
					if (_TitleFormatString == null || _TitleFormatString.Length <= 0)
						return "";
					// The value is inserted as it stands, with no encoding, so a double quote in
					// it ends the attribute early. For example, "Sales" gives ` title="Sales" `
					// with a space on each side.
					return " title=\"" + _TitleFormatString + "\" ";
				}
			}

			/// <summary>
			/// Gets the longdesc attribute, or an empty string when no long description URL is set.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			internal string LongDescAttribute
			{
				get
				{
					if (_LongDescUrl == null || _LongDescUrl.Length <= 0)
						return "";
					// Built the same way as the title: for example, "desc.htm" gives `
					// longdesc="desc.htm" ` with surrounding spaces.
					return " longdesc=\"" + _LongDescUrl + "\" ";
				}
			}

			/// <summary>
			/// Gets the alt attribute, or an empty string when no alternate text format string is set.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			internal string AltTextAttribute
			{
				get
				{
					if (AltTextFormatString != null && AltTextFormatString.Length > 0)
					{
						// Unlike the title and longdesc attributes, there is no leading space
						// here, so the caller must supply the separator before it.
						return "alt=\"" + AltTextFormatString + "\" ";
					}
					else
					{
						return "";
					}
				}
			}
			#endregion // Internal Methods
		}
            #endregion //Section508ChartItems Class
			 
}
