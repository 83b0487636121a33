/*
 * Names top report variants. Country and endpoint each come in Rx, Tx and Both forms.
 */
namespace ValteMex.Netflow.Web.Utility
{
	public enum TopXXReportType
	{
		Application,
		Conversation,
		CountryRx,
		CountryTx,
		CountryBoth,
		Domain,
		EndpointRx,
		EndpointTx,
		EndpointBoth,
		IPAddressGroup,
		Protocol,
		TypeOfService,
		IPGroupsConversations
	}
}
