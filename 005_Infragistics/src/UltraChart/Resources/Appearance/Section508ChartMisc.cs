using System;
using System.ComponentModel;

namespace Infragistics.UltraChart.Resources.Appearance
{
	#region Section508ChartMisc Class

		/// <summary>
		/// Class for containing appearance properties of Charts
		/// </summary>
		public class Section508ChartMisc : ChartAppearance
		{
			#region Private Members
			/// <summary>
			/// Both fields start as null rather than empty; the getters below treat null and empty
			/// alike.
			/// </summary>
			private string _crossHairVerticalAltFormatString;
			private string _crossHairHorizontalAltFormatString;

			#endregion //Private Members
			#region CrossHairVerticalAltFormatString

			/// <summary>
			/// Gets or sets the alternate text format string of the vertical crosshair.
			/// </summary>
			[NotifyParentProperty(true)]
	[LocalizedDescription("Web_SR_1046")]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]

			public string CrossHairVerticalAltFormatString 
			{
				get
				{
					return _crossHairVerticalAltFormatString;
				}
				set
				{
					_crossHairVerticalAltFormatString = value;
				}
			}

			/// <summary>
			/// Method called by design-time IDE to determine if the value has been changed.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeCrossHairVerticalAltFormatString()
			{
				return CrossHairVerticalAltFormatString != null && CrossHairVerticalAltFormatString.Length > 0;
			}
			
			/// <summary>
			/// Restores the value to its initial state.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void ResetCrossHairVerticalAltFormatString()
			{
				CrossHairVerticalAltFormatString = "";
			}
        


			#endregion // CrossHairVerticalAltFormatString

			#region CrossHairHorizontalAltFormatString

			/// <summary>
			/// Gets or sets the alternate text format string of the horizontal crosshair.
			/// </summary>
			[NotifyParentProperty(true)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
			[System.Web.UI.PersistenceMode(System.Web.UI.PersistenceMode.Attribute)]

			[LocalizedDescription("Web_SR_1047")]
			public string CrossHairHorizontalAltFormatString 
			{
				get
				{
					return _crossHairHorizontalAltFormatString;
				}
				set
				{
					_crossHairHorizontalAltFormatString = value;
				}
			}

			/// <summary>
			/// Method called by design-time IDE to determine if the value has been changed.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeCrossHairHorizontalAltFormatString()
			{
				return CrossHairHorizontalAltFormatString != null && CrossHairHorizontalAltFormatString.Length > 0;
			}
			
			/// <summary>
			/// Restores the value to its initial state.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void ResetCrossHairHorizontalAltFormatString()
			{
				CrossHairHorizontalAltFormatString = "";
			}


			#endregion // CrossHairHorizontalAltFormatString

			#region Internal Methods
			
			/// <summary>
			/// Gets the alt attribute of the horizontal crosshair, or an empty string when no format string is set.
			/// </summary>
			internal string CrossHairHorizontalAltAttribute
			{
				get
				{
					if (CrossHairHorizontalAltFormatString != null && CrossHairHorizontalAltFormatString.Length > 0)
					{
						// Produces no leading space and a trailing one, the same layout as the
						// other alt attributes without a prefix.
						return "alt=\"" + CrossHairHorizontalAltFormatString + "\" ";
					}
					else
					{
						return "";
					}
				}
			}

			/// <summary>
			/// Gets the alt attribute of the vertical crosshair, or an empty string when no format string is set.
			/// </summary>
			internal string CrossHairVerticalAltAttribute
			{
				get
				{
					if (CrossHairVerticalAltFormatString != null && CrossHairVerticalAltFormatString.Length > 0)
					{
						return "alt=\"" + CrossHairVerticalAltFormatString + "\" ";
					}
					else
					{
						return "";
					}
				}
			}
			#endregion // Internal Methods

			#region Recursive Reset Methods
			/// <summary>
			/// Causes all about attributes to be reset.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public void Reset()
			{
				// Resetting sets both strings to empty, not back to their initial null. Either
				// value counts as unset.
				ResetCrossHairHorizontalAltFormatString();
				ResetCrossHairVerticalAltFormatString();
			}


        
			#endregion //Recursive Reset Methods
		
			#region Recursive ShouldSerialize Methods
        
			/// <summary>
			/// Returns true if any of the attributes should be serialized.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerialize()
			{						
				return ShouldSerializeCrossHairHorizontalAltFormatString() ||
					ShouldSerializeCrossHairVerticalAltFormatString() ;
			}

			#endregion //Recursive ShouldSerialize Methods
		}
		#endregion Section508ChartMisc Class
}
