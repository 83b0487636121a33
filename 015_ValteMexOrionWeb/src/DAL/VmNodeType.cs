/*
 * Three hosting states for a node: not hosted, hosted, or host unknown.
 */
namespace ValteMex.Orion.Web.DAL
{
	public enum VmNodeType
	{
		NotHosted,
		Hosted,
		HostUnknown
	}
}
