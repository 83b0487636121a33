namespace Infragistics.UltraChart.Core.Layers
{
	/// <summary>
	/// An enum storing the event types.
	/// </summary>
	public enum EventType1
	{
		/// <summary>
		/// Mouse over
		/// </summary>
		MouseHover,

		/// <summary>
		/// Mouse out
		/// </summary>
		MouseOut,

		/// <summary>
		/// Mouse click
		/// </summary>
		ItemSelected,

		/// <summary>
		/// Scroll
		/// </summary>
		Scroll
	}
}
