// Stand-in for the Infragistics.WebUI type PresetSerializationFlags (third-party, not available).
namespace Infragistics.WebUI.Util.Serialization
{
	/// <summary>Options of preset serialization.</summary>
	[System.Flags]
	public enum PresetSerializationFlags
	{
		None = 0,
		ResetReadOnlyProperties = 1,
		EncodeImages = 2,
		ResetUnfilteredProperties = 4
	}
}
