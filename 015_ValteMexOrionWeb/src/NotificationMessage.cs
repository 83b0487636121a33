/*
 * Holds one notification type's data for the notification panel: callers set the properties, and
 * each Get method returns its matching property unchanged, so reads see exactly what was last set.
 */
using System;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A notification the notification panel shows: one type of notification item and how many of it
    /// are pending.
    /// </summary>
    public class NotificationMessage : INotificationMessage
    {
        public Guid TypeId { get; set; }
        public Guid NotificationId { get; set; }
        public string TypeName { get; set; }
        public string TypeDescription { get; set; }
        public int ItemsCount { get; set; }
        public string ImageLink { get; set; }
        public string DetailsPageLink { get; set; }
        public string DetailsPageLinkCaption { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Only read back through AcknowledgeUsingItemId; nothing in this class acts on it.
        /// </summary>
        public bool AcknowledgeByItemId { get; set; }

        /// <summary>
        /// TypeId and NotificationId are separate Guids; neither is generated here, so both stay
        /// Guid.Empty until set.
        /// </summary>
        public Guid GetTypeId() { return TypeId; }
        public Guid GetNotificationId() { return NotificationId; }
        public string GetTypeName() { return TypeName; }
        public string GetTypeDescription() { return TypeDescription; }
        public int GetItemsCount() { return ItemsCount; }
        public string GetImageLink() { return ImageLink; }
        public string GetDetailsPageLink() { return DetailsPageLink; }
        public string GetDetailsPageLinkCaption() { return DetailsPageLinkCaption; }
        /// <summary>
        /// Returns Message, whose property name differs from this method's name.
        /// </summary>
        public string GetNotificationMessage() { return Message; }
        public bool AcknowledgeUsingItemId() { return AcknowledgeByItemId; }
    }
}
