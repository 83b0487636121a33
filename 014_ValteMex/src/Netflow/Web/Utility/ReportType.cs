/*
 * Holds report type names as string constants. Node and Interface use compact identifiers, while
 * the other names are spaced and begin with "NetFlow". Comparing against the wrong style never
 * matches.
 */
namespace ValteMex.Netflow.Web.Utility
{
	public static class ReportType
	{
		public const string Node = "NetFlowNodeDetails";
		public const string Interface = "NetFlowInterfaceDetails";
		public const string Application = "NetFlow Application";
		public const string Endpoint = "NetFlow Endpoint";
		public const string Protocol = "NetFlow Protocol";
		public const string IPGroup = "NetFlow IP Address Group";
		public const string TypeOfService = "NetFlow Type Of Service";
		public const string Country = "NetFlow Country";
		public const string Domain = "NetFlow Domain";
	}
}
