/*
 * Holds a class map's configuration index, name, description and packet format, and compares
 * instances by the value of all four.
 */
using System;

namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
    /// <summary>
    /// A class map definition (cbQosCMCfgTable): its configuration index, name, description and the packet
    /// format its counters use.
    /// </summary>
    class ClassMapInfo : IEquatable<ClassMapInfo>
    {
        public uint ConfigIndex { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public short PacketFormat { get; private set; }

        public ClassMapInfo(uint configIndex, string name, string description, short packetFormat)
        {
            ConfigIndex = configIndex;
            Name = name;
            Description = description;
            PacketFormat = packetFormat;
        }

        public bool Equals(ClassMapInfo other)
        {
            // Names and descriptions are compared as string values, and two nulls count as equal.
            return other != null
                && other.ConfigIndex == ConfigIndex
                && other.Name == Name
                && other.Description == Description
                && other.PacketFormat == PacketFormat;
        }

        public override bool Equals(object other)
        {
            return Equals(other as ClassMapInfo);
        }

        public override int GetHashCode()
        {
            // Uses only ConfigIndex, which equal instances always share, so it agrees with Equals;
            // class maps that differ only in name land in the same hash bucket.
            return (int)ConfigIndex;
        }
    }
}
