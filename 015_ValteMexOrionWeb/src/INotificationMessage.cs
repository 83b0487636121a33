/*
 * Every member is a parameterless getter for one notification: GUIDs, texts, links, an item count,
 * and the AcknowledgeUsingItemId Boolean.
 */
using System;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Describes a notification message shown to the user.
    /// </summary>
    public interface INotificationMessage
    {
        Guid GetTypeId();

        Guid GetNotificationId();

        string GetTypeName();

        string GetTypeDescription();

        int GetItemsCount();

        string GetImageLink();

        string GetDetailsPageLink();

        string GetDetailsPageLinkCaption();

        string GetNotificationMessage();

        bool AcknowledgeUsingItemId();
    }
}
