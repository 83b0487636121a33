using System;
using System.ComponentModel;

namespace Infragistics.UltraChart.Resources.Appearance
{
	#region Section508ChartImage Class

		/// <summary>
		/// Class for containing appearance properties of Charts
		/// </summary>
		public class Section508ChartImage : Section508ChartItems
		{
			#region Private Members
			/// <summary>
			/// Starts empty, so AltAttribute yields nothing until it is set.
			/// </summary>
			private string _AltFormatString = "";
			private string _DescriptionLinkUrl = "";
			
			#endregion //Private Members
			#region AltFormatString

			/// <summary>
			/// Gets or sets the alternate text format string of the chart image.
			/// </summary>
			[NotifyParentProperty(true)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
			[LocalizedDescription("Web_SR_1041")]

			public string AltFormatString 
			{
				get
				{
					return _AltFormatString;
				}
				set
				{
					_AltFormatString = value;
				}
			}

			/// <summary>
			/// Method called by design-time IDE to determine if the value has been changed.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeAltFormatString()
			{
				return _AltFormatString != null && _AltFormatString.Length > 0;
			}
			
			/// <summary>
			/// Restores the value to its initial state.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void ResetAltFormatString()
			{
				AltFormatString = "";
			}


			#endregion // AltFormatString

			#region DescriptionLinkUrl

			/// <summary>
			/// Gets or sets the URL of the description link written out with the chart image.
			/// </summary>
			[NotifyParentProperty(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]

			[LocalizedDescription("Web_SR_1042")]
			public string DescriptionLinkUrl 
			{
				get
				{
					return _DescriptionLinkUrl;
				}
				set
				{
					_DescriptionLinkUrl = value;
				}
			}

			/// <summary>
			/// Method called by design-time IDE to determine if the value has been changed.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeDescriptionLinkUrl()
			{
				return _DescriptionLinkUrl != null && _DescriptionLinkUrl.Length > 0;
			}
			
			/// <summary>
			/// Restores the value to its initial state.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void ResetDescriptionLinkUrl()
			{
				DescriptionLinkUrl = "";
			}


    
			#endregion // DescriptionLinkUrl

			#region Recursive Reset Methods
			/// <summary>
			/// Causes all about attributes to be reset.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void Reset()
			{
				// The base reset runs first, then the fields this class adds. Reset hides rather
				// than overrides the base method, so a caller holding a Section508ChartItems
				// reference only gets the base reset.
				base.Reset();
				ResetDescriptionLinkUrl();
				ResetAltFormatString();
				// The scroll-image text is cleared here too, so a reset leaves it as an empty
				// string rather than its initial null.
				ResetScrollImageAltFormatString();
				
			}


        
			#endregion //Recursive Reset Methods
		
			#region Recursive ShouldSerialize Methods
        
			/// <summary>
			/// Returns true if any of the attributes should be serialized.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerialize()
			{					
				// The base check already covers the long description URL, so the second test of it
				// changes no result.
				return base.ShouldSerialize()||						
					ShouldSerializeLongDescUrl() ||
					ShouldSerializeDescriptionLinkUrl()  || ShouldSerializeAltFormatString()|| ShouldSerializeScrollImageAltFormatString() ;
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
		
			#region ScrollImageAltFormatString

			/// <summary>
			/// Gets or sets the alternate text format string of the scroll images.
			/// </summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]
			[NotifyParentProperty(true)]
			[LocalizedDescription("Web_SR_1043")]
			public string ScrollImageAltFormatString 
			{
				get
				{
					return _scrollImageAltFormatString;
				}
				set
				{
					_scrollImageAltFormatString = value;
				}
			}

			/// <summary>
			/// Method called by design-time IDE to determine if the value has been changed.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeScrollImageAltFormatString()
			{
				return ScrollImageAltFormatString != null && ScrollImageAltFormatString.Length > 0;
			}
			
			/// <summary>
			/// Restores the value to its initial state.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void ResetScrollImageAltFormatString()
			{
				ScrollImageAltFormatString = "";
			}


			/// <summary>
			/// No initializer, so this stays null until it is set or reset; every reader checks for
			/// null before use.
			/// </summary>
			private string _scrollImageAltFormatString;
			
			#endregion // ScrollImageAltFormatString		
			#region Internal Methods
			
			/// <summary>
			/// Gets the alt attribute of the scroll images, or an empty string when no format string is set.
			/// </summary>
			internal string ScrollImageAltAttribute
			{
				get
				{
					if (ScrollImageAltFormatString != null && ScrollImageAltFormatString.Length > 0)
					{
						// No leading space, matching the chart items alt attribute; the caller
						// supplies the separator.
						return "alt=\"" + ScrollImageAltFormatString + "\" ";
					}
					else
					{
						return "";
					}
				}
			}

			/// <summary>
			/// Gets the alt attribute of the chart image, or an empty string when no format string is set.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			internal string AltAttribute
			{
				get
				{
					if (_AltFormatString == null || _AltFormatString.Length <= 0)
						return "";
					// Has a leading space, unlike ScrollImageAltAttribute, so it can be appended
					// directly after another attribute.
					return " alt=\"" + _AltFormatString + "\" ";
				}
			}

			/// <summary>
			/// Gets the link tag to the description, or an empty string when no description link URL is set.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			internal string DescriptionLinkTag
			{
				get
				{
					if (DescriptionLinkUrl != null && DescriptionLinkUrl.Length > 0)
					{
						// The URL is used both as the href and as the visible link text, and
						// neither is HTML-encoded.
						return "<a href=\"" + DescriptionLinkUrl + "\">" + DescriptionLinkUrl + "</a> ";
					}
					else
					{
						return "";
					}
				}
			}

			#endregion //Internal Members
		}
	#endregion //Section508ChartImage Class
}
