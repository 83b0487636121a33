/*
 * Adds discovered interfaces to the monitored inventory one at a time, and reports a per-interface
 * message and a running percentage to a callback supplied by the caller. Interfaces on nodes that
 * the import DAL lists as WMI nodes are skipped. The others go through importDAL.AddInterface with
 * poll intervals read once from settings. Each node that gained an interface has its child status
 * recomputed once, after the loop. The DAL dependencies are settable properties, and defaults are
 * created when they are unset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValteMex.Logging;
using ValteMex.NPM.BusinessLayer;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.DiscoveryPlugin;
using System.Linq;

namespace ValteMex.NPM.DiscoveryPlugin
{
    public class ResultImporter : IResultImporter
    {
        private static readonly Log log = new Log();

        public DAL.IImportDAL importDAL { get; set; }

        private IInterfaceDAL _interfaceDAL;
        public IInterfaceDAL interfaceDAL
        {
            // When no instance has been set, each read builds a new InterfaceDAL and does not
            // store it. The AddInterface calls and the later recompute may therefore use different
            // instances.
            get { return _interfaceDAL ?? new InterfaceDAL(); }
            set { _interfaceDAL = value; }
        }

        private IPollersDAL _pollersDAL;
        public IPollersDAL pollersDAL
        {
            get { return _pollersDAL ?? new PollersDAL(); }
            set { _pollersDAL = value; }
        }

        /// <summary>
        /// When true, an exception for one interface is rethrown and ends the import. Otherwise it
        /// is logged and the loop moves on.
        /// </summary>
        public bool unitTested { get; set; }

        public ResultImporter()
        {
            importDAL = new DAL.ImportDAL();
            unitTested = false;
        }

        public void Import(List<DiscoveredInterface> interfaces, Dictionary<int, string> nodeCaptions,
            Action<string, double> resultLog)
        {
            if (interfaces == null) throw new ArgumentNullException("interfaces");
            if (nodeCaptions == null) throw new ArgumentNullException("nodeCaptions");
            if (resultLog == null) throw new ArgumentNullException("resultLog");

            double progress = 0;
            // For example, with 4 interfaces the step is 25 and the reported values are 0, 25, 50
            // and 75: each message carries the progress from before its own interface. An empty
            // list makes the step positive infinity, but the loop never runs.
            double step = 100.0 / interfaces.Count;

            // These three values are read once and passed unchanged to every AddInterface call.
            int restoreNodeProperties = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Interface Poll Interval",        120);
            int restoreInterfaceStatPollerInterval = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Interface Stat Poll Interval", 9);
            int restoreDefaultRediscoveryInterval = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Rediscovery Interval", 30);

            var wminodes = importDAL.ImportedWMINodes();
            var recomputenodes = new List<int>();

            // One dictionary is shared by all AddInterface calls in this import.
            var managedObjectAssignmentList = new Dictionary<int, Interfaces>();

            foreach (var di in interfaces)
            {
                try
                {
                    var sb = new StringBuilder();
                    // A node ID missing from nodeCaptions throws KeyNotFoundException here. That
                    // interface then goes to the catch block with no callback message and no
                    // progress increment.
                    sb.AppendFormat(Strings.Resources.NPMLIBCODE_VB0_12, di.DisplayName, nodeCaptions[di.DiscoveredNodeID]);

                    if (wminodes.Contains(di.DiscoveredNodeID))
                    {
                        sb.Append(Strings.Resources.NPMLIBCODE_VB0_15);
                        resultLog.Invoke(sb.ToString(), progress);
                        //ignore interfaces for nodes using WMI
                    }
                    else if (importDAL.AddInterface(di, interfaceDAL, pollersDAL,
                            restoreNodeProperties, Convert.ToInt16(restoreInterfaceStatPollerInterval), restoreDefaultRediscoveryInterval,
                            nodeCaptions[di.DiscoveredNodeID], managedObjectAssignmentList))
                    {
                        sb.Append(Strings.Resources.NPMLIBCODE_VB0_13);
                        resultLog.Invoke(sb.ToString(), progress);
                        // Each node is recomputed only once, however many of its interfaces were
                        // added.
                        if (!recomputenodes.Contains(di.DiscoveredNodeID))
                        {
                            recomputenodes.Add(di.DiscoveredNodeID);
                        }
                    }
                    else
                    {
                        sb.Append(Strings.Resources.NPMLIBCODE_VB0_14);
                        resultLog.Invoke(sb.ToString(), progress);
                    }

                    // Progress only advances after an interface is handled without an exception,
                    // so failures leave the percentage behind.
                    progress += step;
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Error when adding interface [{0}] for node {1}. {2}", di.DisplayName, di.DiscoveredNodeID, ex);
                    if (unitTested)
                    {
                        throw; // allow for BL unit testing
                    }
                }
            }

            // Recompute the node status for certain discovered nodes
            recomputenodes.ForEach(n => { interfaceDAL.RecomputeNodeChildStatus(n); });
        }

    }
}
