// Stand-in for the Infragistics.WebUI type IGlobalCssRegistration (third-party, not available).
namespace Infragistics.WebUI.Shared
{
	/// <summary>A control that adds its rules to the global style block of the page.</summary>
	public interface IGlobalCssRegistration
	{
		void GlobalCssAppend(System.Text.StringBuilder cssItems);
	}
}
