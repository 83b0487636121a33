/*
 * Models named groups of IP address ranges and tests whether an address falls inside a group. A
 * Range holds an inclusive start and end address plus an optional ID. IPAddressGroup holds a name,
 * an enabled flag, an optional ID and a list of ranges, and answers Contains by asking each range
 * in turn. Both types treat a missing ID as not yet saved, which IsNew reports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValteMex.Orion.NetFlow;

namespace ValteMex.Orion.NetFlow
{
    public class Range
    {
        private int? _id = null;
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

        public bool IsNew => !_id.HasValue;

        /// <summary>
        /// Reads _id.Value, so on a range where IsNew is true this throws
        /// InvalidOperationException; check IsNew first.
        /// </summary>
        public Int32 ID
        {
            get { return _id.Value; }
            internal set { _id = value; }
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

        public bool Match(NetflowIPAddress ipAddress)
        {
            return ipAddress >= Start && ipAddress <= End;
        }

        /// <summary>
        /// When both bounds compare equal the range prints as one address, otherwise as "start -
        /// end".
        /// </summary>
        public override string ToString()
        {
            if (Start == End)
                return Start.ToString();

            return $"{Start} - {End}";
        }
    }

    public sealed class IPAddressGroup
    {
        private string _name;
        private List<Range> _ranges = new List<Range>();
        private int? _id = null;


        public IPAddressGroup()
        {
            _id = null;
        }

        public IPAddressGroup(int id) : this(id, false)
        {
        }

        public IPAddressGroup(int id, bool enabled)
        {
            _id = id;
            Enabled = enabled;
        }

        public bool Enabled { get; set; }

        public bool IsNew => !_id.HasValue;

        /// <summary>
        /// Same rule as Range.ID: reading it on a new group throws InvalidOperationException.
        /// </summary>
        public int ID
        {
            get { return _id.Value; }
            internal set { _id = value; }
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
                var ranges = new System.Text.StringBuilder();
                foreach (Range range in Ranges)
                    ranges.AppendFormat($"{range},");

                if (ranges.Length > 0)
                    return $"{Name} ({ranges.ToString().TrimEnd(',')})";
                else
                    return Name;
            }
        }

        public List<Range> Ranges
        {
            get { return _ranges; }
        }

        /// <summary>
        /// Stops at the first matching range; an empty list returns false.
        /// </summary>
        public bool Contains(NetflowIPAddress ipAddress)
        {
            foreach (var range in _ranges)
                if (range.Match(ipAddress))
                    return true;
            return false;
        }

        /// <summary>
        /// Adds the range as given, with no check that start is not above end.
        /// </summary>
        public void AddRange(Range range)
        {
            _ranges.Add(range);
        }

        public void AddRange(int rangeID, NetflowIPAddress startIP, NetflowIPAddress endIP)
        {
            // Equal start and end are allowed and give a single-address range.
            if (startIP > endIP)
                throw new ArgumentException("startIP>endIP");

            Range range = new Range(rangeID, startIP, endIP);
            _ranges.Add(range);
        }


        #region overrides

        /// <summary>
        /// Equality uses only ID, Name and Enabled, so two groups with different ranges can still
        /// be equal; objects that are not groups fall back to base equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            IPAddressGroup group = obj as ValteMex.Orion.NetFlow.IPAddressGroup;
            if (group != null)
            {
                if (group.ID == ID &&
                    group.Name == Name &&
                    group.Enabled == Enabled)
                {
                    return true;
                }
                return false;
            }
            return base.Equals(obj);
        }


        /// <summary>
        /// Unsaved groups use the default object hash. Saved groups mix ID, name and flag with the
        /// 17/31 scheme, and unchecked lets the multiplication wrap instead of throwing on
        /// overflow.
        /// </summary>
        public override int GetHashCode()
        {
            if (IsNew)
                return base.GetHashCode();

            unchecked
            {
                int hash = 17;
                hash = hash * 31 + _id.Value.GetHashCode();
                hash = hash * 31 + (_name != null ? _name.GetHashCode() : 0);
                hash = hash * 31 + Enabled.GetHashCode();
                return hash;
            }
        }

        #endregion
    }
}
