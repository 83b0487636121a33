/*
 * Names sort directions, with None as the zero default.
 */
namespace ValteMex.Orion.NetFlow
{
	public enum SortStyle
	{
		None,
		Ascending,
		Descending
	}
}
