using System;
using System.ComponentModel;

namespace Infragistics.UltraChart.Resources
{
	/// <summary>
	/// Description attribute whose text is looked up in the localized resources.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	internal sealed class LocalizedDescriptionAttribute : DescriptionAttribute
	{
		private bool loaded;

		public LocalizedDescriptionAttribute(string description) : base(description)
		{
		}

		public override string Description
		{
			get
			{
				// The lookup happens once; after that, the resolved text replaces the key stored
				// in DescriptionValue.
				if (!loaded)
				{
					loaded = true;
					// base.Description still holds the resource key at this point, and the result
					// replaces it.
					DescriptionValue = SR.GetString(base.Description);
				}
				return base.Description;
			}
		}
	}
}
