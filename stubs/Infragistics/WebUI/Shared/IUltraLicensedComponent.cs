// Stand-in for the Infragistics.WebUI type IUltraLicensedComponent (third-party, not available).
namespace Infragistics.WebUI.Shared
{
	/// <summary>A component that holds a licence of the library.</summary>
	public interface IUltraLicensedComponent
	{
		UltraLicense License { get; }
	}
}
