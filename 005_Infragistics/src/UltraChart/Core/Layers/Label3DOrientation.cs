namespace Infragistics.UltraChart.Core.Layers
{
	/// <summary>
	/// Orientation for 3DText.
	/// </summary>
	internal enum Label3DOrientation
	{
		/// <summary>
		/// The side that 3D text faces.
		/// </summary>
		Left,
		Right,
		Top,
		Bottom
	}
}
