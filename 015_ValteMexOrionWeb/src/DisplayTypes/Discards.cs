/*
 * Wraps a numeric discard count and formats it through a localized format string, using either
 * default number formatting or a caller-supplied numeric format.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.DisplayTypes
{
	public class Discards
	{
		public double Value { get; set; }

		public Discards(double value)
		{
			this.Value = value;
		}

		public string ToString(string s)
		{
			return String.Format(Resources.CFGDATA_VT0_22, Value.ToString(s));
		}

		public override string ToString()
		{
			return String.Format(Resources.CFGDATA_VT0_22, Value);
		}
	}
}
