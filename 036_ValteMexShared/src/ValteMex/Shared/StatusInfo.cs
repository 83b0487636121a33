using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Shared
{
    /// <summary>
    /// A row of the status table, and the shared lookup of all rows with the rollup rules.
    /// A lower <see cref="Ranking"/> is the more severe status.
    /// </summary>
    [Serializable]
    public class StatusInfo
    {
        private static Dictionary<int, StatusInfo> _allStatuses = new Dictionary<int, StatusInfo>();

        public int StatusId { get; set; }
        public string StatusName { get; set; }
        public string ShortDescription { get; set; }
        public int RollupType { get; set; }
        public int Ranking { get; set; }
        public string Color { get; set; }
        public string IconPostfix { get; set; }
        public int ChildStatusMap { get; set; }
        public string DefaultIconName { get; set; }

        /// <summary>
        /// <see cref="Color"/> as a colour: an ARGB number or an HTML colour; empty when neither.
        /// </summary>
        public Color ColorValue
        {
            get
            {
                int argb;
                if (int.TryParse(Color, out argb))
                    return System.Drawing.Color.FromArgb(argb);
                try
                {
                    return string.IsNullOrEmpty(Color) ? System.Drawing.Color.Empty : ColorTranslator.FromHtml(Color);
                }
                catch (Exception)
                {
                    return System.Drawing.Color.Empty;
                }
            }
        }

        /// <summary>
        /// Every loaded status by id.
        /// </summary>
        public static Dictionary<int, StatusInfo> AllStatuses
        {
            get { return _allStatuses; }
        }

        public static StatusInfo UpStatus
        {
            get { return GetStatus((int)OrionStatusCodes.UP); }
        }

        /// <summary>
        /// The status of something that has no objects to evaluate.
        /// </summary>
        public static StatusInfo NoObjectStatus
        {
            get { return GetStatus((int)OrionStatusCodes.UNKNOWN); }
        }

        /// <summary>
        /// The status of a member that was not evaluated yet.
        /// </summary>
        public static StatusInfo NotEvaluatedStatus
        {
            get { return GetStatus((int)OrionStatusCodes.UNKNOWN); }
        }

        /// <summary>
        /// (Re)loads all statuses from the provider.
        /// </summary>
        public static void Init(IStatusInfoProvider provider, Log log)
        {
            var statuses = new Dictionary<int, StatusInfo>();
            foreach (StatusInfo status in provider.GetStatusInfo())
                statuses[status.StatusId] = status;
            _allStatuses = statuses;
            log.DebugFormat("StatusInfo loaded {0} statuses", statuses.Count);
        }

        public static void Clear()
        {
            _allStatuses = new Dictionary<int, StatusInfo>();
        }

        /// <summary>
        /// The status of the id; an id not loaded gets an entry of its own that ranks with Unknown.
        /// </summary>
        public static StatusInfo GetStatus(int statusId)
        {
            StatusInfo status;
            if (_allStatuses.TryGetValue(statusId, out status))
                return status;
            StatusInfo unknown;
            _allStatuses.TryGetValue((int)OrionStatusCodes.UNKNOWN, out unknown);
            return new StatusInfo
            {
                StatusId = statusId,
                StatusName = unknown != null ? unknown.StatusName : "Unknown",
                ShortDescription = unknown != null ? unknown.ShortDescription : "Unknown",
                Ranking = unknown != null ? unknown.Ranking : int.MaxValue,
                Color = unknown != null ? unknown.Color : null,
                IconPostfix = unknown != null ? unknown.IconPostfix : "Unknown",
                ChildStatusMap = statusId,
                DefaultIconName = unknown != null ? unknown.DefaultIconName : null
            };
        }

        /// <summary>
        /// The status of a group of statuses: the worst, the best, or for Mixed the common status
        /// when all agree and Warning when they differ.
        /// </summary>
        public static int GroupRollupStatus(IEnumerable<int> statuses, EvaluationMethod method)
        {
            List<StatusInfo> infos = statuses.Select(GetStatus).ToList();
            if (infos.Count == 0)
                return (int)OrionStatusCodes.UNKNOWN;
            switch (method)
            {
                case EvaluationMethod.Best:
                    return infos.OrderByDescending(s => s.Ranking).First().StatusId;
                case EvaluationMethod.Mixed:
                    return infos.All(s => s.StatusId == infos[0].StatusId) ? infos[0].StatusId : (int)OrionStatusCodes.WARNING;
                default:
                    return Worst(infos).StatusId;
            }
        }

        /// <summary>
        /// The worst of the children's statuses, Up when there are none; with
        /// <paramref name="mapToChildStatus"/> the result is the status it maps to as a child.
        /// </summary>
        public static StatusInfo RollupChildStatusForOverlay(IEnumerable<StatusInfo> statuses, bool mapToChildStatus)
        {
            List<StatusInfo> list = statuses.ToList();
            StatusInfo worst = list.Count == 0 ? UpStatus : Worst(list);
            return mapToChildStatus ? GetStatus(worst.ChildStatusMap) : worst;
        }

        /// <summary>
        /// The node's status, followed by the child status to overlay when it is worse than the
        /// node's own.
        /// </summary>
        public static StatusInfo[] SanitizeNodeChildStatus(StatusInfo nodeStatus, StatusInfo childStatus)
        {
            StatusInfo mapped = GetStatus(childStatus.ChildStatusMap);
            if (mapped.Ranking < nodeStatus.Ranking)
                return new[] { nodeStatus, mapped };
            return new[] { nodeStatus };
        }

        private static StatusInfo Worst(IEnumerable<StatusInfo> statuses)
        {
            return statuses.OrderBy(s => s.Ranking).First();
        }
    }
}
