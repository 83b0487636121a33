/*
 * Describes a charting period by display name, comma-separated aliases and a sample-size code, and
 * tests whether a string names it. The default is "Today" with code "30M", the same string the
 * default SampleSize uses as its SizeName.
 */
using System;
using System.Web.UI;

namespace ValteMex.Orion.Web.Charting
{
	public class Period
	{
		#region Member Variaables
			private string _name;
			private string _aliases;
			private string _sampleSize;
		#endregion

		#region Class Construction/Destruction
			public Period()
			{
				_name       = "Today";
				_aliases    = "TODAY";
				_sampleSize = "30M";
			}

			public Period(string name, string aliases, string sampleSize)
			{
				_name       = name;
				_aliases    = aliases;
				_sampleSize = sampleSize;
			}
		#endregion

		#region Public Properties
			public string Name
			{
				get { return _name; }
				set { _name = value; }
			}

			public string Aliases
			{
				get { return _aliases; }
				set { _aliases = value; }
			}

			public string SampleSize
			{
				get { return _sampleSize; }
				set { _sampleSize = value; }
			}
		#endregion 
		
		public bool IsAlias(string name)
		{
			// Only the input is upper-cased: "today" becomes "TODAY", which misses Name "Today"
			// but matches the alias "TODAY". A null name throws here.
			name = name.ToUpperInvariant();

			if (_name.Equals(name))
				return true;

			foreach(string alias in _aliases.Split(','))
			{
				if (alias == name)
					return true;
			}

			return false;
		}
	}
}
