// Stand-in for the chart library class SvgContainer (third-party chart library, not available).
using System.IO;

namespace Infragistics.UltraChart.Render
{
	/// <summary>
	/// File naming of SVG output.
	/// </summary>
	public static class SvgContainer
	{
		public static string SetSvgExtension(string fileName)
		{
			return Path.ChangeExtension(fileName, ".svg");
		}
	}
}
