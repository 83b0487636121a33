// Stand-in for the chart library delegate FillSceneGraphEventHandler (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Events
{
	/// <summary>Handles the FillSceneGraph event.</summary>
	public delegate void FillSceneGraphEventHandler(object sender, FillSceneGraphEventArgs e);
}
