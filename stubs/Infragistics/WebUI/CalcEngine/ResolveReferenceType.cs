// Stand-in for the Infragistics calc engine enum ResolveReferenceType (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>How a reference is resolved.</summary>
	public enum ResolveReferenceType
	{
		LeftHandSide,
		RightHandSide
	}
}
