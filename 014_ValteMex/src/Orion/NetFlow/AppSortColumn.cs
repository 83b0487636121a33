/*
 * Names the columns that an application list can be sorted by.
 */
namespace ValteMex.Orion.NetFlow
{
	public enum AppSortColumn
	{
		Name, Port, Protocol, GroupNameSrc, GroupNameDst
	}
}
