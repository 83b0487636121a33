/*
 * Loads one row of the Interfaces table, using the numeric id parsed from an "I:" net object id,
 * and serves its columns through NetObject's properties. The row's node is created from NodeID on
 * first access, then cached and used as Parent. PassesLimitation checks the interface, or its
 * node, against a limitation's object ids. GetAllObjects builds every interface in caption order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web;

namespace ValteMex.Orion.NPM.Web
{
    /// <summary>
    /// The interface net object ("I:&lt;InterfaceID&gt;"), read from the Interfaces table; its node is loaded
    /// on first use.
    /// </summary>
    public class Interface : NetObject
    {
        private const string QUERY = @"SELECT InterfaceID, NodeID, Caption, InterfaceName, InterfaceIndex, InterfaceSpeed,
 InBandwidth, OutBandwidth, CustomBandwidth FROM Interfaces WHERE InterfaceID = @InterfaceID";

        private Node _node;

        public Interface(string netObjectId)
        {
            NetObjectID = netObjectId;
            InterfaceID = Node.ParseId(netObjectId, "I");
            using (var command = SqlHelper.GetTextCommand(QUERY))
            {
                command.Parameters.AddWithValue("@InterfaceID", InterfaceID);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (!reader.Read())
                    {
                        // An unknown InterfaceID throws IndexOutOfRangeException rather than
                        // returning an empty object.
                        throw new IndexOutOfRangeException(string.Format("Interface {0} does not exist.", InterfaceID));
                    }
                    // The getters below read these column names, so a new column must be added
                    // both here and to QUERY.
                    GetFields(reader, "InterfaceID", "NodeID", "Caption", "InterfaceName", "InterfaceIndex",
                              "InterfaceSpeed", "InBandwidth", "OutBandwidth", "CustomBandwidth");
                }
            }
        }

        public int InterfaceID { get; private set; }

        public override string Name
        {
            get { return Caption; }
        }

        public string Caption
        {
            get { return GetProperty<string>("Caption"); }
        }

        public string InterfaceName
        {
            get { return GetProperty<string>("InterfaceName"); }
        }

        public int InterfaceIndex
        {
            // Unlike the bandwidth getters, this has no null case: Convert.ToInt32 throws on
            // DBNull.
            get { return Convert.ToInt32(this["InterfaceIndex"]); }
        }

        /// <summary>Speed in bits per second; null when unknown.</summary>
        public double? InterfaceSpeed
        {
            get { return ToDouble("InterfaceSpeed"); }
        }

        public double? InBandwidth
        {
            get { return ToDouble("InBandwidth"); }
        }

        public double? OutBandwidth
        {
            get { return ToDouble("OutBandwidth"); }
        }

        public Node Node
        {
            // The node is built once per instance and then reused; its "N:" id comes from this
            // row's NodeID.
            get { return _node ?? (_node = new Node("N:" + Convert.ToInt32(this["NodeID"]))); }
        }

        public override NetObject Parent
        {
            get { return Node; }
        }

        public override bool PassesLimitation(Limitation myLimit)
        {
            if (myLimit == null)
            {
                return true;
            }
            // Only Interfaces and Nodes limitations are checked; any other table passes. For
            // example, a Nodes limitation listing "N:5" passes the interfaces whose NodeID is 5.
            string id = myLimit.Type.TableName.Equals("Interfaces", StringComparison.InvariantCultureIgnoreCase) ? "I:" + InterfaceID
                : myLimit.Type.TableName.Equals("Nodes", StringComparison.InvariantCultureIgnoreCase) ? "N:" + Convert.ToInt32(this["NodeID"])
                : null;
            // Ids are compared ignoring case, so "i:7" matches "I:7".
            return id == null || Array.Exists(myLimit.GetNetObjectIDs(), objId => objId.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>Every interface, by caption (what the net object factory lists for "I:").</summary>
        public static IEnumerable<NetObject> GetAllObjects()
        {
            // Each listed id builds a full Interface, which runs its own row query.
            return Node.GetAll("SELECT InterfaceID FROM Interfaces ORDER BY Caption", id => new Interface("I:" + id));
        }

        private double? ToDouble(string field)
        {
            object value = Properties[field];
            // Null or DBNull gives null; any other value is converted, so a stored 1000000 gives
            // 1000000.0.
            return value == null || value is DBNull ? (double?)null : Convert.ToDouble(value);
        }
    }
}
