using System;
using System.ComponentModel;

namespace Infragistics.UltraChart.Resources
{
	/// <summary>
	/// Category attribute whose text is looked up in the localized resources.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	internal sealed class LocalizedCategoryAttribute : CategoryAttribute
	{
		public LocalizedCategoryAttribute(string category) : base(category)
		{
		}

		protected override string GetLocalizedString(string value)
		{
			// The category name given in the attribute is used as a resource key, not as the
			// displayed text.
			return SR.GetString(value);
		}
	}
}
