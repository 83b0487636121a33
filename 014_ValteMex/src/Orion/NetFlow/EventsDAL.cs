/*
 * Writes NetFlow events by running the dbo.swsp_EventsIns stored procedure through parameterized
 * text commands, either with values the caller supplies or with a message built in SQL for
 * application port collisions.
 */
using ValteMex.Netflow.Common;
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    public static class EventsDAL
    {
        /// <summary>
        /// For an event with no node or object, both ids are zero and the object type is an empty
        /// string.
        /// </summary>
        public static void InsertEvent(NetFlowEventType eventType, string message)
        {
            InsertEvent(0, 0, "", eventType, message);
        }

        public static void InsertEvent(int networkNode, int netObjectID, string netObjectType, NetFlowEventType eventType, string message)
        {
            const string sql = @"EXEC dbo.swsp_EventsIns @NetworkNode, @NetObjectID, @NetObjectType, @EventType, @Message";
            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                cmd.Parameters.Add("@NetworkNode", SqlDbType.Int).Value = networkNode;
                cmd.Parameters.Add("@NetObjectID", SqlDbType.Int).Value = netObjectID;
                // The object type is sent as a fixed one-character Char parameter.
                cmd.Parameters.Add("@NetObjectType", SqlDbType.Char, 1).Value = netObjectType;
                cmd.Parameters.Add("@EventType", SqlDbType.Int).Value = (int)eventType;
                cmd.Parameters.Add("@Message", SqlDbType.NText).Value = message;

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static void InsertApplicationCollisionEvent(int firstAppID, int secondAppID, int port)
        {
            // The batch builds the message on the server: it looks up each application name in
            // NetFlowApps, puts a placeholder with the numeric id in its place when no row
            // matches, and then inserts the event with zero ids and an empty object type.
            const string sql = @"
                    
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

            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                // The event type is fixed to DefaultApplicationCollision; the three ints fill the
                // application ids and the port used in the message.
                cmd.Parameters.Add("@EventType", SqlDbType.Int).Value = (int)NetFlowEventType.DefaultApplicationCollision;
                cmd.Parameters.Add("@AppIDFirst", SqlDbType.Int).Value = firstAppID;
                cmd.Parameters.Add("@AppIDSecond", SqlDbType.Int).Value = secondAppID;
                cmd.Parameters.Add("@Port", SqlDbType.Int).Value = port;

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }
    }
}
