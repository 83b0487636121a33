/*
 * Writes NetFlow events through the swsp_EventsIns stored procedure. The node, object ID and
 * object type come from the caller, or are set to zeros with an empty type, or to this host's
 * engine ID with type "N". The collision event builds its message in SQL from application names
 * looked up by ID.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    public static class EventsDAL
    {
        /// <summary>
        /// Engine ID of this host, resolved on first use and cached; 0 means not yet resolved.
        /// </summary>
        private static int netFlowReceiverServiceEngineID;

        public static void InsertEventWithZeroNodeID(NetFlowEventType eventType, string message)
        {
            // The lookup returns 0 when no engine matches, so it is retried on every call until a
            // real ID is found.
            if (netFlowReceiverServiceEngineID == 0)
            {
                netFlowReceiverServiceEngineID = EnginesDAL.GetEngineId(AppContext.HostName);
            }

            InsertEvent(netFlowReceiverServiceEngineID, 0, "N", eventType, message);
        }

        public static void InsertEvent(NetFlowEventType eventType, string message)
        {
            // Event not tied to any node or object: zeros and an empty object type.
            InsertEvent(0, 0, String.Empty, eventType, message);
        }

        public static void InsertEvent(Int32 networkNode, Int32 netObjectID, string netObjectType, NetFlowEventType eventType, string message)
        {
            const string cmdText = @"EXEC dbo.swsp_EventsIns @NetworkNode, @NetObjectID, @NetObjectType, @EventType, @Message";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(cmdText))
            {
                cmd.Parameters.Add("@NetworkNode", System.Data.SqlDbType.Int).Value = networkNode;
                cmd.Parameters.Add("@NetObjectID", System.Data.SqlDbType.Int).Value = netObjectID;
                cmd.Parameters.Add("@NetObjectType", System.Data.SqlDbType.Char, 1).Value = netObjectType;
                cmd.Parameters.Add("@EventType", System.Data.SqlDbType.Int).Value = (int)eventType;
                cmd.Parameters.Add("@Message", System.Data.SqlDbType.NText).Value = message;

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void InsertApplicationCollisionEvent(Int32 firstAppID, Int32 secondAppID, int port)
        {
            // Each application ID is resolved to its name in NetFlowApps. An unknown ID falls back
            // to a placeholder containing the ID, so the message is still built. The doubled
            // quotes put single quotes around the names in the text.
            const string cmdText = @"
                    
  DECLARE @msg NVARCHAR(MAX)
  
  SELECT @msg =
  'There was a collision in definition of Applications ''' + 
  ISNULL((SELECT AppName FROM NetFlowApps WHERE AppID = @AppIDFirst), 'UNKNOW APPLICATION (ID = ' + CONVERT(NVARCHAR,@AppIDFirst) + ' )') +
  ''' and ''' + 
  ISNULL((SELECT AppName FROM NetFlowApps WHERE AppID = @AppIDSecond), 'UNKNOW APPLICATION (ID = ' + CONVERT(NVARCHAR,@AppIDSecond) + ' )') +
  ''' (port in collision: ' + CONVERT(NVARCHAR,@Port) + ')'
  
  EXEC dbo.swsp_EventsIns 
	0, 
	0, 
	'', 
	@EventType,
	@msg
            ";
            using (SqlCommand cmd = SqlHelper.GetTextCommand(cmdText))
            {
                cmd.Parameters.Add("@EventType", System.Data.SqlDbType.Int).Value = (int)NetFlowEventType.ApplicationPacketsCollision;
                cmd.Parameters.Add("@AppIDFirst", System.Data.SqlDbType.Int).Value = firstAppID;
                cmd.Parameters.Add("@AppIDSecond", System.Data.SqlDbType.Int).Value = secondAppID;
                cmd.Parameters.Add("@Port", System.Data.SqlDbType.Int).Value = port;

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

    }
}
