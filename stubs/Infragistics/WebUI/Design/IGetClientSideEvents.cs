// Stand-in for the Infragistics.WebUI type IGetClientSideEvents (third-party, not available).
namespace Infragistics.WebUI.Design
{
	/// <summary>A control whose client-side events a designer can list.</summary>
	public interface IGetClientSideEvents
	{
	}
}
