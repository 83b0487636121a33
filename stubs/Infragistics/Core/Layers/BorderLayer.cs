// Stand-in for the chart library layer BorderLayer (third-party chart library, not available).
using System.Drawing;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Core.Layers
{
	/// <summary>
	/// The background of a chart: colour and image.
	/// </summary>
	public class BorderLayer
	{
		private Color _backgroundColor = Color.White;
		private Bitmap _backgroundImage;

		public ImageFitStyle BackgroundImageStyle { get; set; }

		public Color GetBackgroundColor()
		{
			return _backgroundColor;
		}

		public void SetBackgroundColor(Color color)
		{
			_backgroundColor = color;
		}

		public Bitmap GetBackgroundImage()
		{
			return _backgroundImage;
		}

		public void SetBackgroundImage(Bitmap image)
		{
			_backgroundImage = image;
		}
	}
}
