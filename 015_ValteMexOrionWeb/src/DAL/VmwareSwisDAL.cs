/*
 * Runs SWIS queries against VMware host and virtual machine entities to answer per-node questions:
 * which host runs a VM node, whether a node is a host, the load of a host's VMs and how a node is
 * hosted. Each public method puts the node ID into its query text, sends it through Query, and
 * reads the first cell or row of the table. An empty result or database null becomes null, false
 * or a fallback enum value.
 */
using System;
using System.Data;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.DAL
{
    /// <summary>
    /// DAL class for queries to the VMware SWIS entities
    /// </summary>
    public class VMWareSwisDAL
    {
        /// <summary>
        /// Helper sumamry function to the the swis data calls
        /// </summary>
        /// <param name="query"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected DataTable Query(string query, params object[] args)
        {
            // A new proxy is created for each query and disposed once the table is returned, so
            // calls share no connection state.
            using (var proxy = InformationServiceProxy.CreateV3())
            {
                return proxy.Query(string.Format(query, args));
            }
        }

        /// <summary>
        /// Takes a VirtualMachine nodeID to lookup it's host nodeID
        /// </summary>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        public int? GetHostNodeIdByVirtualMachineNodeID(int nodeID)
        {
            var dt = Query(
                    string.Format(
                        @"SELECT H.NodeID FROM Orion.VIM.Hosts H
INNER JOIN Orion.VIM.VirtualMachines VM ON H.HostID = VM.HostID
WHERE VM.NodeID = {0}",
                        nodeID)
                       );

            // Only the first row is read; a VM with no matching host gives no row and so null.
            if (dt == null || dt.Rows.Count == 0 || dt.Rows[0][0] is DBNull)
                return null;

            return Convert.ToInt32(dt.Rows[0][0]);
        }

        public bool IsNodeESX(int nodeID)
        {
            var dt = Query(
                    string.Format(
                        @"SELECT HostID FROM Orion.VIM.Hosts H
INNER JOIN Orion.Nodes N ON H.NodeID = N.NodeID
WHERE H.NodeID = {0}", 
                        nodeID)
                    );

            // Any row means the node ID appears as a host joined to a node; the HostID value
            // itself is not read.
            if (dt == null || dt.Rows.Count == 0)
                return false;

            return true;
        }

        public double? GetTotalCPULoadForESXServer(int nodeID)
        {
            // Two VMs using 1000 and 2000 MHz on a host with 4 cores at 2500 MHz give 100 * 3000 /
            // 10000 = 30.
            var dt = Query(
                    string.Format(
                        @"SELECT 100.0 * SUM(VM.CpuUsageMHz) / (MAX(H.CpuCoreCount) * MAX(H.CpuMhz)) AS CPU 
FROM Orion.VIM.VirtualMachines VM
INNER JOIN Orion.VIM.Hosts H ON VM.HostID = H.HostID
WHERE H.NodeID = {0}", 
                        nodeID)
                    );

            if (dt == null || dt.Rows.Count == 0 || dt.Rows[0][0] is DBNull)
                return null;

            return Convert.ToDouble(dt.Rows[0][0]);
        }

        public double? GetTotalMemoryLoadForESXServer(int nodeID)
        {
            var dt = Query(
                    string.Format(
                        @"SELECT SUM(VM.MemoryShares)  / (MAX(H.MemorySize) / 104857600.0) AS Memory
FROM Orion.VIM.VirtualMachines VM
INNER JOIN Orion.VIM.Hosts H ON VM.HostID = H.HostID
WHERE H.NodeID = {0}", nodeID)
                    );

            // With no VMs on the host the SUM comes back as database null, so the result is null
            // rather than zero.
            if (dt == null || dt.Rows.Count == 0 || dt.Rows[0][0] is DBNull)
                return null;

            return Convert.ToDouble(dt.Rows[0][0]);
        }

        public VmNodeType GetNodeHarwareType(int nodeID, out int hostNodeID, out string hostCaption)
        {
            // The first branch gives an 'H' row with the host of a VM node; the second gives a
            // 'VM' row when the node has a MAC from the listed prefixes but is not itself a host.
            // Sorting NodeType ascending puts 'H' before 'VM', so row 0 is the host row whenever
            // one exists.
            var dt = Query(
                    string.Format(
@"SELECT H.NodeID AS NodeID, H.DisplayName AS DisplayName, 'H' AS NodeType
FROM Orion.VIM.VirtualMachines VM
LEFT JOIN Orion.VIM.Hosts H ON H.HostID = VM.HostID
WHERE VM.NodeID = {0}

UNION
(
    SELECT MA.NodeID AS NodeID, '' AS DisplayName, 'VM' AS NodeType
    FROM Orion.NodeMACAddresses MA
    LEFT JOIN Orion.VIM.Hosts H ON H.NodeID = MA.NodeID
    WHERE 
    (
        MA.MAC LIKE '0003FF%' OR
        MA.MAC LIKE '000C29%' OR
        MA.MAC LIKE '005056%' OR
        MA.MAC LIKE '000569%' OR
        MA.MAC LIKE '001C14%'
    ) AND MA.NodeID = {0} AND H.HostID IS NULL
)
ORDER BY NodeType ASC", nodeID)
                );

            // The out values are set before any return, so every result other than Hosted leaves
            // them as 0 and empty text.
            hostNodeID = 0;
            hostCaption = string.Empty;

            if (dt == null || dt.Rows.Count == 0)
                return VmNodeType.NotHosted;

            // HostUnknown covers a node matched only by MAC prefix and a VM whose LEFT JOIN found
            // no host node.
            if ((string)dt.Rows[0]["NodeType"] == "VM"
                || dt.Rows[0]["NodeID"] is DBNull)
                return VmNodeType.HostUnknown;

            hostNodeID = Convert.ToInt32(dt.Rows[0]["NodeID"]);
            
            if (!(dt.Rows[0]["DisplayName"] is DBNull))
                hostCaption = (string)dt.Rows[0]["DisplayName"];
            
            return VmNodeType.Hosted;
        }
    }
}
