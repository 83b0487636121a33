/*
 * One recorded call as HubbleData fills it: text, parameters, type "SQL", "SWQL" or "BL",
 * milliseconds, origin and stack trace.
 */
using System.Web;
using System.Web.Script.Serialization;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Web.Hubble
{
	public class QueryMetaData
	{
		public string Sql { get; set; }
		public string SqlParams { get; set; }
		public string QueryType { get; set; }
		public double QueryTime { get; set; }
		public string Origin { get; set; }
		public string StackTrace { get; set; }
	}
}
