/*
 * Lists the kinds of host address a client can give, each serialized under its lowercase contract
 * name; None is what a new HostAddress holds.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="addressType", Namespace="http://schemas.valtemex.com/2008/03/jobengine")]
	public enum AddressType
	{
		[EnumMember(Value="none")]
		None,
		[EnumMember(Value="dnsHostName")]
		DnsHostName,
		[EnumMember(Value="dnsFullyQualified")]
		DnsFullyQualified,
		[EnumMember(Value="netbiosComputerName")]
		NetBiosComputerName,
		[EnumMember(Value="ipv4")]
		IPV4,
		[EnumMember(Value="ipv6")]
		IPV6,
	}
}
