// Stand-in for the Infragistics calc engine enum ReferenceNodeType (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>Kind of node in a reference tree.</summary>
	public enum ReferenceNodeType
	{
		Control,
		Column,
		Summary
	}
}
