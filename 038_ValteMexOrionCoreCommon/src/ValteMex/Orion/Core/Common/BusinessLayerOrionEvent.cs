/*
 * Writes one global event through swsp_EventsIns, with node 0, object 0 and an empty object type,
 * so only the event type and message vary per call.
 */
using System.Data;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Records a message in the Events table as a global event (no node, no object).
    /// </summary>
    public static class BusinessLayerOrionEvent
    {
        /// <summary>
        /// The message goes as NText and the event type is passed on unchecked.
        /// </summary>
        public static void WriteEvent(string message, int eventType)
        {
            using (var cmd = SqlHelper.GetTextCommand("EXEC dbo.swsp_EventsIns @NetworkNode, @NetObjectID, @NetObjectType, @EventType, @Message"))
            {
                cmd.Parameters.Add("@NetworkNode", SqlDbType.Int).Value = 0;
                cmd.Parameters.Add("@NetObjectID", SqlDbType.Int).Value = 0;
                cmd.Parameters.Add("@NetObjectType", SqlDbType.Char, 1).Value = "";
                cmd.Parameters.Add("@EventType", SqlDbType.Int).Value = eventType;
                cmd.Parameters.Add("@Message", SqlDbType.NText).Value = message;
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }
}
