// Stand-in for the Infragistics calc engine enum ChildReferenceType (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>Which child references are asked for.</summary>
	public enum ChildReferenceType
	{
		ReferencesWithFormulas,
		AllReferences
	}
}
