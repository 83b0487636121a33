using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.DisplayTypes;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web
{
    public abstract class NetflowObject : NetObject, ICloneable
    {
        private static readonly Log _log = new Log();


        protected delegate NetflowObject CreateNetflowObj(IDataReader reader);

        /// <summary>
        /// Filters of the current object.
        /// </summary>
        protected IFilterCollection _filters;

        /// <summary>
        /// Cache for the realtime report table to avoid constructiong of multiple tables.
        /// </summary>
        protected DataTable realtimeReport;

        /// <summary>
        /// The object id of the unfiltered netflow object.
        /// </summary>
        public abstract string UnfilteredNetObjectID { get; }
        
        /// <summary>
        /// The period option for the netflow object.
        /// </summary>
        public string Period
        {
            get 
            {
                try
                {
                    // Any failure, such as filters not yet set or no period filter, yields an
                    // empty period rather than an exception.
                    return _filters.PeriodFilterUi().PeriodName;
                }
                catch (Exception ex)
                {
                    _log.DebugFormat("Caught exception in Period get: \"{0}\"", ex.Message);                    
                    return String.Empty;
                }
            }

            // An unparsable value restores the previous period, so the filters always keep a valid
            // period.
            set 
            {
                // Need to save the period in case the setter fails
                string period = _filters.PeriodFilterUi().PeriodName;
                try
                {
                    _filters.PeriodFilter = TimePeriodUiFilter.Parse(value);
                }
                catch (Exception ex)
                {
                    _log.DebugFormat("Caught exception in Period set: \"{0}\"", ex.Message);                    
                    _filters.PeriodFilter = TimePeriodUiFilter.Parse(period);
                }
            }
        }
        
        /// <summary>
        /// Gets the current period name in its human readable form.
        /// </summary>
        public string PeriodNameTitle
        {
            get
            {
                try
                {
                    return _filters.PeriodFilterUi().PeriodNameTitle;
                }
                catch (Exception ex)
                {
                    _log.DebugFormat("Caught exception in PeriodNameTitle get: \"{0}\"", ex.Message);
                    return String.Empty;
                }
            }            
        }
        
        /// <summary>
        /// Gets the filters for the object.
        /// </summary>
        public virtual IFilterCollection Filters
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _filters; }
        }

        /// <summary>
        /// Gets the FilterID from the filters.
        /// This is the netflow source filter ID concatenated with all other filters applied.
        /// </summary>
        public string FilterID
        {
            get { return _filters.FilterID; }
        }

        /// <summary>
        /// Gets the NetflowSource FilterID from the filters.
        /// This is the netflow source filter ID and ID which NetFlow refer to it.
        /// </summary>
        public string NetflowSourceID
        {
            get { return _filters.NetflowSource.FilterID; }        
        }

        private Node _node;

        /// <summary>
        /// Returns a Node instance corresponding to the Node which we are Netflow monitoring.
        /// </summary>
        public Node Node
        {
            get
            {
                if (_node == null)
                {
                    // Created lazily once from the source node ID and cached; later filter changes
                    // do not refresh it.
                    _node = (Node) NetObjectFactory.Create(string.Format("N:{0}", _filters.NetflowSource.NodeID));
                }
                
                return _node;
            }
        }

        private Interface _interface;

        /// <summary>
        /// Returns an Interface instance corresponding to the Node/Interface which we are Netflow monitoring.
        /// </summary>
        public Interface Interface
        {
            get
            {
                // Only interface-based sources have an interface; for other sources this stays
                // null and Parent falls back to Node.
                if (_interface == null && _filters.NetflowSource is InterfaceFilter)
                    _interface = (Interface) NetObjectFactory.Create(_filters.NetflowSource.FilterID);
                    
                return _interface;
            }
        }

        /// <summary>
        /// Gets the total bytes that have been transmitted for the specified netflow object.
        /// </summary>
        /// <param name="tx">Include tx data</param>
        /// <param name="rx">Include rx data</param>
        /// <param name="returnAsTransferred">If this is <c>true</c> logically the intersection of data from both directions are returned. 
        /// Otherwise the union will be returned.</param>
        /// <returns></returns>
        public Bytes GetTotalBytes(bool tx, bool rx, bool returnAsTransferred)
        {
            // At least one of tx, rx or returnAsTransferred must be set; all three false throws.
            if (!tx && !rx && !returnAsTransferred)
            {
                throw new Exception($"Trying to call {nameof(GetTotalBytes)} method for nondirectional Netobject {UnfilteredNetObjectID}");
            }
            
            TransferredDataDAL bytesDAL = new TransferredBytesDAL();
            ulong bytes = bytesDAL.GetTotalData(_filters, tx, rx, returnAsTransferred);
            return new Bytes(bytes);
            
        }

        /// <summary>
        /// Gets the total packets that have been transmitted for the specified object.
        /// </summary>
        /// <returns></returns>
        public Packets GetTotalPackets(bool tx, bool rx, bool returnAsTransferred)
        {
            if (!tx && !rx && !returnAsTransferred)
            {
                throw new Exception(string.Format("Trying to call {0} method for nondirectional Netobject {1}", "GetTotalPackets", UnfilteredNetObjectID));
            }
            
            TransferredDataDAL packetsDAL = new TransferredPacketsDAL();
            ulong packets = packetsDAL.GetTotalData(_filters, tx, rx, returnAsTransferred);
            return new Packets(packets);
            
        }

        /// <summary>
        /// Gets whether egress traffic is included by the filters.
        /// </summary>
        public virtual bool Tx
        {
            get { return _filters.Egress; }
        }

        /// <summary>
        /// Gets whether ingress traffic is included by the filters.
        /// </summary>
        public virtual bool Rx
        {
            get { return _filters.Ingress; }
        }


        /// <summary>
        /// Returns true if the object passes the limitation. This is only true if the object is a NetflowObject associated with the same elements as the limitation is. 
        /// Examples: 
        /// - If the object can be an interface with the InterfaceID as the limitation says, we return <c>true</c>. 
        /// - If the object can be a node with the NodeID as the limitation says, we return <c>true</c>.
        /// - Otherwise, we return <c>false</c> 
        /// </summary>
        /// <param name="myLimit">The limitation to pass.</param>
        public override bool PassesLimitation(Limitation myLimit)
        {
            if (myLimit == null)
            {
                return true;
            }

            // Only an interface source checked against an interface limitation, or a node source
            // against a node limitation, can fail; every other pairing passes.
            if (_filters.NetflowSource is InterfaceFilter && myLimit.Type.TableName.Equals("Interfaces", StringComparison.InvariantCultureIgnoreCase))
            {
                string ifObjID = string.Format("I:{0}", ((InterfaceFilter) _filters.NetflowSource).InterfaceID);
                // IDs are compared as "I:<id>", ignoring case, against the limitation's object
                // IDs.
                return Array.Exists(myLimit.GetNetObjectIDs(), objID => objID.Equals(ifObjID, StringComparison.InvariantCultureIgnoreCase));
            }

            if (_filters.NetflowSource is NodeFilter && myLimit.Type.TableName.Equals("Nodes", StringComparison.InvariantCultureIgnoreCase))
            {
                string nodeObjID = string.Format("N:{0}", _filters.NetflowSource.NodeID);
                return Array.Exists(myLimit.GetNetObjectIDs(), objID => objID.Equals(nodeObjID, StringComparison.InvariantCultureIgnoreCase));
            }

            return true;
        }

        /// <summary>
        /// Describes the relationship with the parent netobject
        /// </summary>
        public override NetObject Parent
        {
            get { return Interface ?? (NetObject) Node; }
        }

        /// <summary>
        /// Gets whether the object is directional.
        /// </summary>
        public abstract bool IsDirectional { get; }

        #region get netflow objects helpers

        /// <summary>
        /// Objects are materialized from the query and then reduced by the current user's
        /// limitation.
        /// </summary>
        protected static IEnumerable<NetObject> GetNetflowObjects(string query, CreateNetflowObj createObj)
        {
            return Limitation.Filter((IList<NetObject>)NetObject.ConvertList<NetflowObject>(ConstructNetflowObjects(query, createObj)));
        }

        protected static IEnumerable<NetObject> GetNetflowObjectsNotFiltered(string query, CreateNetflowObj createObj)
        {
            return NetObject.ConvertList<NetflowObject>(ConstructNetflowObjects(query, createObj));
        }

        /// <summary>
        /// Constructs the list of Netflow Objects from passed query
        /// </summary>
        /// <param name="query"></param>
        protected static IEnumerable<NetflowObject> ConstructNetflowObjects(string query, CreateNetflowObj createObj)
        {
            // The iterator is lazy: the connection opens on first enumeration and stays open until
            // enumeration ends or the enumerator is disposed.
            using (SqlConnection connection = ValteMex.Orion.Common.DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlCommand command = new SqlCommand(query, connection))
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            yield return createObj(reader);
                        }
                    }
                }
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Requires every subclass to have a public constructor taking the NetObjectID string;
            // the clone is rebuilt from the ID alone.
            return Activator.CreateInstance(this.GetType(), this.NetObjectID);
        }
        #endregion
    }
}
