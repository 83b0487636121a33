/*
 * Names five resource states. The first member, Uninitialized, is the zero default.
 */
namespace ValteMex.Netflow.Web.UI
{
	public enum ResourceState
	{
		Uninitialized,
		Pending,
		Loaded,
		Cancelled,
		Error
	}
}
