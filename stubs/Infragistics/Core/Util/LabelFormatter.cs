// Stand-in for the chart library's label token formatting (third-party chart library, not available).
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Infragistics.UltraChart.Resources;

namespace Infragistics.UltraChart.Core.Util
{
	/// <summary>
	/// Fills the tokens of a label format: &lt;NAME&gt; from a label renderer registered under NAME,
	/// else from the context value NAME; &lt;NAME:fmt&gt; formats the context value with fmt.
	/// </summary>
	public static class LabelFormatter
	{
		private static readonly Regex _token = new Regex(@"<([A-Za-z0-9_]+)(?::([^>]*))?>");

		public static string Format(string format, Hashtable context, Hashtable labelHash)
		{
			if (string.IsNullOrEmpty(format))
				return string.Empty;
			return _token.Replace(format, delegate(Match match)
			{
				string name = match.Groups[1].Value;
				if (labelHash != null && labelHash[name] is IRenderLabel)
					return ((IRenderLabel)labelHash[name]).ToString(context);
				if (!context.ContainsKey(name))
					return match.Value;
				object value = context[name];
				IFormattable formattable = value as IFormattable;
				if (match.Groups[2].Success && formattable != null)
					return formattable.ToString(match.Groups[2].Value, CultureInfo.CurrentCulture);
				return Convert.ToString(value, CultureInfo.CurrentCulture);
			});
		}
	}
}
