// Stand-in for the chart library enum ImageDeploymentScenario (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Where a web chart keeps its rendered image.</summary>
	public enum ImageDeploymentScenario
	{
		FileSystem = 0,
		Session = 1,
		MemoryCache = 2
	}
}
