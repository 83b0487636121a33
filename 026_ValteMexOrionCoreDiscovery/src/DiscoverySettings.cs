/*
 * Fixed timeouts for discovery searches and SNMP, plus the one-hour age limit and cleanup interval
 * for cached one-time job results.
 */
using System;

namespace ValteMex.Orion.Core.Discovery
{
	public static class DiscoverySettings
	{
		public static readonly TimeSpan DefaultSearchTimeout = TimeSpan.FromSeconds(4.0);

		public static readonly TimeSpan DefaultSnmpTimeout = TimeSpan.FromSeconds(5.0);

		public static readonly TimeSpan OneTimeJobResultMaximalAge = TimeSpan.FromMinutes(60.0);

		public static readonly TimeSpan OneTimeJobResultClearInetrval = TimeSpan.FromMinutes(60.0);
	}
}
