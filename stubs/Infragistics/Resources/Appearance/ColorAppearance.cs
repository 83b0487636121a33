// Stand-in for the chart library class ColorAppearance (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Colours of the series of a chart.
	/// </summary>
	public class ColorAppearance : ChartAppearance
	{
		private static readonly Color[] _defaultPalette = new Color[]
		{
			Color.SteelBlue, Color.DarkOrange, Color.ForestGreen, Color.Firebrick, Color.MediumPurple,
			Color.Sienna, Color.HotPink, Color.Gray, Color.Olive, Color.DarkCyan
		};

		private readonly SkinAppearance _skin;

		public ColorAppearance(IChartComponent component) : base(component)
		{
			_skin = new SkinAppearance(component);
		}

		public SkinAppearance Skin
		{
			get { return _skin; }
		}

		public Color[] CustomPalette { get; set; }
		public ColorModels ModelStyle { get; set; }

		/// <summary>The colour of the n-th series: the custom palette when one is set.</summary>
		public Color GetColor(int index)
		{
			Color[] palette = CustomPalette != null && CustomPalette.Length > 0 ? CustomPalette : _defaultPalette;
			return palette[index % palette.Length];
		}
	}
}
