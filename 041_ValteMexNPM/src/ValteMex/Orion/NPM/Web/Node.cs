/*
 * Loads one node row by ID and exposes its columns as typed properties, and gives static helpers
 * that list every node and parse "PREFIX:number" IDs. The constructor parses the ID, runs a
 * parameterized query, throws if no row comes back, and passes the reader with six column names to
 * GetFields. The getters read those same column names back through GetProperty, so the query, the
 * GetFields list and the getters must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using ValteMex.Orion.Common;
using ValteMex.Orion.Web;

namespace ValteMex.Orion.NPM.Web
{
    /// <summary>
    /// The node net object ("N:&lt;NodeID&gt;"), read from the Nodes table.
    /// </summary>
    public class Node : NetObject
    {
        private const string QUERY = @"SELECT NodeID, Caption, IP_Address, DNS, SysName, Community FROM Nodes WHERE NodeID = @NodeID";

        public Node(string netObjectId)
        {
            NetObjectID = netObjectId;
            // ParseId throws ArgumentException before any query when the ID is not "N:<number>";
            // for example, "N:12" gives 12.
            NodeID = ParseId(netObjectId, "N");
            using (var command = SqlHelper.GetTextCommand(QUERY))
            {
                command.Parameters.AddWithValue("@NodeID", NodeID);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (!reader.Read())
                    {
                        // A missing node ends in an exception, never in an empty object, so
                        // callers must catch IndexOutOfRangeException.
                        throw new IndexOutOfRangeException(string.Format("Node {0} does not exist.", NodeID));
                    }
                    // These names must match both the SELECT list and the names the getters pass
                    // to GetProperty.
                    GetFields(reader, "NodeID", "Caption", "IP_Address", "DNS", "SysName", "Community");
                }
            }
        }

        public int NodeID { get; private set; }

        public override string Name
        {
            get { return GetProperty<string>("Caption"); }
        }

        public string IPAddressString
        {
            get { return GetProperty<string>("IP_Address"); }
        }

        public IPAddress IPAddress
        {
            // The address is parsed again on every read, so an invalid stored value throws here
            // and not in the constructor.
            get { return IPAddress.Parse(IPAddressString); }
        }

        /// <summary>The DNS name, else the system name.</summary>
        public string Hostname
        {
            get
            {
                string dns = GetProperty<string>("DNS");
                // An empty DNS falls back as well as a null one; for example, DNS "" and SysName
                // "core1" give "core1".
                return string.IsNullOrEmpty(dns) ? GetProperty<string>("SysName") : dns;
            }
        }

        public string CommunityString
        {
            get { return GetProperty<string>("Community"); }
        }

        public override bool PassesLimitation(Limitation myLimit)
        {
            // A null limitation, or one on another table, never hides the node.
            if (myLimit == null || !myLimit.Type.TableName.Equals("Nodes", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            // The match ignores case, so an ID "n:5" in the limitation admits node 5.
            return Array.Exists(myLimit.GetNetObjectIDs(), id => id.Equals("N:" + NodeID, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>Every node, by caption (what the net object factory lists for "N:").</summary>
        public static IEnumerable<NetObject> GetAllObjects()
        {
            // Each ID runs one more query in the Node constructor, so N nodes cost N+1 queries.
            return GetAll("SELECT NodeID FROM Nodes ORDER BY Caption", id => new Node("N:" + id));
        }

        /// <summary>A net object made by <paramref name="create"/> for each ID that the query returns.</summary>
        internal static List<NetObject> GetAll(string query, Func<int, NetObject> create)
        {
            var ids = new List<int>();
            using (IDataReader reader = SqlHelper.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    // All IDs are read before any object is made, so no reader is still open while
                    // create runs queries of its own.
                    ids.Add(Convert.ToInt32(reader[0]));
                }
            }
            return ids.ConvertAll(id => create(id));
        }

        /// <summary>The number after "PREFIX:" of a net object ID.</summary>
        internal static int ParseId(string netObjectId, string prefix)
        {
            // Null is treated as empty, which gives one part and fails below; "N:1:2" gives three
            // parts and fails too.
            string[] parts = (netObjectId ?? string.Empty).Split(':');
            if (parts.Length != 2 || !parts[0].Equals(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(string.Format("\"{0}\" is not a {1}: net object ID.", netObjectId, prefix));
            }
            // A prefix that matches but a non-numeric or too-large number ("N:abc") makes
            // int.Parse throw.
            return int.Parse(parts[1]);
        }
    }
}
