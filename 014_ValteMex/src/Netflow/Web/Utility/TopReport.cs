/*
 * Holds two sets of report name constants. TopReportType values end in "ReportRow", while
 * TopReports holds short names. The sets differ: TypesOfService exists only in TopReportType, and
 * Transmitter and Receiver exist only in TopReports.
 */
namespace ValteMex.Netflow.Web.Utility
{
	public static class TopReportType
	{
		public const string Protocol = "ProtocolReportRow";
		public const string Application = "ApplicationReportRow";
		public const string Endpoint = "EndpointReportRow";
		public const string Domain = "DomainReportRow";
		public const string Country = "CountryReportRow";
		public const string IPAddressGroup = "IPAddressGroupReportRow";
		public const string TypesOfService = "TypesOfServiceReportRow";
		public const string Conversation = "ConversationReportRow";
	}

	public static class TopReports
	{
		public const string Protocol = "Protocol";
		public const string Application = "Application";
		public const string Endpoint = "Endpoint";
		public const string Domain = "Domain";
		public const string Country = "Country";
		/// <summary>
		/// The value is spelled "IpAddressGroup", unlike the member name and the TopReportType
		/// value. This matters wherever strings are compared case-sensitively.
		/// </summary>
		public const string IPAddressGroup = "IpAddressGroup";
		public const string Transmitter = "Transmitter";
		public const string Receiver = "Receiver";
		public const string Conversation = "Conversation";
	}
}
