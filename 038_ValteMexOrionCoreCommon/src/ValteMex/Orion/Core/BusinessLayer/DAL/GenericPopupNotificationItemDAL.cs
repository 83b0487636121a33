/*
 * Keeps exactly one NotificationItems row per popup kind. A subclass supplies the fixed item ID
 * and the type ID, and Create writes the title and link with an update-or-insert keyed on that ID.
 * A repeat Create keeps the row's type but replaces its title, url and creation time and clears
 * the acknowledgement, so the item shows again.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.BusinessLayer.DAL
{
    /// <summary>
    /// A notification bar item that exists once per kind: creating it again replaces its title and link and
    /// shows it again, unacknowledged.
    /// </summary>
    public abstract class GenericPopupNotificationItemDAL : NotificationItemDAL
    {
        /// <summary>The notification type of the item.</summary>
        protected abstract Guid GetNotificationItemTypeId();

        /// <summary>The fixed ID of the item.</summary>
        protected abstract Guid GetPopupNotificationItemId();

        /// <summary>
        /// A throwaway instance of T is created first only to call its abstract ID and type
        /// getters. If a getter throws, as ScheduledDiscoveryNotificationItemDAL's type getter
        /// does, Create fails before any SQL runs.
        /// </summary>
        protected static T Create<T>(string title, string url) where T : GenericPopupNotificationItemDAL, new()
        {
            var item = new T();
            item.Id = item.GetPopupNotificationItemId();
            item.TypeId = item.GetNotificationItemTypeId();
            item.Title = title;
            item.Url = url;
            // Local time, not UTC. The returned item carries the same value as the row.
            item.CreatedAt = DateTime.Now;
            // Updates the row when the ID exists; otherwise inserts it with the type. The UPDATE
            // branch never changes NotificationTypeID.
            const string sql =
                "IF EXISTS (SELECT 1 FROM NotificationItems WHERE NotificationID = @ID) " +
                "UPDATE NotificationItems SET Title = @Title, Url = @Url, CreatedAt = @CreatedAt, AcknowledgedAt = NULL, AcknowledgedBy = NULL WHERE NotificationID = @ID " +
                "ELSE INSERT INTO NotificationItems (NotificationID, NotificationTypeID, Title, Url, CreatedAt) VALUES (@ID, @TypeID, @Title, @Url, @CreatedAt)";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.AddWithValue("@ID", item.Id);
                cmd.Parameters.AddWithValue("@TypeID", item.TypeId);
                // A null title or url is stored as NULL.
                cmd.Parameters.AddWithValue("@Title", (object)title ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@Url", (object)url ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@CreatedAt", item.CreatedAt);
                SqlHelper.ExecuteNonQuery(cmd);
            }
            return item;
        }
    }
}
