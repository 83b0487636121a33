// Stand-in for the Infragistics.WebUI type PresetType (third-party, not available).
namespace Infragistics.WebUI.Util.Serialization
{
	/// <summary>Which settings a preset holds.</summary>
	public enum PresetType
	{
		All,
		Appearance,
		Behavior
	}
}
