/*
 * Two byte display formats; Normal is zero, so it is the default value.
 */
namespace ValteMex.Orion.Web.DisplayTypes
{
    public enum ByteDisplayValueFormat
	{
		Normal,
		Short
	}
}
