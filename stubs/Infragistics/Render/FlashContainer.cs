// Stand-in for the chart library class FlashContainer (third-party chart library, not available).
using System.IO;

namespace Infragistics.UltraChart.Render
{
	/// <summary>
	/// File naming of Flash output.
	/// </summary>
	public static class FlashContainer
	{
		public static string SetSwfExtension(string fileName)
		{
			return Path.ChangeExtension(fileName, ".swf");
		}
	}
}
