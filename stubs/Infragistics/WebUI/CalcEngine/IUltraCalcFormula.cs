// Stand-in for the Infragistics calc engine interface IUltraCalcFormula (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>
	/// A formula held by a reference.
	/// </summary>
	public interface IUltraCalcFormula
	{
	}
}
