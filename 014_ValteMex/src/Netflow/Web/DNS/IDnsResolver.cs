/*
 * Declares resolving an IP address string, reporting success as a bool and the answer through an
 * out result.
 */
using System;
namespace ValteMex.Netflow.Web.DNS
{
	public interface IDnsResolver
	{
		bool Resolve(String ipAddress, out IDnsResult result);
	}
}
