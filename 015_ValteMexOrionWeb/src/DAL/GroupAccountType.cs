
/*
 * Gives each account type an explicit number from zero to four, so the stored values do not shift
 * if the members are reordered.
 */
namespace ValteMex.Orion.Web.DAL
{
	public enum GroupAccountType
	{
		System = 0,
		Sql = 1,
		WindowsUser = 2,
		WindowsGroup = 3,
		WindowsVirtual = 4
	}
}
