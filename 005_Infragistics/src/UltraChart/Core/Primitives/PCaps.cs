using System;

namespace Infragistics.UltraChart.Core.Primitives
{
	/// <summary>
	/// Primitive capabilities
	/// </summary>
	[Flags]
	public enum PCaps
	{
		/// <summary>
		/// Custom settings
		/// </summary>
		None    = 0,
		
		/// <summary>
		/// Interactivity supported (picking)
		/// </summary>
		HitTest = 1,

		/// <summary>
		/// Skinning supported (edges)
		/// </summary>
		Skin    = 2,

		/// <summary>
		/// Tooltips supported
		/// </summary>
		Tooltip = 4,

		/// <summary>
		/// Shape is drawn without a fill.
		/// </summary>
		NoFill = 8,

		/// <summary>
		/// Predefined combination (skinned edges, no fill)
		/// </summary>
		SkinStrokeOnly = Skin | NoFill,

		/// <summary>
		/// A separate high bit, kept clear of the drawing capability flags.
		/// </summary>
		InteractionPrimitive = 1024
	}
}
