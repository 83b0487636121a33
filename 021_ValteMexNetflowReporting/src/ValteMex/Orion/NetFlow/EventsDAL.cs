/*
 * Writes NetFlow events through dbo.swsp_EventsIns, either from a caller-supplied message with
 * typed parameters or as an application collision event whose message is built on the server.
 */
namespace ValteMex.Orion.NetFlow
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using ValteMex.Netflow.Common;
    using ValteMex.Netflow.Strings;
    using ValteMex.Orion.Common;

    public static class EventsDAL
    {
        public static void InsertEvent(NetFlowEventType eventType, string message)
        {
            // Uses zero node and object IDs and an empty object type for events not tied to a
            // network object.
            InsertEvent(0, 0, string.Empty, eventType, message);
        }

        public static void InsertEvent(int networkNode, int netObjectID, string netObjectType, NetFlowEventType eventType, string message)
        {
            var sql = "EXEC dbo.swsp_EventsIns @NetworkNode, @NetObjectID, @NetObjectType, @EventType, @Message";
            using (var command = SqlHelper.GetTextCommand(sql))
            {
                command.Parameters.Add("@NetworkNode", SqlDbType.Int).Value = networkNode;
                command.Parameters.Add("@NetObjectID", SqlDbType.Int).Value = netObjectID;
                // The object type is sent as a single character.
                command.Parameters.Add("@NetObjectType", SqlDbType.Char, 1).Value = netObjectType;
                command.Parameters.Add("@EventType", SqlDbType.Int).Value = (int)eventType;
                command.Parameters.Add("@Message", SqlDbType.NText).Value = message;
                SqlHelper.ExecuteNonQuery(command);
            }
        }

           //NetflowEventType.ApplicationCollision
        public static void InsertApplicationCollisionEvent(int firstAppID, int secondAppID, int port)
        {
            // App names are looked up server-side, with a fallback naming the ID when an app is
            // missing. The doubled quotes produce literal quotes, so apps 5 and 7 on port 80 give
            // "...Applications 'A' and 'B' (port in collision: 80)".
            var sql = @"
                    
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
            using (var command = SqlHelper.GetTextCommand(sql))
            {
                // The event type is fixed here, so callers pass only the two app IDs and the port.
                command.Parameters.Add("@EventType", SqlDbType.Int).Value = (int)NetFlowEventType.ApplicationCollision;
                command.Parameters.Add("@AppIDFirst", SqlDbType.Int).Value = firstAppID;
                command.Parameters.Add("@AppIDSecond", SqlDbType.Int).Value = secondAppID;
                command.Parameters.Add("@Port", SqlDbType.Int).Value = port;
                SqlHelper.ExecuteNonQuery(command);
            }
            
        }
    }
}
