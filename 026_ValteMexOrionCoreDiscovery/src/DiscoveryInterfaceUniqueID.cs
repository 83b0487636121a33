/*
 * Value key for matching discovered interfaces. Two keys match when MAC, description and type are
 * equal and the names agree, where an empty name can stand in for another name under the rules in
 * Equals. The == and != operators only forward to Equals.
 */
namespace ValteMex.Orion.Core.Discovery
{
    /// <summary>
    /// Identifies a discovered interface by its MAC, description, type and name.
    /// </summary>
    public struct DiscoveryInterfaceUniqueID
    {
        public readonly string Mac;
        public readonly string Description;
        public readonly int Type;
        public readonly string Name;
        public readonly bool IsItManagedInterface;

        public DiscoveryInterfaceUniqueID(string mac, string description, int type, string name, bool isItManagedInterface)
        {
            Mac = mac;
            Description = description;
            Type = type;
            Name = name;
            IsItManagedInterface = isItManagedInterface;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is DiscoveryInterfaceUniqueID))
                return false;

            var other = (DiscoveryInterfaceUniqueID)obj;
            if (Mac != other.Mac || Description != other.Description || Type != other.Type)
                return false;

            if (Name == other.Name)
                return true;

            // When the names differ and both flags match, or this key is not managed, the result
            // is true only if this name is empty. When only this key is managed, it is true only
            // if the other name is empty. For example, managed "eth0" against unmanaged "" is
            // equal.
            if (IsItManagedInterface == other.IsItManagedInterface || !IsItManagedInterface)
                return string.IsNullOrEmpty(Name);

            return string.IsNullOrEmpty(other.Name);
        }

        public static bool operator ==(DiscoveryInterfaceUniqueID a, DiscoveryInterfaceUniqueID b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(DiscoveryInterfaceUniqueID a, DiscoveryInterfaceUniqueID b)
        {
            return !a.Equals(b);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
