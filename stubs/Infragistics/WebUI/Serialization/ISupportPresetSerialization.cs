// Stand-in for the Infragistics.WebUI type ISupportPresetSerialization (third-party, not available).
namespace Infragistics.WebUI.Util.Serialization
{
	/// <summary>A control whose settings can be saved to and loaded from a preset.</summary>
	public interface ISupportPresetSerialization
	{
	}
}
