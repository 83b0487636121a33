// Stand-in for the chart library class AnnotationsAppearance (third-party chart library, not available).
using System.Collections.ObjectModel;
using Infragistics.UltraChart.Core.Annotations;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Annotations of a chart.
	/// </summary>
	public class AnnotationsAppearance : ChartAppearance
	{
		private readonly Collection<Annotation> _annotations = new Collection<Annotation>();

		public AnnotationsAppearance(IChartComponent component) : base(component)
		{
			Visible = true;
		}

		public Collection<Annotation> Annotations
		{
			get { return _annotations; }
		}

		public bool Visible { get; set; }

		public override bool ShouldSerialize()
		{
			return _annotations.Count > 0 || !Visible;
		}
	}
}
