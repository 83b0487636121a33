// Stand-in for the chart library class View3DAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// The view of 3D charts; the stand-in renderer draws them flat.
	/// </summary>
	public class View3DAppearance : ChartAppearance
	{
		public View3DAppearance(IChartComponent component) : base(component)
		{
			Scale = 100;
		}

		public float XRotation { get; set; }
		public float YRotation { get; set; }
		public float ZRotation { get; set; }
		public float Perspective { get; set; }
		public float Scale { get; set; }
	}
}
