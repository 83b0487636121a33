// Stand-in for the chart library's image renderer (third-party chart library, not available).
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Infragistics.UltraChart.Core;
using Infragistics.UltraChart.Core.Primitives;
using Infragistics.UltraChart.Shared.Events;

namespace Infragistics.UltraChart.Render
{
	/// <summary>
	/// Draws the primitives of a scene onto a bitmap with System.Drawing.
	/// </summary>
	public class ChartRenderer
	{
		private Bitmap _image;

		public ChartRenderer()
		{
			BackColor = Color.White;
		}

		public Color BackColor { get; set; }

		/// <summary>Raised before each primitive is drawn; a handler may hide it.</summary>
		public event ChartDrawItemEventHandler ChartDrawItem;

		public void RenderChart(SceneGraph scene, int width, int height)
		{
			Bitmap image = new Bitmap(width > 0 ? width : 1, height > 0 ? height : 1);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
				graphics.Clear(BackColor);
				foreach (Primitive primitive in scene)
				{
					if (ChartDrawItem != null)
						ChartDrawItem(this, new ChartDrawItemEventArgs(primitive));
					if (primitive.Visible)
						primitive.Render(graphics);
				}
			}
			_image = image;
		}

		/// <summary>The image of the last rendered scene.</summary>
		public Bitmap GetImage()
		{
			return _image;
		}
	}
}
