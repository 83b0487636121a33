/*
 * Holds the data types that describe applications by port, protocol, direction and IP group.
 * ApplicationPort packs port, protocol and direction into one int, which serves as its hash and
 * lookup key. Application gathers the ports and groups of one application, and the
 * dictionary-based collections index ports, groups and definition-to-ID mappings. Collisions
 * between applications are recorded as ApplicationCollision items and reported together through
 * ApplicationCollisionException, whose message lists each one.
 */
namespace ValteMex.Orion.NetFlow
{
    public struct ApplicationPort : System.IComparable<ApplicationPort>
    {
        /// <summary>
        /// Ports built without an explicit target map to -1.
        /// </summary>
        private const int _UNMONITORED_APP_MAP_TO = -1;

        private int _data;
        private int _mapTo;

        /// <summary>
        /// With no protocol given, the port covers ApplicationProtocol.Both.
        /// </summary>
        public ApplicationPort(int port, ConditionDirection direction)
            : this(_UNMONITORED_APP_MAP_TO, port, ApplicationProtocol.Both, direction)
        { }

        public ApplicationPort(int port, ApplicationProtocol protocol, ConditionDirection direction)
            : this(_UNMONITORED_APP_MAP_TO, port, protocol, direction)
        { }

        public ApplicationPort(int mapTo, int port, ApplicationProtocol protocol, ConditionDirection direction)
        {
            _mapTo = mapTo;
            // Packing happens once here, and Port, TCP, UDP and Direction all decode from _data.
            _data = GetHashCode(port, protocol, direction);
        }

        public int MapTo { get { return _mapTo; } internal set { _mapTo = value; } }
        /// <summary>
        /// Only the low 16 bits are read back, so a port above 0xFFFF would not round-trip.
        /// </summary>
        public int Port { get { return _data & 0xffff; } }
        public bool TCP { get { return ((_data >> 16) & 0x1) > 0; } }
        public bool UDP { get { return ((_data >> 16) & 0x2) > 0; } }
        /// <summary>
        /// Everything from bit 20 upward is read as the direction.
        /// </summary>
        public ConditionDirection Direction { get { return (ConditionDirection)System.Enum.ToObject(typeof(ConditionDirection), (_data >> 20)); } }

        /// <summary>
        /// Two ports with equal _data hash alike, whatever their MapTo values.
        /// </summary>
        public override int GetHashCode()
        {
            return _data;
        }

        /// <summary>
        /// Use only for search operation over collection of ApplicationPorts.
        /// Every other use doesn't set used ApplicationPorts props.</summary>
        public static int GetHashCode(int port, ApplicationProtocol protocol, ConditionDirection direction)
        {
            if ((int)protocol > 0xF) throw new System.ArgumentOutOfRangeException("Protocol can't be bigger than 0xF");
            if ((int)direction > 0xF) throw new System.ArgumentOutOfRangeException("Direction can't be bigger than 0xF");

            // The port takes bits 0-15, the protocol bits 16-19, and the direction bits 20 and up.
            // For example, port 80 with protocol value 1 and direction value 2 gives 80 + 65536 +
            // 2097152 = 2162768, for which TCP reads true and UDP false.
            int result = port;
            result |= (int)protocol << 16;
            result |= (int)direction << 20;

            return result;
        }

        public int CompareTo(ApplicationPort other)
        {
            // Ordering looks at the port alone, so entries that differ only in protocol or
            // direction compare as equal.
            return Port.CompareTo(other.Port);
        }
    }

    /// <summary>
    /// Pairs an IP group ID with the direction it applies to.
    /// </summary>
    public struct ApplicationGroup
    {
        private readonly int _groupID;
        public int GroupID { get { return _groupID; } }

        #region workaround
        //Instead of using ConditionGroupDefinition I'll use pair of values.
        //First one is just a head of IPGroup.
        //Second one is a direction.
        private readonly ConditionDirection _direction;
        public ConditionDirection Direction { get { return _direction; } }
        #endregion


        public ApplicationGroup(int groupID, ConditionDirection direction)
        {
            _groupID = groupID;
            _direction = direction;
        }
    }

    public class ApplicationDefinition
    {
        private int _mapToPort;
        private bool _tcp;
        private bool _udp;

        public ApplicationDefinition(int mapToPort, bool TCP, bool UDP)
        {
            _mapToPort = mapToPort;
            _tcp = TCP;
            _udp = UDP;
        }

        public override int GetHashCode()
        {
            // Hashing on the port alone puts definitions with the same port in one bucket, so
            // Equals decides on protocol overlap.
            return _mapToPort;
        }

        public override bool Equals(object obj)
        {
            if (obj is ApplicationDefinition)
            {
                ApplicationDefinition other = obj as ApplicationDefinition;
                // Two definitions are equal when their ports match and at least one protocol flag
                // is set on both. So (80, TCP) equals (80, TCP+UDP), but (80, TCP) and (80, UDP)
                // differ.
                return other._mapToPort == this._mapToPort && ((other._tcp && this._tcp) || (other._udp && this._udp));
            }
            return false;
        }

    }

    public class Application
    {
        /// <summary>
        /// Stays null until an ID is supplied. IsNew reports that state, and reading ID while it is
        /// null throws InvalidOperationException.
        /// </summary>
        private System.Nullable<int> _id = null;

        private System.Collections.Generic.List<ApplicationPort> _ports = new System.Collections.Generic.List<ApplicationPort>();
        private System.Collections.Generic.List<ApplicationGroup> _ipgroups = new System.Collections.Generic.List<ApplicationGroup>();

        public int MapTo { get; internal set; }

        public Application()
        {
            _id = null;
            // Both protocols are the default for new and loaded applications alike. Enabled starts
            // false and MapTo starts at 0.
            this.Protocols = ApplicationProtocol.Both;

        }
        public Application(int id)
        {
            _id = id;
            this.Protocols = ApplicationProtocol.Both;
        }

        /// <summary>
        /// Use only when app is loaded from db!!!
        /// </summary>
        public int ID { get { return _id.Value; } internal set { _id = value;} }

        public bool IsNew { get { return _id == null; } }

        #region Properties

        public string Name { get; set; }

        public bool Enabled { get; set; }

        public ApplicationProtocol Protocols { get; set; }

        public System.Collections.Generic.List<ApplicationPort> Ports
        {
          // Returns the live list, so callers add and remove ports on it directly.
          get { return _ports; }
        }

        public System.Collections.Generic.List<ApplicationGroup> IPGroups
        {
          get { return _ipgroups; }
        }

        #endregion
    }

    public class ApplicationsInfoBag
    {
        public ApplicationsInfoBag(ApplicationPortsCollection applicationPortsCollection, ApplicationIDmappingCollection applicationIDmappingCollection)
        {
            ApplicationPorts = applicationPortsCollection;
            ApplicationIDmapping = applicationIDmappingCollection;
        }

        public ApplicationPortsCollection ApplicationPorts
        {
            get;
            private set;
        }

        public ApplicationIDmappingCollection ApplicationIDmapping
        {
            get;
            private set;
        }

        /// <summary>
        /// The property is static, so one value is shared by every bag.
        /// </summary>
        public static int UnmonitoredApplicationID
        {
            get;
            set;
        }
    }

    public class ApplicationIDmappingCollection : System.Collections.Generic.Dictionary<ApplicationDefinition, int>
    {
        public ApplicationIDmappingCollection() : base()
        { }

        public ApplicationIDmappingCollection(int capacity) : base(capacity)
        { }
    }

    public class ApplicationPortsCollection : System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ApplicationPort>>
    {
        public ApplicationPortsCollection() : base()
        { }

        public ApplicationPortsCollection(int capacity) : base (capacity)
        { }
    }
    public class ApplicationGroupsCollection : System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<ApplicationGroup>>
    {
        public ApplicationGroupsCollection() : base()
        { }
    }

    public class ApplicationCollision
    {
        public int AppID { get; set; }
        public int Port { get; set; }
        public ApplicationProtocol Protocol { get; set; }
        public ConditionDirection Direction { get; set; }

        #region workaround
        public bool IPGroupCollision { get; internal set; }
        public int IPGroupID { get; set; }
        public int RangeID { get; set; }
        #endregion

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.AppendFormat(
"*****\nApplication: {0}\nPort:{1}\nProtocol:{2}\nDirection:{3}", AppID, Port, Protocol, Direction);

            // The IP group lines are added only when the collision is flagged as an IP group
            // collision.
            if (IPGroupCollision)
            {
                sb.AppendFormat("\nIPGroupID:{0}\nRangeID:{1}", IPGroupID, RangeID);
            }

            return sb.ToString();
        }
    }

    public class ApplicationCollisionsCollection : System.Collections.Generic.List<ApplicationCollision>
    {
    }

    public class ApplicationCollisionException : System.Exception
    {
        private ApplicationCollisionsCollection _items = new ApplicationCollisionsCollection();
        public override string Message
        {
            get
            {
                // Each collision's text goes on its own line, and with no items the message is
                // empty.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (var item in Items)
                {
                    sb.AppendLine(item.ToString());
                }

                return sb.ToString();
            }
        }
        public ApplicationCollisionsCollection Items { get { return _items; } }
    }
}
