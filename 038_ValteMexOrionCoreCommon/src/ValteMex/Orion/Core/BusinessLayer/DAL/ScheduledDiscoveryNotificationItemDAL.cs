using System;

namespace ValteMex.Orion.Core.BusinessLayer.DAL
{
    /// <summary>
    /// The notification bar item that tells of results of a scheduled discovery.
    /// </summary>
    public sealed class ScheduledDiscoveryNotificationItemDAL : GenericPopupNotificationItemDAL
    {
        public static readonly Guid ScheduledDiscoveryNotificationItemId = new Guid("{420BF65E-9B05-4CB3-BDEE-85637C218480}");

        /// <summary>The item is only read (its type comes with its row); nothing here creates one.</summary>
        protected override Guid GetNotificationItemTypeId()
        {
            throw new NotSupportedException("The notification type of scheduled discovery items is not known here.");
        }

        protected override Guid GetPopupNotificationItemId()
        {
            return ScheduledDiscoveryNotificationItemId;
        }
    }
}
