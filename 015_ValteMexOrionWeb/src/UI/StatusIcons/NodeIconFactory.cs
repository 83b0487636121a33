/*
 * Builds image URLs for node status icons. When the child status is known, or can be looked up for
 * an unrestricted user, the URL comes from StatusIconProvider, using a status and hint revised by
 * GetNodeIconHint. Otherwise the URL points at the StatusIcon.ashx handler with the status, node
 * id, size, view limitation and a time-based cache-busting value. The overloads that take objects
 * convert their arguments first and fall back to an empty icon on any failure, and child status
 * lookups are cached per HTTP request in HttpContext.Items.
 */
using System;
using System.Collections.Generic;
using System.Web;

using ValteMex.Orion.Web.DisplayTypes;
using ValteMex.Orion.Web.DAL;
using ValteMex.Shared;
using ValteMex.Orion.Core.Common;
using System.Web.SessionState;
using ValteMex.Orion.Web.InformationService;

namespace ValteMex.Orion.Web.UI.StatusIcons
{
    public class NodeIconFactory
    {
        // Cache item index constants
        private const String ChildStatusCacheKey = "SW.Core.NodeChildStatus.Cache";

        /// <summary>
        /// Reads the node's ChildStatus from Orion.Nodes and caches it in a per-request dictionary
        /// keyed by node id. Only values read from the database are cached. The default of 1,
        /// returned when there is no row or the value is null, is not cached, so the query runs
        /// again on the next call for that node.
        /// </summary>
        private static Int32 GetNonLimitationChildStatus(HttpContext ctx, Int32 nodeId)
        {
            // cache is used per request.
            Dictionary<Int32, Int32> cache = ctx.Items[ChildStatusCacheKey] as Dictionary<Int32, Int32>;
            if (cache == null)
            {
                ctx.Items[ChildStatusCacheKey] = cache = new Dictionary<Int32, Int32>();
            }

            Int32 childStatus = 0;
            if (cache.TryGetValue(nodeId, out childStatus))
            {
                // retrieved from cache
                return childStatus;
            }

            // defualt is no child problem - available
            childStatus = 1;

            // retrieve child status without limitation              
            using (InformationServiceProxy proxy = InformationServiceProxy.CreateV3())
            {
                string swql = string.Format("Select ChildStatus From Orion.Nodes Where NodeID={0}", nodeId);
                var tbl = proxy.Query(swql);
                if ((tbl != null) && (tbl.Rows.Count > 0))
                {
                    object status = tbl.Rows[0]["ChildStatus"];
                    if (status != null && status != DBNull.Value)
                    {
                        childStatus = Convert.ToInt32(status); 
                        cache[nodeId] = childStatus;
                    }
                }
            }

            return childStatus;
        }
        private static String GetIconHandlerPath(Int32 NodeId, Int32 StatusId, Boolean small)
        {
            // The small size adds no parameter, and a NodeId of 0 omits the id parameter.
            String size = small ? "" : "&size=large";
            String id = (NodeId == 0) ? "" : "&id=" + NodeId;
            String viewIdText = "";

            TimeSpan dateInfo;
            if (System.Web.HttpContext.Current != null)
            {
                HttpContext ctx = HttpContext.Current;
                dateInfo = ctx.Timestamp.TimeOfDay;

                Int32 viewId = Limitation.GetCurrentViewLimitationID();
                if (viewId > 0)
                {
                    viewIdText = "&viewid=" + viewId;
                }

                System.Collections.Generic.List<Int32> limitationIds = Limitation.GetCurrentListOfLimitationIDs();
                // The provider path is returned only when there is no view limitation and the
                // limitation list is non-null and empty. Every other case falls through to the
                // handler URL.
                if (viewId == 0 && limitationIds != null && limitationIds.Count == 0)
                {
                    // view limitation and entity limitation do not exits.
                    // this is a normal user, he retrieves all information without any limitations, 
                    // "UnDab" icons won't be used due to wrong child status. So we provide 
                    // correct child status calculation.
                    Int32 childStatus = GetNonLimitationChildStatus(ctx, NodeId);
                    string iconHint = GetNodeIconHint(StatusId, childStatus, out StatusId);

                    String iconPath = StatusIconProvider.Instance.GetImagePath("Orion.Nodes", StatusId, small ? StatusIconSize.Small : StatusIconSize.Large,
                        iconHint);

                    return iconPath;
                }
            }
            else
            {
                // Outside a request, local time replaces the request timestamp for the
                // cache-busting value.
                DateTime curTime = DateTime.Now;
                dateInfo = curTime.TimeOfDay;
            }

            // The value is whole seconds since midnight. For example, 01:00:30 gives cb=3630, so
            // the URL changes every second and starts over each midnight.
            String cb = string.Format("&cb={0}", Math.Floor(dateInfo.TotalSeconds));

            // For example, status 1, node 5, small size and no view limitation give
            // "/Orion/StatusIcon.ashx?entity=Orion.Nodes&status=1&id=5&cb=3630".
            return String.Format("/Orion/StatusIcon.ashx?entity=Orion.Nodes&status={0}{1}{2}{3}{4}", StatusId, id, size, viewIdText, cb);
        }

        /// <summary>
        /// internal use only
        /// </summary>
        internal static string GetNodeIconHint(int NodeStatus, int ChildStatus, out int RevisedNodeStatus)
        {
            // SanitizeNodeChildStatus returns an array. Element 0 becomes the revised node status,
            // and element 1, when present, chooses the hint. A hint is produced only for
            // non-External nodes whose element 1 is Warning, Unknown or Down.
            StatusInfo nodeStatus = StatusInfo.GetStatus(NodeStatus);
            StatusInfo childStatus = StatusInfo.GetStatus(ChildStatus);
            var sanitizedStatus = StatusInfo.SanitizeNodeChildStatus(nodeStatus, childStatus);

            string iconHint = "";

            if (NodeStatus != (int)OBJECT_STATUS.External && sanitizedStatus.Length > 1)
            {
                // dampen down
                switch (sanitizedStatus[1].StatusId)
                {
                    case (int)OBJECT_STATUS.Up:
                        iconHint = "";
                        break;

                    case (int)OBJECT_STATUS.Warning:
                        iconHint = "-warning";
                        break;

                    case (int)OBJECT_STATUS.Unknown:
                        iconHint = "-unknown";
                        break;

                    case (int)OBJECT_STATUS.Down:
                        iconHint = "-down";
                        break;
                }
            }

            if (!string.IsNullOrEmpty(iconHint))
            {
                // The NodeChildStatusDisplayMode web setting defaults to "NoBlink". When it equals
                // that value, ignoring case, "-noblink" is appended, giving for example
                // "-down-noblink".
                var snmpMode = WebSettingsDAL.Get("NodeChildStatusDisplayMode", "NoBlink");

                if (string.Equals(snmpMode, "NoBlink", StringComparison.InvariantCultureIgnoreCase))
                {
                    iconHint += "-noblink";
                }
            }

            RevisedNodeStatus = sanitizedStatus[0].StatusId;
            return iconHint;

        }

        public static String LargeIconURL(Int32 NodeId, Int32 StatusId)
        {
            // Goes through GetIconHandlerPath, so the result is a provider path or a handler URL
            // depending on the current limitations.
            return GetIconHandlerPath(NodeId, StatusId, false);
        }
        public static String SmallIconURL(Int32 NodeId, Int32 StatusId)
        {
            return GetIconHandlerPath(NodeId, StatusId, true);
        }


        public static String LargeIconURL(Int32 NodeId, Int32 StatusId, Int32 ChildStatus)
        {
            // With the child status already known, no lookup or handler URL is needed. The icon
            // comes straight from StatusIconProvider, using the revised status and hint.
            string iconHint = GetNodeIconHint(StatusId, ChildStatus, out StatusId);

            String iconPath = StatusIconProvider.Instance.GetImagePath("Orion.Nodes", StatusId, StatusIconSize.Large, iconHint);

            return iconPath;
        }
        public static String SmallIconURL(Int32 NodeId, Int32 StatusId, Int32 ChildStatus)
        {
            string iconHint = GetNodeIconHint(StatusId, ChildStatus, out StatusId);

            String iconPath = StatusIconProvider.Instance.GetImagePath("Orion.Nodes", StatusId, StatusIconSize.Small, iconHint);

            return iconPath;
        }


        /// <summary>
        /// Accepts NodeStatus as an int, a StatusInfo, an OBJECT_STATUS, a string, or anything
        /// Convert.ToInt32 accepts. Any exception, including one thrown inside GetIconHandlerPath,
        /// returns the empty-icon GIF path, with "Small-" in front for the small size.
        /// </summary>
        private static String TransmuteParams(Object NodeId, Object NodeStatus, Boolean small)
        {
            try
            {
                Int32 id = Convert.ToInt32(NodeId);
                Int32 status;
                if (NodeStatus is int)
                    status = (int)NodeStatus;
                else if (NodeStatus is StatusInfo)
                    status = ((StatusInfo)NodeStatus).StatusId;
                else if (NodeStatus is OBJECT_STATUS)
                    status = (int)((OBJECT_STATUS)NodeStatus);
                else if (NodeStatus is string)
                {
                    string sTmp = ((string)NodeStatus).Trim();
                    try
                    {
                        // The trimmed text is parsed as an OBJECT_STATUS name, ignoring case. If
                        // that throws, Convert.ToInt32 is tried on the original untrimmed string.
                        status = (int)Enum.Parse(typeof(OBJECT_STATUS), sTmp, true);
                    }
                    catch (Exception)
                    {
                        status = Convert.ToInt32(NodeStatus);
                    }
                }
                else
                    status = Convert.ToInt32(NodeStatus);

                return GetIconHandlerPath(id, status, small);
            }
            catch (Exception)
            {
                return "/Orion/images/StatusIcons/" + (small ? "Small-" : "") + "EmptyIcon.gif";
            }
        }

        public static String LargeIconURL(Object NodeId, Object NodeStatus)
        {
            return TransmuteParams(NodeId, NodeStatus, false);
        }
        public static String SmallIconURL(Object NodeId, Object NodeStatus)
        {
            return TransmuteParams(NodeId, NodeStatus, true);
        }

    }
}
