// Stand-in for the Infragistics.WebUI string table accessor SR (third-party, not available).
// The strings ship in SR.resx beside this file.
namespace Infragistics.WebUI.Shared
{
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// Reads the library's strings; a missing key gives an empty string.
	/// </summary>
	internal sealed class SR
	{
		private static readonly ResourceManager _resources = new ResourceManager("Infragistics.WebUI.Shared.SR", typeof(SR).Assembly);

		private SR()
		{
		}

		public static string GetString(string name)
		{
			return GetString(null, name);
		}

		public static string GetString(string name, params object[] args)
		{
			return GetString(null, name, args);
		}

		public static string GetString(CultureInfo culture, string name)
		{
			string value = _resources.GetString(name, culture);
			return value == null ? string.Empty : value;
		}

		public static string GetString(CultureInfo culture, string name, params object[] args)
		{
			string value = GetString(culture, name);
			return value.Length == 0 || args == null || args.Length == 0 ? value : string.Format(culture, value, args);
		}
	}
}
