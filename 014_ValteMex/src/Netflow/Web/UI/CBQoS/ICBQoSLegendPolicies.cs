/*
 * Declares the inputs of a policy legend control: the policies, a nesting level, the no-chart
 * style, a legend descriptor and a root flag. PersistenceMode.Attribute marks the properties that
 * are persisted as markup attributes.
 */
using System.Collections.Generic;
using System.Web.UI;
using ValteMex.Netflow.Web.CoreCharts;
using ValteMex.Netflow.Web.DAL.CBQoS;

namespace ValteMex.Netflow.Web.UI.CBQoS
{
	public interface ICBQoSLegendPolicies
	{
		[PersistenceMode(PersistenceMode.Attribute)]
		IEnumerable<CBQoSPolicyTop> Policies { get; set; }

		int Level { get; set; }

		string NoChartStyle { get; set; }

		[PersistenceMode(PersistenceMode.Attribute)]
		IChartLegendDescriptor LegendDescriptor { get; set; }

		bool IsRoot { get; set; }
	}
}
