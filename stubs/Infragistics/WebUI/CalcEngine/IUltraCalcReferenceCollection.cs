// Stand-in for the Infragistics calc engine interface IUltraCalcReferenceCollection (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>
	/// An enumerable set of references.
	/// </summary>
	public interface IUltraCalcReferenceCollection : System.Collections.IEnumerable
	{
	}
}
