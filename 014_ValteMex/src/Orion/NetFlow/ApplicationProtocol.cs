/*
 * Flags enum for application transport protocols. Both is TCP | UDP, value 3, so a test (p & TCP)
 * != 0 holds for TCP and for Both.
 */
using System;
using System.ComponentModel;

namespace ValteMex.Orion.NetFlow
{
	[Flags()]
	public enum ApplicationProtocol
	{
		[Description("None")]
		None = 0x0000,

		[Description("TCP")]
		TCP = 0x0001,

		[Description("UDP")]
		UDP = 0x0002,

		[Description("TCP,UDP")]
		Both = TCP | UDP
	}
}
