/*
 * Loads the advanced alerts that are currently triggered from the database and turns each row into
 * an Alert object, which can also give a prefixed net-object identifier. GetAllActiveAlerts runs a
 * single SQL UNION query and passes each reader row to the protected constructor. The first branch
 * of the query covers node, interface and volume alerts. The second branch covers custom poller
 * alerts and resolves them to a node or interface id. The constructor reads columns by their
 * aliases, so the aliases in the query and the keys in the constructor must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web
{
    public class Alert
    {
        #region private fields

        DateTime    _alertTime;
        string      _objectType;
        string      _objectId;
        string      _objectName;
        string      _alertName;

        #endregion

        #region public properties

        public DateTime AlertTime
        {
            get { return _alertTime; }
            set { _alertTime = value; }
        }

        public string ObjectType
        {
            get { return _objectType; }
            set { _objectType = value; }
        }

        public string ObjectID
        {
            get { return _objectId; }
            set { _objectId = value; }
        }

        public string ObjectName
        {
            get { return _objectName; }
            set { _objectName = value; }
        }

        public string AlertName
        {
            get { return _alertName; }
            set { _alertName = value; }
        }

        /// <summary>
        /// Maps the object type to a one-letter prefix plus the id. For example, type "Interface"
        /// with id "42" gives "I:42". Custom interface poller rows also map to "I:" because the
        /// query's second branch has already replaced their ObjectID with the interface id. Any
        /// type not listed returns null.
        /// </summary>
        public string NetObjectID
        {
            get
            {
                switch (_objectType)
                {
                    case "N":
                    case "Node":
                    case "Custom Node Poller":
                    case "Custom Node Table Poller":
                        return string.Format("N:{0}", _objectId);
                    case "I":
                    case "Interface":
                    case "Custom Interface Poller":
                        return string.Format("I:{0}", _objectId);
                    case "V":
                    case "Volume":
                    case "Volumn":
                        return string.Format("V:{0}", _objectId);
                    default:
                        return null;
                }
            }
        }

        #endregion

        #region protected constructor

        /// <summary>
        /// Each value is cast directly, so a DBNull in any of these columns throws
        /// InvalidCastException. EventMessage carries the name of the alert definition.
        /// </summary>
        protected Alert(IDataReader reader)
        {
            _alertTime  = (DateTime)reader["AlertTime"];
            _objectType = (string)reader["ObjectType"];
            _objectId   = (string)reader["ObjectID"];
            _objectName = (string)reader["ObjectName"];
            _alertName  = (string)reader["EventMessage"];
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Reads every row into a list, so the reader and command are disposed before the caller
        /// enumerates the result.
        /// </summary>
        public static IEnumerable<Alert> GetAllActiveAlerts()
        {
            // Only rows with State=2 are selected. The first branch excludes the custom poller
            // types and finds the owning node directly or through the interface's or volume's
            // NodeID. The second branch takes only custom poller types and builds ObjectID from
            // the node id, else the interface id, else the raw ActiveObject. MonitoredProperty is
            // the same constant in both branches, so the ordering is in effect by AlertTime,
            // newest first. UNION also drops duplicate rows.
            string selectAdvancedAlertSql = @"
SELECT	 TriggerTimeStamp as AlertTime 
		,AlertStatus.ObjectType as ObjectType 
		,ActiveObject as ObjectID 
		,ObjectName  
		,'Advanced Alerts' as MonitoredProperty 
		,NULL as CurrentValue 
		,AlertName as EventMessage  
FROM AlertStatus  
INNER JOIN AlertDefinitions ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID 
	AND NOT (AlertStatus.ObjectType='Custom Interface Poller' OR AlertStatus.ObjectType='Custom Node Poller' OR AlertStatus.ObjectType='Custom Node Table Poller')
LEFT OUTER JOIN Interfaces ON 
	AlertStatus.ObjectType='Interface'
	AND Interfaces.InterfaceID=AlertStatus.ActiveObject 
LEFT OUTER JOIN Volumes ON 
	AlertStatus.ObjectType='Volume'
		AND Volumes.VolumeID=AlertStatus.ActiveObject 
INNER JOIN Nodes ON 
	(AlertStatus.ObjectType='Node' AND AlertStatus.ActiveObject=Nodes.NodeID)
		OR Interfaces.NodeID=Nodes.NodeID OR Volumes.NodeID=Nodes.NodeID
WHERE AlertStatus.State=2  
UNION  
( 
SELECT	 TriggerTimeStamp as AlertTime 
		,AlertStatus.ObjectType as ObjectType 
		,ISNULL(cast(Nodes.NodeID as varchar(50)), 
				ISNULL(cast(Interfaces.InterfaceID as varchar(50)), 
						ActiveObject) 
				) 
		 as ObjectID 
		,ObjectName  
		,'Advanced Alerts' as MonitoredProperty 
		,NULL as CurrentValue 
		,AlertName as EventMessage  
FROM AlertStatus  
INNER JOIN AlertDefinitions ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID 
AND (AlertStatus.ObjectType='Custom Interface Poller' OR AlertStatus.ObjectType='Custom Node Poller' OR AlertStatus.ObjectType='Custom Node Table Poller')
LEFT OUTER JOIN CustomPollerAssignment ON 
CustomPollerAssignment.CustomPollerAssignmentID=AlertStatus.ActiveObject 
LEFT OUTER JOIN Interfaces ON 
	AlertStatus.ObjectType='Custom Interface Poller' 
	AND CustomPollerAssignment.InterfaceID=Interfaces.InterfaceID 
LEFT OUTER JOIN Nodes ON 
	(AlertStatus.ObjectType='Custom Node Poller' OR AlertStatus.ObjectType='Custom Node Table Poller')
		AND CustomPollerAssignment.NodeID=Nodes.NodeID 
WHERE AlertStatus.State=2 
)  
Order By MonitoredProperty, AlertTime Desc  
";
            using (SqlCommand SqlCommand = SqlHelper.GetTextCommand(selectAdvancedAlertSql))
            {
                List<Alert> result = new List<Alert>();
                using (IDataReader reader = SqlHelper.ExecuteReader(SqlCommand))
                {
                    while (reader.Read())
                    {
                        result.Add(new Alert(reader));
                    }
                }
                return result;
            }
        }

        #endregion
    }
}
