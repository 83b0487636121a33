/*
 * Extends the subnet client data with a mask address and the owning host's name, NetBIOS name and
 * IP address.
 */
using System.Net;
using log4net;

namespace ValteMex.IPAM.DHCP.Microsoft
{
  public class ReservationClientInfo : SubnetClientInfo
  {
    public IPAddress MaskAddress;
    public string OwnerHostName;
    public string OwnerNetBiosName;
    public IPAddress OwnerIpAddress;
  }
}
