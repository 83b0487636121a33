// Stand-in for the Infragistics.WebUI type UltraLicense (third-party, not available).
namespace Infragistics.WebUI.Shared
{
	/// <summary>The licence a component of the library was granted.</summary>
	public class UltraLicense : System.ComponentModel.License
	{
		private readonly string _key;

		public UltraLicense(string key)
		{
			_key = key;
		}

		public override string LicenseKey
		{
			get { return _key; }
		}

		public override void Dispose()
		{
		}
	}
}
