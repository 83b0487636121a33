/*
 * Models IP address groups as named sets of inclusive address ranges. Both Range and
 * IPAddressGroup keep an optional database id: a missing id marks the object as new, and reading
 * ID then throws InvalidOperationException because it unwraps the nullable. A group answers
 * Contains by scanning its ranges in order, and its Caption lists the ranges after the name.
 */
namespace ValteMex.Orion.NetFlow
{
    public class Range
    {
        private int? _id;
        private NetflowIPAddress _start;
        private NetflowIPAddress _end;

        public Range(NetflowIPAddress start, NetflowIPAddress end)
        {
            _id = null;
            _start = start;
            _end = end;
        }

        public Range(int ID, NetflowIPAddress start, NetflowIPAddress end)
        {
            _id = ID;
            _end = end;
            _start = start;
        }

        public bool IsNew
        {
            get
            {
                return (!_id.HasValue);
            }
        }

        public int ID
        {
            get
            {
                return _id.Value;
            }
            internal set
            {
                _id = value;
            }
        }
        public NetflowIPAddress Start
        {
            get { return _start; }
            set { _start = value; }
        }
        public NetflowIPAddress End
        {
            get { return _end; }
            set { _end = value; }
        }

        /// <summary>
        /// Inclusive at both ends, using NetflowIPAddress comparison operators: a range from A to B
        /// matches A, B and every address between them.
        /// </summary>
        public bool Match(NetflowIPAddress ipAddress)
        {
            return (ipAddress >= Start && ipAddress <= End);
        }

        public override string ToString()
        {
            // Uses NetflowIPAddress's equality operator, so a one-address range prints as just
            // that address.
            if (Start == End)
            {
                return Start.ToString();
            }
            else
            {
                return string.Format("{0} - {1}", Start, End);
            }
        }
    }

    public sealed class IPAddressGroup
    {
        #region Member Variables
        private string _name;
        private System.Collections.Generic.List<Range> _ranges = new System.Collections.Generic.List<Range>();
        private int? _id = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Enabled defaults to false here and with the single-argument constructor.
        /// </summary>
        public IPAddressGroup()
        {
            _id = null;
        }

        public IPAddressGroup(int id)
            : this(id, false)
        {
        }

        public IPAddressGroup(int id, bool enabled)
        {
            _id = id;
            Enabled = enabled;
        }
        #endregion

        public bool Enabled
        {
            get;
            set;
        }

        public bool IsNew
        {
            get
            {
                return (!_id.HasValue);
            }
        }
        
       

        public int ID
        {
            get
            {
                return _id.Value;
            }
            internal set
            {
                _id = value;
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Caption
        {
            get
            {
                // For example, a group named "Lab" with ranges printing "A - B" and "C" gives "Lab
                // (A - B,C)". With no ranges, the caption is just the name.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (Range range in Ranges)
                {
                    sb.AppendFormat("{0},", range);
                }
                if (sb.Length > 0)
                {
                    return string.Format("{0} ({1})", Name, sb.ToString().TrimEnd(','));
                }
                else
                {
                    return Name;
                }
            }
        }

        /// <summary>
        /// Returns the live list, so callers such as IPGroupsUtils clear and refill it directly.
        /// </summary>
        public System.Collections.Generic.List<Range> Ranges
        {
            get { return _ranges; }
        }

        /// <summary>
        /// Returns on the first matching range, and returns false for a group with no ranges.
        /// </summary>
        public bool Contains(NetflowIPAddress ipAddress)
        {
            foreach (Range range in _ranges)
            {
                if (range.Match(ipAddress))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the range without checking its order, unlike the overload below.
        /// </summary>
        public void AddRange(Range range)
        {
            _ranges.Add(range);
        }

        public void AddRange(int rangeID, NetflowIPAddress startIP, NetflowIPAddress endIP)
        {
            // An equal start and end are allowed and give a one-address range.
            if (startIP > endIP)
                throw new System.ArgumentException("startIP>endIP");
            Range range = new Range(rangeID, startIP, endIP);
            _ranges.Add(range);
        }

        public override bool Equals(object obj)
        {
            IPAddressGroup other = obj as IPAddressGroup;
            if (other != null)
            {
                // Ranges are not compared. Both groups need ids, since reading ID throws for a new
                // group.
                return (other.ID == ID && other.Name == Name && other.Enabled == Enabled);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
