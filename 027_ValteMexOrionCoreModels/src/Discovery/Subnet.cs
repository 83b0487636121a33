using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using ValteMex.Common.Net;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Core.Models.Discovery
{
  [Serializable]
  [DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "Subnet")]
  public class Subnet 
  {
    /// <summary>
    /// Only these three fields are serialized; the cached ID and class fields are rebuilt lazily
    /// after deserialization.
    /// </summary>
    [DataMember(Name = "SubnetIP", Order = 1)]private string subnetIP;
    [DataMember(Name = "SubnetMask", Order = 1)]private string subnetMask;
    [DataMember(Name = "Selected", Order = 1)]private bool selected;

    private ulong subnetID;
    private uint subnetClassID;
    private string subnetClass;

    public Subnet()
    {
    }

    public Subnet(string subnetIP, string subnetMask)
    {
      // normalize IP addresses
      subnetIP = HostHelper.NormalizeIPAddress(subnetIP);
      subnetMask = HostHelper.NormalizeIPAddress(subnetMask);

      // we need subnet, not an host ... let mask it
      uint ipLong = HostHelper.ConvertIPAddressToLong(subnetIP);
      uint maskLong = HostHelper.ConvertIPAddressToLong(subnetMask);
      ipLong &= maskLong;

      this.subnetIP = HostHelper.ConvertLongToIPAddress(ipLong);
      this.subnetMask = HostHelper.ConvertLongToIPAddress(maskLong);
      
      Selected = true;
      
      // Runs eagerly so a class D or E address throws here rather than on first SubnetClass read.
      CalculateSubnet();
    }

    public Subnet(string subnetIP, string subnetMask, bool selected)
      : this(subnetIP, subnetMask)
    {
      // Runs after the chained constructor, overriding its default of true.
      Selected = selected;
    }

    public string SubnetIP
    {
      get { return subnetIP; }
      // Clears the cached ID and class so they are rebuilt from the new address.
      set { subnetIP = value; subnetClass = null; subnetClassID = 0; subnetID = 0; }
    }

    public string SubnetMask
    {
      get { return subnetMask; }
      set { subnetMask = value; }
    }

    public bool Selected
    {
      get { return selected; }
      set { selected = value; }
    }

    /// <summary>
    /// Gets a subnet class as string.  For example, 10.0.0.0 is class "A Sumbnet (10.0.0.0/8)",
    /// but 10.10.10.0 is class "C Subnet (10.10.10.0/24)".
    /// </summary>
    /// <value>The subnet class.</value>
    public String SubnetClass
    {
      get
      {
        // Should this Subnet ever change its IP, we must recalculate the cache fields too.
        if (String.IsNullOrEmpty(subnetClass))
        {
          CalculateSubnet();
        }

        return subnetClass;
      }
    }

    /// <summary>
    /// Gets subnet class ID as unsigned integer.  This is an (Subnet.SubnetId) bitand (Subnet subnet class mask).
    /// </summary>
    /// <value>The subnet class ID.</value>
    public uint SubnetClassID
    {
      get
      {
        // Should this Subnet ever change its IP, we must recalculate the cache fields too.
        if (String.IsNullOrEmpty(subnetClass))
        {
          CalculateSubnet();
        }

        return subnetClassID;
      }
    }

    /// <summary>
    /// Gets subnet ID as unsigned long (64bit number).  First 32 bits are subnet ID, last 32 bits are subnet mask.
    /// </summary>
    /// <value>The subnet ID.</value>      
    public ulong SubnetID
    {
      get
      {
        if (subnetID == 0)
        {
          uint ipLong = HostHelper.ConvertIPAddressToLong(SubnetIP);
          uint maskLong = HostHelper.ConvertIPAddressToLong(SubnetMask);

          subnetID = ((ulong)ipLong << 32) + maskLong;
        }
        return subnetID;
      }
    }

    /// <summary>
    /// Compares specified subnet.
    /// </summary>
    /// <param name="obj">The obj.</param>
    /// <returns>true, if IP and subnet masl are same (in terms of "same" string), otherwise false</returns>
    public bool Equals(Subnet obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Compares strings, so two spellings of one address are unequal unless both came through the
      // normalizing constructor.
      return Equals(obj.SubnetIP, SubnetIP) && Equals(obj.SubnetMask, SubnetMask);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != typeof(Subnet)) return false;
      return Equals((Subnet)obj);
    }

    public override int GetHashCode()
    {
      unchecked
      {
        // 397 is an odd multiplier that spreads the two string hashes before XOR.
        return ((SubnetIP != null ? SubnetIP.GetHashCode() : 0) * 397) ^ (SubnetMask != null ? SubnetMask.GetHashCode() : 0);
      }
    }

    /// <summary>
    /// Classful rule from the leading bits: 0 gives A (/8), 10 gives B (/16), 110 gives C (/24);
    /// anything else returns null with mask 0.
    /// </summary>
    public static string GetSubnetClass(string ip, out uint mask)
    {
      mask = 0;

      uint ipL = HostHelper.ConvertIPAddressToLong(ip);
      if ((ipL & 0x80000000) == 0)
      {
        mask = 0xff000000;
        return "A";
      }
      if ((ipL & 0x40000000) == 0)
      {
        mask = 0xffff0000;
        return "B";
      }
      if ((ipL & 0x20000000) == 0)
      {
        mask = 0xffffff00;
        return "C";
      }

      return null;
    }

    /// <summary>
    /// Calculates the subnet class ID, subnet class and Subnet ID.
    /// </summary>
    private void CalculateSubnet()
    {
      uint mask;
      string ip = this.SubnetIP;
      uint l = HostHelper.ConvertIPAddressToLong(ip);

      string subnetClassLetter = Subnet.GetSubnetClass(ip, out mask);
      if (subnetClassLetter == null)
      {
        // Class D and E addresses have no classful subnet.
        throw new ArgumentOutOfRangeException("subnet class");
      }

      subnetClassID = l & mask;
      subnetClass = String.Format(Resources.WEBCODE_VB0_2, subnetClassLetter,
        HostHelper.ConvertLongToIPAddress(subnetClassID), HostHelper.ConvertLongToIPAddress(mask));
    }

    /// <summary>
    /// Returns true if address is in current subnet
    /// </summary>
    /// <param name="ipAddress">IP address to test</param>
    /// <returns>Returns true if address is in current subnet, false otherwise</returns>
    public bool AdressInSubnet(IPAddress ipAddress)
    {
      if (ipAddress == null)
      {
        throw new ArgumentNullException("ipAddress");
      }

      if (ipAddress.AddressFamily != AddressFamily.InterNetwork)
      {
        // The uint conversion holds only 32-bit addresses.
        throw new ArgumentException("ipAddress is not valid IPv4 address");
      }

      uint currentSubnetIP = HostHelper.ConvertIPAddressToLong(SubnetIP);
      uint currentSubnetMask = HostHelper.ConvertIPAddressToLong(SubnetMask);
      uint ip = HostHelper.ConvertIPAddressToLong(ipAddress.ToString());

      // Assumes SubnetIP is already masked, as the main constructor ensures.
      return (ip & currentSubnetMask) == currentSubnetIP;
    }   
  }
}
