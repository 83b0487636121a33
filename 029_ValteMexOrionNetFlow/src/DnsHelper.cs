using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using Amib.Threading;

namespace ValteMex.Orion.NetFlow
{
	// This class is based on http://msdn.microsoft.com/en-us/library/ms143998.aspx
	// with modifications to support synchronous calls as well asynchronous (we need only asynchronous result)
	// the class is also limited to lookup of IPv4 addresses, as we only need this to work for IP addresses.
	// if needed in the future to support IPv6, the original class can be used as a base, and not this one.
	public static class DnsHelper
	{
		/// <summary>
		/// Shared pool for all lookups, so at most Settings.MaxConcurrentNameResolution queries run
		/// at once and a slow name server cannot tie up unbounded threads.
		/// </summary>
		private static readonly SmartThreadPool _threadPool;
		/// <summary>
		/// Completion token handed back by the Begin methods. The wait handle is set before the
		/// callback runs, so a callback may call EndGetIPv4HostEntry without blocking.
		/// </summary>
		private class DnsHelperAsyncResult : IAsyncResult
		{
			private IPAddress _ip;
			private IPHostEntry _he;
			private readonly Object _asyncState;
			private readonly AsyncCallback _callback;
			private readonly ManualResetEvent _completeEvent = new ManualResetEvent(false);
			private Boolean _completedAsync;
			private string _ipOrHostname = string.Empty;
			private bool _useNetbios;

			internal DnsHelperAsyncResult(string ipOrHostname, AsyncCallback callback, Object asyncState, bool useNetbios)
			{
				_ipOrHostname = ipOrHostname;
				_callback = callback;
				_asyncState = asyncState;
				_useNetbios = useNetbios;
			}

			internal DnsHelperAsyncResult(IPAddress ip, AsyncCallback callback, Object asyncState, bool useNetbios)
			{
				_ip = ip;
				_callback = callback;
				_asyncState = asyncState;
				_useNetbios = useNetbios;
			}

			internal void SetComplete()
			{
				_completeEvent.Set();
				if (_callback != null)
				{
					_callback(this);
				}
			}

			internal IPAddress Ip
			{
				get { return _ip; }
				set { _ip = value; }
			}

			internal string IpOrHostname
			{
				get { return _ipOrHostname; }
				set { _ipOrHostname = value; }
			}

			internal IPHostEntry IPHostEntry
			{
				get { return _he; }
				set { _he = value; }
			}

			public Object AsyncState
			{
				get { return _asyncState; }
			}

			public WaitHandle AsyncWaitHandle
			{
				get { return _completeEvent; }
			}

			public Boolean CompletedSynchronously
			{
				// Always false, because completion happens on a pool thread and never inside the
				// Begin call.
				get { return _completedAsync; }
			}

			public Boolean IsCompleted
			{
				// A zero timeout only samples the event and never blocks the caller.
				get { return _completeEvent.WaitOne(0, false); }
			}

			internal bool UseNetbios
			{
				get { return _useNetbios; }
			}
		}
		
		//
		// DNS type code for pointer (PTR) records.
		//
		private enum QueryTypes : int
		{
			DNS_TYPE_PTR = 0x000c,
		}

		enum DNS_FREE_TYPE
		{
			DnsFreeFlat,
			DnsFreeRecordList,
			DnsFreeParsedMessageFields
		}

		//
		// DNS query options.
		//	Blocking calls can supply an optional combination of these options,
		//	by ORing them together.
		//
		[Flags]
		public enum QueryOptions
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
		/// Pointer Record
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct PtrRecord
		{
			public IntPtr pNext;
			public string pName;
			public short wType;
			public short wDataLength;
			public int flags;

			public int dwTtl;
			public int dwReserved;
			public IntPtr pHostName;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct hostent
		{
			public IntPtr h_name;
			public IntPtr h_aliases;
			public short h_addrtype;
			public short h_length;
			public IntPtr h_addr_list;
		}

		static DnsHelper()
		{
			// The values are, in order, the idle timeout in milliseconds, the maximum worker count
			// and the minimum worker count.
			_threadPool = new SmartThreadPool(2000, Settings.MaxConcurrentNameResolution, 1);
			_threadPool.OnThreadInitialization +=
				delegate
					{
						Netflow.Common.LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);
					};
		}

		public static IAsyncResult BeginGetIPv4HostEntry(IPAddress address, AsyncCallback callback, Object asyncState, bool useNetbios)
		{
			var result = new DnsHelperAsyncResult(address, callback, asyncState, useNetbios);
			// Both overloads return at once. The lookup and the callback run later on a pool
			// thread.
			_threadPool.QueueWorkItem((DnsHelperAsyncResult r) => StartDnsQuery(r), result);
			return result;
		}

		public static IAsyncResult BeginGetIPv4HostEntry(string hostnameOrIP, AsyncCallback callback, Object asyncState, bool useNetbios)
		{
			var result = new DnsHelperAsyncResult(hostnameOrIP, callback, asyncState, useNetbios);
			_threadPool.QueueWorkItem((DnsHelperAsyncResult r) => StartDnsQuery(r), result);
			return result;
		}

		/// <summary>
		/// Blocks until the worker finishes. The result is null when the lookup threw, or when
		/// neither an address nor a non-empty name was given.
		/// </summary>
		public static IPHostEntry EndGetIPv4HostEntry(IAsyncResult handle)
		{
			var result = handle as DnsHelperAsyncResult;
			if (result == null)
			{
				throw new ArgumentException("handle is either null or not a DnsHelperAsyncResult");
			}
			// wait for the operation to complete
			result.AsyncWaitHandle.WaitOne();

			return result.IPHostEntry;
		}

		private static void StartDnsQuery(Object context)
		{
			var result = context as DnsHelperAsyncResult;
			if (result == null)
			{
				throw new ArgumentException("context is either null or not a DnsHelperAsyncResult");
			}

			// determine if we're work with string or IP address (it's a bit faster to use the right overload)
			if (result.Ip == null && !String.IsNullOrEmpty(result.IpOrHostname)) // we're dealing with hostname
			{
				try
				{
					result.IPHostEntry = GetIPv4HostEntry(result.IpOrHostname, result.UseNetbios);
				}
				catch (Exception)
				{
					// ignore it, ip host entry will be null
				}
			}
			else if (result.Ip != null) // we're dealing with an ip address
			{
				try
				{
					result.IPHostEntry = GetIPv4HostEntry(result.Ip, result.UseNetbios);
				}
				catch (Exception)
				{
					// ignore it, ip host entry will be null
				}
			}

			// This runs even when no lookup was attempted, which releases any waiter with a null
			// entry.
			result.SetComplete();
		}

		/// <summary>
		/// Resolve the IP address to hostname
		/// </summary>
		/// <param name="address">IPv4 address to resolve</param>
		/// <param name="useNetbios">Should the function resolve the hostname using netbios instead of reverse lookup (DNS)</param>
		/// <returns>The resolved hostname from the IP address.</returns>
		public static IPHostEntry GetIPv4HostEntry(IPAddress address, bool useNetbios)
		{
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}

			if (address.AddressFamily != AddressFamily.InterNetwork)
			{
				throw new ArgumentException("Please use Dns.GetHostEntry() for IPv6 addresses.");
			}

			// Determine if 'address' is equal to Any.  This is represented by either
			// 0.0.0.0 or Any (anything else is disallowed).
			if (address.Equals(IPAddress.Any))
			{
				throw new ArgumentException("address cannot be IPAddress.Any");
			}

			IPHostEntry hostEntry;
			if (useNetbios)
			{
				hostEntry = InternalGetHostByAddress(address);
			}
			else
			{
				hostEntry = new IPHostEntry();
				hostEntry.HostName = ReverseLookup(address);
				if (String.IsNullOrEmpty(hostEntry.HostName))
				{
					hostEntry.HostName = address.ToString();
				}
				hostEntry.Aliases = new string[0];
				hostEntry.AddressList = new[] {address};
			}
			return hostEntry;
		}

		/// <summary>
		/// Resolve the hostname or IP address to a host entry
		/// </summary>
		/// <param name="hostNameOrAddress">Hostname or IPv4 dotted format address to resolve</param>
		/// <param name="useNetbios">Should the function resolve the hostname using netbios instead of reverse lookup (DNS)</param>
		/// <returns>The resolved host entry.</returns>
		public static IPHostEntry GetIPv4HostEntry(string hostNameOrAddress, bool useNetbios)
		{
			if (hostNameOrAddress == null)
			{
				throw new ArgumentNullException("hostNameOrAddress");
			}

			IPAddress address;
			if (IPAddress.TryParse(hostNameOrAddress, out address))
			{
				// User is doing the reverse of what usually happens - we have an IP address and we would like its hostname.
				return GetIPv4HostEntry(address, useNetbios);
			}
			else
			{
				// Not an IP address, assume its hostname and proceed.
				return InternalGetHostByName(hostNameOrAddress);
			}
		}

		[DllImport("ws2_32.dll", SetLastError = true)]
		internal static extern IntPtr gethostbyname([In] string host);

		[DllImport("ws2_32.dll", SetLastError = true)]
		internal static extern IntPtr gethostbyaddr([In] ref int addr, [In] int len, [In] ProtocolFamily type);

		[DllImport("ws2_32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
		internal static extern SocketError getnameinfo([In] byte[] sa, [In] int salen, [In, Out] StringBuilder host, [In] int hostlen, [In, Out] StringBuilder serv, [In] int servlen, [In] int flags);

		private static IPHostEntry InternalGetHostByName(string hostName)
		{
			IPHostEntry hostEntry = null;

			// A longer name is rejected before the native call, which is given the string as-is.
			if (hostName.Length > 126)
				throw new ArgumentOutOfRangeException("String hostname too long");

			var nativePointer = gethostbyname(hostName);
			if (nativePointer == IntPtr.Zero)
			{
				IPAddress address;
				if (IPAddress.TryParse(hostName, out address))
				{
					// We got some dotted format address that parsed but was not resolved, so we create a fake IPHostEntry.
					hostEntry = new IPHostEntry();
					hostEntry.HostName = address.ToString();
					hostEntry.Aliases = new string[0];
					hostEntry.AddressList = new[] {address};
					return hostEntry;
				}
				else
				{
					// Host not found, throw exception:
					throw new SocketException();
				}
			}
			else
			{
				hostEntry = NativeToHostEntry(nativePointer);
			}

			return hostEntry;
		}

		private static IPHostEntry InternalGetHostByAddress(IPAddress address)
		{
			IPHostEntry hostEntry = null;


			if (address.AddressFamily == AddressFamily.InterNetworkV6)
			{
				throw new ArgumentException("Unsupported Protocol");
			}

			// GetAddressBytes is in network order, and the API reads the int back in that same
			// byte layout, so no byte swap is needed.
			var intAddr = BitConverter.ToInt32(address.GetAddressBytes(), 0);

			var nativePointer = gethostbyaddr(ref intAddr, Marshal.SizeOf(typeof (int)), ProtocolFamily.InterNetwork);

			// A failed reverse lookup is not an error here. The caller gets an entry whose name is
			// the dotted address.
			if (nativePointer != IntPtr.Zero)
				return NativeToHostEntry(nativePointer);
			if (hostEntry == null)
			{
				hostEntry = new IPHostEntry();
				try
				{
					hostEntry.HostName = address.ToString();
					hostEntry.Aliases = new string[0];
					hostEntry.AddressList = new[] {address};
				}
				catch
				{
					throw new SocketException();
				}
			}

			return hostEntry;
		}

		/// <summary>
		/// Only h_name is copied, so Aliases and AddressList stay unset on entries built from
		/// native results. The hostent memory belongs to Winsock and is not freed here.
		/// </summary>
		private static IPHostEntry NativeToHostEntry(IntPtr nativePointer)
		{
			// marshal pointer to struct

			var hostent = (hostent) Marshal.PtrToStructure(nativePointer, typeof (hostent));
			var entry = new IPHostEntry();

			if (hostent.h_name != IntPtr.Zero)
			{
				entry.HostName = Marshal.PtrToStringAnsi(hostent.h_name);
			}

			return entry;
		}

		/// <summary>
		/// Reverse DNS lookup of specified address
		/// </summary>
		/// <param name="ipAddressString">IP address in string base dotted format</param>
		/// <returns>Resolved hostname (empty if didn't resolve)</returns>
		public static string ReverseLookup(string ipAddressString)
		{
			IPAddress iPAddress;
			if (!IPAddress.TryParse(ipAddressString, out iPAddress))
			{
				// An unparsable input gives an empty string rather than an exception.
				return "";
			}
			return ReverseLookup(iPAddress);
		}

		/// <summary>
		/// Simple case of calling ReverseLookup() with minimal options.  
		/// Defaults to QueryOptions.DNS_QUERY_BYPASS_CACHE.
		/// </summary>
		public static string ReverseLookup(IPAddress address)
		{
			return ReverseLookup(address, QueryOptions.DNS_QUERY_BYPASS_CACHE);
		}

		/// <summary>
		/// Performs DNS reverse lookup of specified IP address
		/// </summary>
		/// <param name="address">IPAddress to find name for</param>
		/// <param name="opt">QueryOptions to tweak query behavior</param>
		public static string ReverseLookup(IPAddress address, QueryOptions opt)
		{
			//Only supported on Win32NT (2k over)
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				throw new NotSupportedException();
			}

			if (address == null)
			{
				throw new ArgumentNullException("address");
			}

			string strHostName = "";

			string strIP = IPAddressToDnsName(address);
			IntPtr pQueryResults = IntPtr.Zero;

			try
			{
				// A zero return means success. The results pointer is still checked because the
				// free in the finally block runs whether or not a record came back.
				if (0 == DnsQuery(ref strIP, QueryTypes.DNS_TYPE_PTR, opt, 0, ref pQueryResults, 0)
				    && !pQueryResults.Equals(IntPtr.Zero))
				{
					// Only the first record in the returned list is read, so one name comes back
					// even when several PTR records exist.
					PtrRecord ptrRecord = (PtrRecord) Marshal.PtrToStructure(pQueryResults, typeof (PtrRecord));
					strHostName = Marshal.PtrToStringAuto(ptrRecord.pHostName);
				}
			}
			finally
			{
				DnsRecordListFree(pQueryResults, DNS_FREE_TYPE.DnsFreeRecordList);
			}
			return strHostName;
		}

		// Translate dotted ip address to arpa encoded in-addr.arpa domain			
		private static string IPAddressToDnsName(IPAddress ipAddress)
		{
			byte[] bytes = ipAddress.GetAddressBytes();
			return String.Format("{0}.{1}.{2}.{3}.in-addr.arpa", bytes[3], bytes[2], bytes[1], bytes[0]);
		}

		[DllImport("dnsapi", EntryPoint = "DnsQuery_W", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
		private static extern int DnsQuery(
			[MarshalAs(UnmanagedType.VBByRefStr)] ref String pszName,
			QueryTypes wType,
			QueryOptions options,
			int aipServers,
			ref IntPtr ppQueryResults,
			int pReserved);

		[DllImport("dnsapi", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern void DnsRecordListFree(IntPtr pRecordList, DNS_FREE_TYPE FreeType);
	}
}
