/*
 * Polls a SQL query listing nodes that have an enabled NetFlow source, via a QueryChangeNotifier.
 * It translates the notifier's deleted and changed keys into NodeRemoved and NodeChangedOrAdded
 * events carrying the node ID. Start and Stop simply drive the underlying notifier, which must be
 * configured in the constructor before it starts.
 */
using System;
using System.Threading;

using ValteMex.Orion.NetFlow.Cbqos;
using ValteMex.Netflow.Common;


namespace ValteMex.Orion.NetFlow.SNMP
{
    public class NodeChangedEventArgs : EventArgs
    {
        public NodeChangedEventArgs( int nodeId )
        {
            this.NodeId = nodeId;
        }

        public int NodeId { get; private set; }
    }

    public class NodeInterfaceChangeNotifier
    {
        ValteMex.Orion.NetFlow.Cbqos.QueryChangeNotifier nodeChangeNotifier;

        public NodeInterfaceChangeNotifier( int pollingIntervalSeconds )
        {
            TimeSpan pollingInterval = TimeSpan.FromSeconds( pollingIntervalSeconds );

            this.nodeChangeNotifier = new QueryChangeNotifier();
            // InterfaceIndexes concatenates every interface index of the node, each prefixed by a
            // comma in ascending order, e.g. ",1,2,5"; DISTINCT collapses the rows produced by the
            // joins.
            this.nodeChangeNotifier.SqlQuery = @"
SELECT DISTINCT n.NodeID, n.IP_Address, n.EngineID, n.Community, n.SNMPVersion, n.AgentPort, n.SNMPV3Username, n.SNMPV3AuthKey, n.SNMPV3PrivKey, n.SNMPV3AuthMethod, n.SNMPV3PrivMethod, n.SNMPV3Context, n.SNMPV3PrivKeyIsPwd, n.SNMPV3AuthKeyIsPwd, n.SNMPV2Only,
(  SELECT ',' + CONVERT(varchar, InterfaceIndex)
	FROM Interfaces
	WHERE Interfaces.NodeID =n.NodeID
	ORDER BY InterfaceIndex
	FOR XML PATH('') 
) AS InterfaceIndexes

FROM Nodes n
JOIN Interfaces i ON i.NodeID=n.NodeID
JOIN NetFlowSources s ON i.InterfaceID=s.InterfaceID
WHERE s.Enabled=1
";
            this.nodeChangeNotifier.PollingInterval = pollingInterval;
            // Events are raised asynchronously, so subscribers may run on another thread; that is
            // why each raiser applies the configured UI culture to the current thread first.
            this.nodeChangeNotifier.FireEventsAsynchronously = true;
            this.nodeChangeNotifier.OnQueryChanged += new EventHandler<QueryChangedEventArgs>( nodeChangeNotifier_OnQueryChanged );
        }

        public event EventHandler<NodeChangedEventArgs> NodeChangedOrAdded;
        public event EventHandler<NodeChangedEventArgs> NodeRemoved;

        public void Start()
        {
            this.nodeChangeNotifier.Start();
        }

        public void Stop()
        {
            this.nodeChangeNotifier.Stop();
        }


        #region OnNodeChangedOrAdded

        protected virtual void OnNodeChangedOrAdded( int nodeId )
        {
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            if ( NodeChangedOrAdded != null )
                NodeChangedOrAdded( this, new NodeChangedEventArgs( nodeId ) );
        }

        #endregion

        #region OnNodeRemoved

        protected virtual void OnNodeRemoved( int nodeId )
        {
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            if ( NodeRemoved != null )
                NodeRemoved( this, new NodeChangedEventArgs( nodeId ) );
        }

        #endregion    

        #region nodeChangeNotifier_OnQueryChanged

        private void nodeChangeNotifier_OnQueryChanged( object sender, QueryChangedEventArgs e )
        {
            // All removals are raised before changes and additions; each key is converted with
            // Convert.ToInt32, which throws on a non-numeric string.
            foreach ( string key in e.DeletedKeys )
            {
                OnNodeRemoved( Convert.ToInt32( key ) );
            }

            foreach ( string key in e.ChangedKeys )
            {
                OnNodeChangedOrAdded( Convert.ToInt32( key ) );
            }
        }

        #endregion
    }
}
