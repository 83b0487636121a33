/*
 * Ties a popup notification item to two fixed GUIDs, one for the item and one for its notification
 * type. The overrides hand these to the base class, while GetItem and Create call the base's
 * generic helpers with this class as the type argument.
 */
using System;
using ValteMex.Orion.Core.BusinessLayer.DAL;

namespace ValteMex.Orion.NetFlow.DAL
{
    /// <summary>
    /// Notification item for unknown traffic dashboards.
    /// </summary>
    public sealed class UnknownTrafficNotificationItemDAL : GenericPopupNotificationItemDAL
    {
        /// <summary>
        /// GetItem and GetPopupNotificationItemId both use this same id, so a lookup and the base
        /// class refer to one item.
        /// </summary>
        public static readonly Guid ScheduledDiscoveryNotificationItemId = new Guid("{420BF65E-9B05-4CB3-BDEE-85637C218480}");
        public static readonly Guid UnknownTrafficNotificationTypeGuid = new Guid("{E262E4AC-EFBC-4014-891B-07F8E6ADDB61}");

        /// <summary>
        /// Initializes a new instance of the UnknownTrafficNotificationItemDAL class.
        /// </summary>
        public UnknownTrafficNotificationItemDAL()
            : base()
        {
        }

        public UnknownTrafficNotificationItemDAL GetItem()
        {
            return GetItemById<UnknownTrafficNotificationItemDAL>(ScheduledDiscoveryNotificationItemId);
        }

        protected override Guid GetNotificationItemTypeId()
        {
            return UnknownTrafficNotificationTypeGuid;
        }

        protected override Guid GetPopupNotificationItemId()
        {
            return ScheduledDiscoveryNotificationItemId;
        }

        /// <summary>
        /// Passes title and url unchanged to the base's generic Create.
        /// </summary>
        public static UnknownTrafficNotificationItemDAL Create(string title, string url)
        {
            return Create<UnknownTrafficNotificationItemDAL>(title, url);
        }
    }
}
