// Stand-in for the chart library helper DVS (property paths) (third-party chart library, not available).
using System.Reflection;

namespace Infragistics.UltraChart.Resources
{
	/// <summary>
	/// Reads and writes properties by dotted path, e.g. "Axis.X.Labels.ItemFormatString".
	/// </summary>
	public static class DVS
	{
		public static object DigAndGetProperty(string propName, object target)
		{
			foreach (string name in propName.Split('.'))
			{
				if (target == null)
					return null;
				target = GetProperty(target, name).GetValue(target, null);
			}
			return target;
		}

		/// <summary>Sets the property at the end of the path and returns the value it held before.</summary>
		public static object DigAndSetProperty(string propName, object target, object newValue)
		{
			int dot = propName.LastIndexOf('.');
			if (dot >= 0)
				target = DigAndGetProperty(propName.Substring(0, dot), target);
			PropertyInfo property = GetProperty(target, propName.Substring(dot + 1));
			object old = property.GetValue(target, null);
			property.SetValue(target, newValue, null);
			return old;
		}

		private static PropertyInfo GetProperty(object target, string name)
		{
			PropertyInfo property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (property == null)
				throw new System.ArgumentException("No property " + name + " on " + target.GetType().Name);
			return property;
		}
	}
}
