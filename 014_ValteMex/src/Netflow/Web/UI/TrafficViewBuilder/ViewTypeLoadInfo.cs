/*
 * Carries a view type, a view ID and a filter collection as public fields. Being a struct, it is
 * copied on assignment, while Filters still refers to the same collection.
 */
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Web.UI.TrafficViewBuilder
{
	public struct ViewTypeLoadInfo
	{
		public string ViewType;
		public string ViewId;
		public IFilterCollection Filters;
	}
}
