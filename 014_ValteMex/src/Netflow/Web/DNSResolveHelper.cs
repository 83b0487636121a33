using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Runtime.InteropServices;

namespace ValteMex.Netflow.Web
{
	/// <summary>
	/// Wrap Win32 functions needed for resolving IP address to DNS name, including NetBIOS fetching
	/// </summary>
	public class DNSResolveHelper
	{
		#region module functions

		#region Helper Structures

		/// <summary>
		/// The layout must match the native hostent for PtrToStructure to read it correctly.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct hostent
		{
			public IntPtr h_name;
			public IntPtr h_aliases;

			[MarshalAs(UnmanagedType.I2)]
			public short h_addrtype;

			[MarshalAs(UnmanagedType.I2)]
			public short h_length;

			public IntPtr h_addr_list;
		}

		/// <summary>
		/// DNS_FREE_TYPE: set to indicate what type of memory to free.
		/// </summary>
		private enum DNS_FREE_TYPE
		{
			DnsFreeFlatDnsFreeFlatThe = 0,
			DnsFreeRecordList = 1,
			DnsFreeParsedMessageFields = 2
		}

		/// <summary>
		/// struct DNS_PTR_DATA: structure to hold DNS PTR record data
		/// </summary>
		private struct PtrRecord
		{
			public IntPtr pNext;    // Pointer to the next DNS record, if any.
			public string pName;    // Pointer to a string describing the record type.
			public short wType;     // Record type.
			public short wDataLength;   // 8 bytes for ptr record.
			public int flags;       // Flags; type specific.
			public int dwTtl;       // Time to live, in seconds.
			public int dwReserved;  // Must be 0
			public IntPtr pHostName;    // FQDN
		}

		/// <summary>
		/// Specifies DNS options to use for the query.If values are not specified, default value is DNS_QUERY_STANDARD option.
		/// </summary>
		[Flags]
		private enum QueryOptions
		{
			DNS_QUERY_ACCEPT_TRUNCATED_RESPONSE = 0x00000001,
			DNS_QUERY_BYPASS_CACHE = 0x00000008,
			DNS_QUERY_DONT_RESET_TTL_VALUES = 0x00100000,
			DNS_QUERY_NO_HOSTS_FILE = 0x00000040,
			DNS_QUERY_NO_LOCAL_NAME = 0x00000020,
			DNS_QUERY_NO_NETBT = 0x00000080,
			DNS_QUERY_NO_RECURSION = 0x00000004,
			DNS_QUERY_NO_WIRE_QUERY = 0x00000010,
			DNS_QUERY_RESERVED = unchecked((int)0xff000000),
			DNS_QUERY_RETURN_MESSAGE = 0x00000200,
			DNS_QUERY_STANDARD = 0x00000000,
			DNS_QUERY_TREAT_AS_FQDN = 0x00001000,
			DNS_QUERY_USE_TCP_ONLY = 0x00000002,
			DNS_QUERY_WIRE_ONLY = 0x00000100
		}

		/// <summary>
		/// Specifies the RR type of the query
		/// </summary>
		private enum QueryTypes
		{
			DNS_TYPE_PTR = 0x000c
		}
		#endregion

		#region PInvoke functions
		// Native Win32 gethostbyaddr and gethostbyname functions (Win2k and predecessors)
		// Note that WS2_32 VersionInfo.OriginalFilename is "ws2_32n.dll" although name is ws2_32.dll
		[DllImport("ws2_32.dll", SetLastError = true)]
		internal static extern IntPtr gethostbyaddr([In] ref int addr, [In] int len, [In] ProtocolFamily type);

		[DllImport("ws2_32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
		internal static extern IntPtr gethostbyname([In] string host);

		[DllImport("ws2_32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
		internal static extern SocketError getnameinfo(
			  [In] byte[] sa,       // socket address, not IntPtr since we allocate this
			  [In] int salen,       // socket address length, dito
			  [In, Out] StringBuilder host,   // length is NI_MAXHOST
			  [In] int hostlen,     // always NI_MAXHOST
			  [In, Out] StringBuilder serv,   // length is NI_MAXSERV
			  [In] int servlen,     // always NI_MAXSERV
			  [In] int flags);      // NameInfoFlags

		// Native Win32 functions introduced after Win2k
		[DllImport("dnsapi", EntryPoint = "DnsQuery_W", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
		private static extern int DnsQuery(
			 [MarshalAs(UnmanagedType.VBByRefStr)]ref string pszName,
			 QueryTypes wType,
			 QueryOptions options,
			 int aipServers,
			 ref IntPtr ppQueryResults,
			 int pReserved);

		[DllImport("dnsapi", CharSet = CharSet.Auto, SetLastError = true)]
		static extern void DnsRecordListFree(IntPtr pRecordList, DNS_FREE_TYPE FreeType);
		#endregion PInvoke functions
		#endregion

		/// <summary>
		/// Gets DNS host information.
		/// </summary>
		/// <param name="hostNameOrAddress">The host name or an IP address.</param>
		/// <returns>
		/// An <see cref="T:System.Net.IPHostEntry"></see> instance that contains address information about the host specified in hostNameOrAddress.
		/// </returns>
		/// <exception cref="T:System.Net.Sockets.SocketException">An error is encountered when resolving hostNameOrAddress.</exception>
		/// <exception cref="T:System.ArgumentNullException">hostNameOrAddress is null. </exception>
		/// <exception cref="T:System.ArgumentException">hostNameOrAddress is 0.0.0.0 or an IPv6 address.</exception>
		public static IPHostEntry GetIPv4HostEntry(string hostNameOrAddress, bool useNetBios)
		{
			// IP strings are resolved by reverse lookup; anything else is treated as a name and
			// resolved forward.
			if (hostNameOrAddress == null)
			{
				throw new ArgumentNullException("hostNameOrAddress");
			}
			IPAddress address;
			IPHostEntry IPhostEntry;
			if (IPAddress.TryParse(hostNameOrAddress, out address))
			{
				if (address.Equals(IPAddress.Any) || address.AddressFamily == AddressFamily.InterNetworkV6) // skip 0.0.0.0 and IPv6
				{
					throw new ArgumentException("Invalid IP Address");
				}
                
                // NetBIOS mode
                if (useNetBios == true)
				{
                    IPhostEntry = InternalGetHostByAddress(address);
				}
                // DNS mode
                else 
				{
                    IPhostEntry = new IPHostEntry();
                    IPhostEntry.HostName = ReverseLookup(address);
					// An empty DNS answer falls back to the dotted IP text, so HostName is never
					// empty in this branch.
					if(string.IsNullOrEmpty(IPhostEntry.HostName))
					{
						IPhostEntry.HostName = address.ToString();
					}
                    IPhostEntry.Aliases = new string[] { };
                    IPhostEntry.AddressList = new IPAddress[] { address };
                }
			}
			else
			{
				IPhostEntry = InternalGetHostByName(hostNameOrAddress);
			}
			return IPhostEntry;
		}

		#region Naive Win32 GetHostEntry functions
		private static IPHostEntry InternalGetHostByName(string hostName)
		{
			// Names longer than 126 characters are rejected before they reach gethostbyname.
			if (hostName.Length > 126)
			{
				throw new ArgumentOutOfRangeException("String hostname too long");
			}

			IPHostEntry ipHostInfo;

			IntPtr h = gethostbyname(hostName);
			if (h == IntPtr.Zero)
			{
				IPAddress address;
				if (!IPAddress.TryParse(hostName, out address))
				{
					// we don't want to return the errno on systems where GetLastWin32Error has null implementation
					// since it would most likely result in returning inaccurate error code
					throw new SocketException();
				}

				// didn't find the host, but the string is a valid ip address
				ipHostInfo = new IPHostEntry();

				// To avoid a reverse DNS lookup, return the passed-in IP address as the hostname.
				ipHostInfo.HostName = address.ToString();
				ipHostInfo.Aliases = new string[] { };
				ipHostInfo.AddressList = new IPAddress[] { address };
				return ipHostInfo;
			}

			// Only HostName is filled in; Aliases and AddressList are left unset.
			ipHostInfo = NativeToHostEntry(h);

			return ipHostInfo;
		}

		private static IPHostEntry InternalGetHostByAddress(IPAddress address)
		{
			IPHostEntry ipHostInfo;

			if (address.AddressFamily == AddressFamily.InterNetworkV6)
			{
				throw new ArgumentException("Unsupported Protocol");
			}

			// The address bytes are kept in network order, which is what gethostbyaddr expects.
			int temp_address = BitConverter.ToInt32(address.GetAddressBytes(), 0);
			IntPtr h = gethostbyaddr(ref temp_address, Marshal.SizeOf(typeof(Int32)), ProtocolFamily.InterNetwork);

			if (h != IntPtr.Zero)
			{
				// The selected address family is irrelevant because one can only query the hostname for the given address.
				ipHostInfo = NativeToHostEntry(h);
				return ipHostInfo;
			}

			ipHostInfo = new IPHostEntry();

			try
			{
				// didn't find the address, but the ipaddress is a valid ip address
				// To avoid a reverse DNS lookup, return the passed-in IP address as the hostname.
				ipHostInfo.HostName = address.ToString();
				ipHostInfo.Aliases = new string[] { };
				ipHostInfo.AddressList = new IPAddress[] { address };
			}
			catch
			{
				// we don't want to return the errno on systems where GetLastWin32Error has null implementation
				// since it would most likely result in returning inaccurate error code
				throw new SocketException();
			}
			return ipHostInfo;
		}

		/// <summary>
		/// Copies only h_name; it stays null when the native name pointer is null.
		/// </summary>
		private static IPHostEntry NativeToHostEntry(IntPtr nativePointer)
		{
			//
			// marshal pointer to struct
			//
			hostent station = (hostent)Marshal.PtrToStructure(nativePointer, typeof(hostent));
			IPHostEntry ipHostInfo = new IPHostEntry();

			if (station.h_name != IntPtr.Zero)
			{
				ipHostInfo.HostName = Marshal.PtrToStringAnsi(station.h_name);
			}


			return ipHostInfo;
		}
		#endregion

		#region DNS reverse lookup
		// like DNS.GetHostByAddress
		// In .NET 1.1, GetHostByAddress is static and it can block up to 60s if DNS is not available
		// we need async mode OR to timeout it earlier!
		// http://blogs.msdn.com/ncl/archive/2008/05/12/getaddrinfo-can-block-up-to-60s.aspx
		public static string ReverseLookup(string ipAddressString)
		{
			IPAddress ipAddress;
			if (!IPAddress.TryParse(ipAddressString, out ipAddress))
			{
				// Unparsable input returns an empty string instead of throwing.
				return "";
			}
			return ReverseLookup(ipAddress);
		}

		public static string ReverseLookup(IPAddress address)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				throw new NotSupportedException();
			}
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}

			string sHostName = "";

			string sDNSName = IPAddressToDnsName(address);
			IntPtr pReturnedDNSRecordList = new IntPtr();
			try
			{
				// Bypasses the resolver cache, so every call goes out to the network.
				int result = DnsQuery(ref sDNSName, QueryTypes.DNS_TYPE_PTR, QueryOptions.DNS_QUERY_BYPASS_CACHE, 0, ref pReturnedDNSRecordList, 0);
				if (result == 0 && !pReturnedDNSRecordList.Equals(IntPtr.Zero)) // success!
				{
					PtrRecord prRecord = (PtrRecord) Marshal.PtrToStructure(pReturnedDNSRecordList, typeof (PtrRecord));
					sHostName = Marshal.PtrToStringAuto(prRecord.pHostName);
				}
			}
				// don't catch DllNotFoundException - it's a bug
			finally
			{
				// Runs even on failure so that any record list returned is released.
				DnsRecordListFree(pReturnedDNSRecordList, DNS_FREE_TYPE.DnsFreeRecordList);
			}

			return sHostName;
		}

		// "35.2.168.192.in-addr.arpa"
		static string IPAddressToDnsName(IPAddress ipAddress)
		{
			byte[] queryIpAddress = ipAddress.GetAddressBytes();
			return string.Format("{0}.{1}.{2}.{3}.in-addr.arpa", queryIpAddress[3], queryIpAddress[2], queryIpAddress[1], queryIpAddress[0]);
			}
		#endregion
	}
}
