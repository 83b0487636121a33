// Stand-in for the Infragistics calc engine enum UltraCalcErrorCode (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>
	/// Kinds of calculation error.
	/// </summary>
	public enum UltraCalcErrorCode
	{
		Reference,
		Value,
		Div,
		NA,
		Num
	}
}
