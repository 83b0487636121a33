/*
 * Wraps a DiscoveryNode for display in discovery web pages. It exposes the node's fields as
 * read-only properties and adds UI state such as IsExpanded, Description and DiscoveredBy. The
 * status icon and status text come from the node's status, tested in a fixed order, and are cached
 * on first read. Interfaces and volumes are loaded on demand from the core business layer, which
 * replaces the wrapped DiscoveryNode. They are then grouped by type and status into selectable
 * summary rows.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Web.UI.Localizer;

#endregion

namespace ValteMex.Orion.Web.Discovery
{
    [Serializable]
    public class DiscoveryNodeUI
    {
        #region Properties

        private static Log log = new Log();

        /// <summary>
        /// Localized texts for the four statuses that GetNodeStatusText can produce; any other
        /// status has no entry.
        /// </summary>
        private static readonly Dictionary<DiscoveryNodeStatus, string> statusTexts = new Dictionary
            <DiscoveryNodeStatus, string>
            {
                {DiscoveryNodeStatus.NotImported, Core.Strings.Resources.ScheduleDiscoveryHelper_ListItem_3},
                {DiscoveryNodeStatus.Changed, Core.Strings.Resources.ScheduleDiscoveryHelper_ListItem_4},
                {DiscoveryNodeStatus.Imported, Core.Strings.Resources.ScheduleDiscoveryHelper_ListItem_5},
                {DiscoveryNodeStatus.Ignored, Core.Strings.Resources.ScheduleDiscoveryHelper_ListItem_6}
            };

        /// <summary>
        /// Throws InvalidParamaterValueException, rather than returning a default, when the status
        /// has no text.
        /// </summary>
        private static string GetStatusText(DiscoveryNodeStatus status)
        {
            if (statusTexts.ContainsKey(status))
            {
                return statusTexts[status];
            }

            throw new Core.Common.InvalidParamaterValueException(
                string.Format("Status: {0} isn't implemented in statusDictionary.", status));
        }

        public DiscoveryNode DiscoveryNode { get; set; }

        public string Description { get; set; }

        public string DiscoveredBy { get; set; }

        public string MachineType
        {
            get { return DiscoveryNode.MachineType; }
        }

        /// <summary>
        /// Builds the icon URL by appending the node's VendorIcon file name to a fixed vendor
        /// images path.
        /// </summary>
        public string MachineIcon
        {
            get { return "/Orion/NetPerfMon/NetworkObjectIcon.aspx?src=/NetPerfmon/images/Vendors/" + DiscoveryNode.VendorIcon; }
        }

        public DateTime DateFound
        {
            get { return DiscoveryNode.TimeStamp; }
        }

        public string Name
        {
            get { return DiscoveryNode.Name; }
        }

        public DiscoveryNodeStatus NodeStatus
        {
            get { return DiscoveryNode.NodeStatus; }
        }

        public string IPAddress
        {
            get { return DiscoveryNode.IPAddress; }
        }

        public int InterfaceCount
        {
            get { return DiscoveryNode.TotalInterfacesCount; }
        }

        public int VolumeCount
        {
            get { return DiscoveryNode.TotalVolumesCount; }
        }

        public bool IsExpanded { get; set; }

        private string nodeStatusIcon;

        /// <summary>
        /// Computed on first read and cached. GetNodeStatusIcon either returns a non-null path or
        /// throws, so the null check repeats the computation only until it succeeds once.
        /// </summary>
        public string NodeStatusIcon
        {
            get
            {
                if (nodeStatusIcon == null)
                {
                    nodeStatusIcon = GetNodeStatusIcon();
                }

                return nodeStatusIcon;
            }
        }

        private string nodeStatusText;

        /// <summary>
        /// Cached the same way as NodeStatusIcon; an unsupported status throws from this getter on
        /// every read.
        /// </summary>
        public string NodeStatusText
        {
            get
            {
                if (nodeStatusText == null)
                {
                    nodeStatusText = GetNodeStatusText();
                }

                return nodeStatusText;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// DiscoveredBy defaults to the localized unknown-status text until a caller sets it.
        /// </summary>
        public DiscoveryNodeUI(DiscoveryNode discoveryNode)
        {
            this.DiscoveryNode = discoveryNode;
            this.Description = string.Empty;
            this.DiscoveredBy = Core.Strings.Resources.StatusDesc_Unknown;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Loads interfaces first if needed, which replaces DiscoveryNode. Interfaces are grouped
        /// by the pair of type and status. So three interfaces of one type, where two share a
        /// status and one differs, yield two groups with Count 2 and 1. Icon and description come
        /// from the group's first interface, and every group starts selected.
        /// </summary>
        public List<DiscoveryInterfaceTypeGroupStateable> GetInterfaceGroups()
        {
            var result = new List<DiscoveryInterfaceTypeGroupStateable>();

            if (!this.DiscoveryNode.InterfacesVolumesLoaded)
            {
                LoadVolumesAndInterfaces();
            }

            result.AddRange(
                this.DiscoveryNode.Interfaces.GroupBy(i => new { i.InterfaceType, i.InterfaceStatus }).Select(
                    g => new DiscoveryInterfaceTypeGroupStateable
                             {
                                Type = g.Key.InterfaceType,
                                Icon = "/Orion/NetPerfMon/NetworkObjectIcon.aspx?src=/NetPerfmon/images/Interfaces/" + g.First().InterfaceType + ".gif",
                                Description = g.First().InterfaceTypeDescription,
                                Count = g.Count(),
                                IsSelected = true,
                                Status = g.Key.InterfaceStatus

                             }));

            return result;
        }

        /// <summary>
        /// Groups the same way as GetInterfaceGroups, except the description is looked up from the
        /// volume type rather than taken from a volume.
        /// </summary>
        public List<DiscoveryVolumeTypeGroupStateable> GetVolumegroups()
        {
            var result = new List<DiscoveryVolumeTypeGroupStateable>();

            if (!this.DiscoveryNode.InterfacesVolumesLoaded)
            {
                LoadVolumesAndInterfaces();
            }

            result.AddRange(
                this.DiscoveryNode.Volumes.GroupBy(v => new { v.VolumeType, v.VolumeStatus }).Select(
                    g => new DiscoveryVolumeTypeGroupStateable
                             {
                                Type = g.Key.VolumeType,
                                Icon = "/Orion/NetPerfMon/NetworkObjectIcon.aspx?src=/NetPerfmon/images/Volumes/" + g.First().VolumeType + ".gif",
                                Count = g.Count(),
                                Description = ValteMex.Common.Snmp.VolumeTypeHelper.GetVolumeTypeDescription(g.Key.VolumeType),
                                IsSelected = true,
                                Status = g.Key.VolumeStatus
                             }));

            return result;
        }

        /// <summary>
        /// Replaces the wrapped node with the one the business layer returns, so later reads of
        /// Name, status and the other pass-through properties come from that object. Errors
        /// reported by the proxy go to the log, and the proxy is disposed after the call.
        /// </summary>
        private void LoadVolumesAndInterfaces()
        {
            using(var bl = Core.Common.CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(ex => log.Error(ex)))
            {
                this.DiscoveryNode = bl.GetVolumesAndInterfacesForDiscoveryNode(this.DiscoveryNode);
            }
        }

        private string GetNodeStatusIcon()
        {
            string iconFilePath = "Unknown";

            // Statuses are tested in the order Ignored, NotImported (new), Changed, Imported, and
            // the first match wins, so a status matching several of them gets the earliest one's icon.
            if (DiscoveryNodeStatusCompare.Contains(this.NodeStatus, DiscoveryNodeStatus.Ignored))
                iconFilePath = "../images/StatusIcons/icon_ignored_16x16.gif";
            else if (DiscoveryNodeStatusCompare.Contains(this.NodeStatus, DiscoveryNodeStatus.NotImported))
                iconFilePath =
                    PathResolver.GetVirtualPath("Orion", @"Discovery/images/StatusIcons/icon_found_16x16.gif");
            else if (DiscoveryNodeStatusCompare.Contains(this.NodeStatus, DiscoveryNodeStatus.Changed))
                iconFilePath = "../images/StatusIcons/icon_changed_16x16.gif";
            else if (DiscoveryNodeStatusCompare.Contains(this.NodeStatus, DiscoveryNodeStatus.Imported))
                iconFilePath = "../images/StatusIcons/icon_imported_16x16.gif";
            else
            {
                // A status matching none of the four tested values throws NotSupportedException,
                // which surfaces from the NodeStatusIcon getter.
                throw new NotSupportedException(string.Format("Status {0} is not supported", this.NodeStatus));
            }

            return iconFilePath;
        }

        /// <summary>
        /// Tests statuses in the same order as GetNodeStatusIcon, so for a given status the icon
        /// and the text describe the same matched value. It passes that matched status to
        /// GetStatusText, whose dictionary holds all four.
        /// </summary>
        private string GetNodeStatusText()
        {
            string textStatus = string.Empty;

            if (DiscoveryNodeStatusCompare.Contains(this.NodeStatus, DiscoveryNodeStatus.Ignored))
                textStatus = GetStatusText(DiscoveryNodeStatus.Ignored);
            else if (DiscoveryNodeStatusCompare.Contains(this.NodeStatus, DiscoveryNodeStatus.NotImported))
                textStatus = GetStatusText(DiscoveryNodeStatus.NotImported);
            else if (DiscoveryNodeStatusCompare.Contains(this.NodeStatus, DiscoveryNodeStatus.Changed))
                textStatus = GetStatusText(DiscoveryNodeStatus.Changed);
            else if (DiscoveryNodeStatusCompare.Contains(this.NodeStatus, DiscoveryNodeStatus.Imported))
                textStatus = GetStatusText(DiscoveryNodeStatus.Imported);
            else
                throw new NotSupportedException(string.Format("Status {0} is not supported", this.NodeStatus));

            return textStatus;
        }

        #endregion Methods
    }
}
