// Stand-in for the Infragistics.WebUI type IProvideDesignTimeHtml (third-party, not available).
namespace Infragistics.WebUI.Design
{
	/// <summary>A control that gives its own design-time markup.</summary>
	public interface IProvideDesignTimeHtml
	{
	}
}
