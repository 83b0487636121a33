// Stand-in for the Infragistics calc engine interface IUltraCalcReference (third-party, not available).
namespace Infragistics.WebUI.CalcEngine
{
	/// <summary>
	/// A reference to an item that the calc engine can read.
	/// </summary>
	public interface IUltraCalcReference
	{
		string AbsoluteName { get; }
		string NormalizedAbsoluteName { get; }
		string ElementName { get; }
		UltraCalcValue Value { get; set; }
		bool IsDataReference { get; }
		IUltraCalcReference CreateRange(string fromReference, string toReference);
	}
}
