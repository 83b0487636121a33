// Stand-in for the Infragistics.WebUI type LocalizedDescriptionAttribute (third-party, not available).
namespace Infragistics.WebUI.Shared
{
	/// <summary>A description read from the library strings by key.</summary>
	[System.AttributeUsage(System.AttributeTargets.All)]
	internal sealed class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		private bool _localized;

		public LocalizedDescriptionAttribute(string key) : base(key)
		{
		}

		public override string Description
		{
			get
			{
				if (!_localized)
				{
					_localized = true;
					string text = SR.GetString(DescriptionValue);
					if (text.Length > 0)
						DescriptionValue = text;
				}
				return DescriptionValue;
			}
		}
	}
}
