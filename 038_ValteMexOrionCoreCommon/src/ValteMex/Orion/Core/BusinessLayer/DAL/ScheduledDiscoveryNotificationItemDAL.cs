using System;

namespace ValteMex.Orion.Core.BusinessLayer.DAL
{
    /// <summary>
    /// The notification bar item that tells of results of a scheduled discovery.
    /// </summary>
    public sealed class ScheduledDiscoveryNotificationItemDAL : GenericPopupNotificationItemDAL
    {
        public static readonly Guid ScheduledDiscoveryNotificationItemId = new Guid("{420BF65E-9B05-4CB3-BDEE-85637C218480}");
        public static readonly Guid ScheduledDiscoveryNotificationTypeGuid = new Guid("{2A1A4B0E-31E4-4A1E-9C4D-4E1A5C7B9E10}");

        protected override Guid GetNotificationItemTypeId()
        {
            return ScheduledDiscoveryNotificationTypeGuid;
        }

        protected override Guid GetPopupNotificationItemId()
        {
            return ScheduledDiscoveryNotificationItemId;
        }
    }
}
