/*
 * Declares data access for flow sources. It covers totals, routers and their interfaces, each
 * filtered by the netflow and cbqos flag pair, plus enablement, flow version and traffic-history
 * checks per node or interface.
 */
using System.Collections.Generic;
using ValteMex.Orion.NPM.Web;

namespace ValteMex.Netflow.Web.DALInterfaces
{
	public interface IAllNetFlowSourcesDAL
	{
		int GetTotalCountNumber(bool netflow, bool cbqos);
		/// <summary>
		/// The total is offered both as an int and as a string, and both members take the same flag
		/// pair.
		/// </summary>
		string GetTotalCount(bool netflow, bool cbqos);

		List<Node> GetRouters(bool netflow, bool cbqos);

		List<Interface> GetRouterInterfacesForView(string nodeID, bool netflow, bool cbqos, int viewID);

		List<Interface> GetRouterInterfaces(string nodeID, bool netflow, bool cbqos);

		/// <summary>
		/// Returns a bool and hands back one timestamp per flag through out parameters.
		/// </summary>
		bool GetLastReceivedTime(int interfaceID, bool netflow, bool cbqos, out System.DateTime netFlowLastTime, out System.DateTime cbqosLastTime);

		bool IsInterfaceManageable(int interfaceID);

		bool GetLastReceivedTimeForNode(int nodeID, bool netflow, bool cbqos, out System.DateTime netFlowLastTime, out System.DateTime cbqosLastTime);

		string GetNodeFlowVersion(int nodeID);

		bool IsNodeNetFlowEnabled(int nodeID);

		bool IsInterfaceNetFlowEnabled(int interfaceID);

		bool HasInterfaceHadNetFlowTraffic(int interfaceId);

		bool HasNodeHadNetFlowTraffic(int nodeId);
	}
}
