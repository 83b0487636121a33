// Stand-in for the chart library enum CacheLevel (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>How much of a drawn chart a change makes stale.</summary>
	public enum CacheLevel
	{
		ImageLevelCache,
		LayerLevelCache,
		AdornmentLayerCache
	}
}
