/*
 * Declares the report, error and loading controls of a report container, plus its settable owner.
 */
using System.Web.UI;

namespace ValteMex.Netflow.Web.UI
{
	public interface ITopReportContainer
	{
		Control ReportControl { get; }
		Control ErrorControl { get; }
		Control LoadingControl { get; }
		TopUnifiedResourceBase Owner { get; set; }
	}
}
