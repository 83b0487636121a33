/*
 * Maps a NotificationItems row to an object whose public properties only this class and its
 * subclasses can set. GetItemById reads one row into any subclass type, and AcknowledgeItemsByType
 * marks a whole type as acknowledged in one UPDATE.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.BusinessLayer.DAL
{
    /// <summary>
    /// An item of the Orion notification bar, a row of the NotificationItems table.
    /// </summary>
    public class NotificationItemDAL
    {
        /// <summary>
        /// Setters are protected so that only the hierarchy fills these properties, as GetItemById
        /// and GenericPopupNotificationItemDAL.Create do.
        /// </summary>
        public Guid Id { get; protected set; }
        public Guid TypeId { get; protected set; }
        public string Title { get; protected set; }
        public string Url { get; protected set; }
        public DateTime CreatedAt { get; protected set; }
        /// <summary>
        /// Null while the row's AcknowledgedAt is NULL, which is the state Create resets an item
        /// to.
        /// </summary>
        public DateTime? AcknowledgedAt { get; protected set; }

        /// <summary>Marks every unacknowledged item of the type as acknowledged by the account.</summary>
        public static void AcknowledgeItemsByType(Guid typeId, string accountId, DateTime acknowledgedAt)
        {
            // Only rows not yet acknowledged are touched, so an earlier acknowledgement keeps its
            // time and account.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(
                "UPDATE NotificationItems SET AcknowledgedAt = @AcknowledgedAt, AcknowledgedBy = @AccountID " +
                "WHERE NotificationTypeID = @TypeID AND AcknowledgedAt IS NULL"))
            {
                cmd.Parameters.AddWithValue("@AcknowledgedAt", acknowledgedAt);
                cmd.Parameters.AddWithValue("@AccountID", accountId);
                cmd.Parameters.AddWithValue("@TypeID", typeId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>The item with the ID, or null when there is none.</summary>
        protected static T GetItemById<T>(Guid id) where T : NotificationItemDAL, new()
        {
            using (SqlCommand cmd = SqlHelper.GetTextCommand(
                "SELECT NotificationID, NotificationTypeID, Title, Url, CreatedAt, AcknowledgedAt FROM NotificationItems WHERE NotificationID = @ID"))
            {
                cmd.Parameters.AddWithValue("@ID", id);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    // No row with the ID gives null.
                    if (!reader.Read())
                        return null;
                    // T is built whatever NotificationTypeID the row holds; the row's type is not
                    // checked against T.
                    return new T
                    {
                        Id = DatabaseFunctions.GetGuid(reader, 0),
                        TypeId = DatabaseFunctions.GetGuid(reader, 1),
                        Title = DatabaseFunctions.GetString(reader, 2),
                        Url = DatabaseFunctions.GetString(reader, 3),
                        CreatedAt = DatabaseFunctions.GetDateTime(reader, 4),
                        AcknowledgedAt = reader.IsDBNull(5) ? (DateTime?)null : DatabaseFunctions.GetDateTime(reader, 5)
                    };
                }
            }
        }
    }
}
