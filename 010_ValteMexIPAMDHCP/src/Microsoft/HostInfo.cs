/*
 * Holds a host's name, IP address and NetBIOS name as public fields.
 */
using System.Net;
using log4net;

namespace ValteMex.IPAM.DHCP.Microsoft
{
  public class HostInfo
  {
    public string HostName;
    public IPAddress IpAddress;
    public string NetBiosName;
  }
}
