/*
 * Describes a chart sample size by display name, comma-separated aliases, a minute count and a
 * short size code, and tests whether a string names it. The default is "Every 30 Minutes", 30
 * minutes, code "30M".
 */
using System;

namespace ValteMex.Orion.Web.Charting
{
	public class SampleSize
	{
	  #region Member Variaables
	  private string _name;
	  private string _aliases;
	  private int _minutes;
	  private string _sizename;
	  #endregion

	  #region Class Construction/Destruction
		public SampleSize()
	  {
		_name     = "Every 30 Minutes";
		_aliases  = "EVERY30MINUTES";
		_minutes  = 30;
		_sizename = "30M";  
	  }

		public SampleSize(string name, string aliases, int minutes, string sizename)
	  {
		_name     = name;
		_aliases  = aliases;
		_minutes  = minutes;
		_sizename = sizename;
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

	public int Minutes
	{
	  get { return _minutes; }
	  set { _minutes = value; }
	}

	public string SizeName
	{
	  get { return _sizename; }
	  set { _sizename = value; }
	}
	#endregion 
	
	public bool IsAlias(string name)
	{
			// ToUpper follows the current culture, unlike Period.IsAlias. "every30minutes" becomes
			// "EVERY30MINUTES" and matches the default alias, but the mixed-case default name is
			// not matched by it.
			name = name.ToUpper();

			if (this._name.Equals(name))
				return true;

			foreach(string alias in this._aliases.Split(','))
			{
				if (alias == name)
					return true;
			}

			return false;
	}
  }
}
