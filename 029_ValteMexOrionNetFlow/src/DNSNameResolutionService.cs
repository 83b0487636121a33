/*
 * Resolves an IP address to a host name through DnsHelper's IPv4 begin/end pair; End must receive
 * Begin's IAsyncResult, and gives an empty string rather than null when no host entry comes back.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
	internal class DNSNameResolutionService : INameResolutionService
	{
		public IAsyncResult BeginResolveIpAddress(string ipAddress, AsyncCallback asyncCallback, object stateObject,
		                                          bool useNetbios)
		{
			return DnsHelper.BeginGetIPv4HostEntry(ipAddress, asyncCallback, stateObject, useNetbios);
		}

		public string EndResolveIpAddress(IAsyncResult asyncResult)
		{
			var hostEntry = DnsHelper.EndGetIPv4HostEntry(asyncResult);
			if (null != hostEntry)
				return hostEntry.HostName;

			return string.Empty;
		}
	}
}
