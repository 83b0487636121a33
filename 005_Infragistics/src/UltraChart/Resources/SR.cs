/*
 * Looks up localized strings and bitmaps in one resource set of this assembly through a single,
 * lazily created loader. Every GetString overload ends in the culture-and-arguments form. There a
 * null culture means the current UI culture, and string.Format is applied only when at least one
 * argument is given.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Infragistics.UltraChart.Resources
{
	/// <summary>
	/// Gives access to the localized strings and bitmaps of the chart.
	/// </summary>
	internal sealed class SR
	{
		private static SR loader;
		private ResourceManager resources;

		private SR()
		{
			string baseName = "Infragistics.WebUI.UltraWebChart.ChartCore.Strings";
			resources = new ResourceManager(baseName, GetType().Assembly);
		}

		private static SR GetLoader()
		{
			// Double-checked locking: the outer test skips the lock once the loader exists, and
			// the inner test stops two threads that both saw null from each building one.
			if (loader == null)
			{
				lock (typeof(SR))
				{
					if (loader == null)
						loader = new SR();
				}
			}
			return loader;
		}

		public static string GetString(string name)
		{
			return GetString((CultureInfo)null, name);
		}

		public static string GetString(string name, params object[] args)
		{
			return GetString((CultureInfo)null, name, args);
		}

		public static string GetString(CultureInfo culture, string name)
		{
			return GetString(culture, name, (object[])null);
		}

		public static string GetString(CultureInfo culture, string name, params object[] args)
		{
			SR sr = GetLoader();
			if (sr == null)
				return null;

			string value = sr.resources.GetString(name, culture);
			if (args != null && args.Length > 0)
				value = string.Format(value, args);
			return value;
		}

		public static Bitmap GetBitmap(string name)
		{
			SR sr = GetLoader();
			if (sr == null)
				return null;

			return (Bitmap)sr.resources.GetObject(name);
		}
	}
}
