using System;
using System.Collections;
using System.Configuration;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow.Workflow;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
	/// <summary>
	/// An enhanced class used to receive flow packets.
	/// </summary>
	internal class PacketListener
	{
		private static readonly Log _log = new Log();
		private IPAddress _ipAddress;
		private ushort _port;
		private Thread _flowListenerThread;
		private readonly EventDuplicationController _queueWarning = new EventDuplicationController(TimeSpan.FromMinutes(3));
		private readonly EventDuplicationController _packetDropWarning = new EventDuplicationController(TimeSpan.FromMinutes(30));
		private readonly ManualResetEvent _shutdownEvent = new ManualResetEvent(false);
		private readonly long _maxPacketQueueSize;
		private const int MEGA_MULTIPLICATOR = 1024 * 1024;
		private const int KILO_MULTIPLICATOR = 1024;
		
		/// <summary>
		/// Used to notify of receiving a packet
		/// </summary>
		public event PacketReceivedEventHandler PacketReceived;

		/// <summary>
		/// Used to notify of a critical error in the packet listener.
		/// </summary>
		public event ReceiverExceptionEventHandler CriticalError;

		private readonly INetFlowPacketWorkflowManager _workflow;
		private readonly IPacketEventHandler _packetEventHandler;
		private Socket _socket;
		private volatile bool _shuttingdown;
		private readonly IBufferMemoryPoolManager _memoryPool;

		public ManualResetEvent ShuttingDown { get { return _shutdownEvent; } }

		/// <summary>
		/// The IP address to bind to. <c>null</c> binds to any local IP address.
		/// </summary>
		public IPAddress IPAddress
		{
			get { return _ipAddress; }
			set { _ipAddress = value; }
		}

		/// <summary>
		/// The port to listen for connections to. <c>0</c> will listen on any available port.
		/// </summary>
		public ushort Port
		{
			get { return _port; }
			set { _port = value; }
		}

		public IBufferMemoryPoolManager MemoryPool
		{
			get
			{
				return _memoryPool;
			}
		}

		public PacketListener( IPAddress ipAddress, ushort port, INetFlowPacketWorkflowManager workflow
							  , IBufferMemoryPoolManager pool, IPacketEventHandler handler )
		{
			if( ipAddress == null )
				throw new ArgumentNullException( "ipAddress" );

			_ipAddress = ipAddress;
			_port = port;
			_maxPacketQueueSize = GetMaxPacketQueueSize();
			_packetEventHandler = handler;
			_workflow = workflow;
			_memoryPool = pool;
		}

		/// <summary>
		/// Start listening for connections. 
		/// This method starts a separate thread and returns immediately.
		/// </summary>
		public void Start()
		{
			_shuttingdown = false;
			_flowListenerThread = new Thread( ListenForPackets );
			_flowListenerThread.Name = string.Format( "Flow Listener on port {0}", _port );
			ValteMex.Netflow.Common.LocaleHelper.UseUICultureFromConfiguration( _flowListenerThread );
			_flowListenerThread.Start();
		}

		/// <summary>
		/// Asynchronously shut down the running listener thread.
		/// </summary>
		public void Shutdown()
		{
			_shuttingdown = true;
			if( _socket != null )
				_socket.Close( 1000 );
			ShuttingDown.Set();

			// only wait for the listener thread to shut down if it is running
			if( _flowListenerThread.ThreadState == ThreadState.Running )
			{
				_flowListenerThread.Join();
			}
		}

		// PINVOKE to get total physical memory on the host
		[DllImport( "kernel32.dll" )]
		public static extern int GlobalMemoryStatusEx( out MEMORYSTATUSEX stat );

		// We don't actually use most of the fields, but it ensures alignment properly.
		public struct MEMORYSTATUSEX
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public ulong ullTotalPhys;
			public ulong ullAvailPhys;
			public ulong ullTotalPageFile;
			public ulong ullAvailPageFile;
			public ulong ullTotalVirtual;
			public ulong ullAvailVirtual;
			public ulong ullAvailExtendedVirtual;
		}

		/// <summary>
		/// Receive packets from the network and queue them for pickup by the receive thread. 
		/// This method runs on its own thread.
		/// </summary>
		private void ListenForPackets()
		{
			try
			{
				InitializeSocket();
				int segmentSize = _memoryPool.SegmentSize;
				long bytesDroppedPerThreshold = 0;
				long packetsDroppedPerThreshold = 0;
				byte[] readBuffer = new byte[segmentSize];
				ArrayFragment<byte> checkoutBuffer = new ArrayFragment<byte>();
				bool isInDropState = false;
				while( true )
				{
					var endPoint = new IPEndPoint( IPAddress.Any, 0 );
					EndPoint refEndPoint = endPoint;
					var isAllocationSkipped = false;

					// Sampled once per packet, before the receive; the pool can change while
					// ReceiveFrom blocks, so the drop decision for this packet rests on usage seen
					// before it arrived.
					var used = _memoryPool.Used;
					SWPerfMonCounters.SetCounterValue( "Listener memory pool usage", used );

					byte[] buffer;
					int offset, count;
					// At or over the cap, no segment is checked out. The packet is read into the
					// private scratch buffer and discarded, so a full queue never grows the pool.
					if( _maxPacketQueueSize <= used )
					{
						buffer = readBuffer;
						count = readBuffer.Length;
						offset = 0;
						isAllocationSkipped = true;
					}
					else
					{
						checkoutBuffer = _memoryPool.Checkout();
						buffer = checkoutBuffer.Array;
						offset = checkoutBuffer.Offset;
						count = checkoutBuffer.Count;
					}

					int read;
					try
					{
						read = _socket.ReceiveFrom( buffer, offset, count, SocketFlags.None, ref refEndPoint );
					}
					catch( SocketException se )
					{
						// A checked-out segment must go back to the pool on a failed receive, or
						// it is lost for good. The scratch buffer needs no return.
						if ( isAllocationSkipped == false )
							_memoryPool.Checkin( checkoutBuffer );
						// WSAEMSGSIZE: the datagram was larger than the segment and was truncated.
						// Only this error lets the loop go on; any other socket error ends the
						// listener.
						if( se.ErrorCode == 10040 )
						{
							if ( _packetDropWarning.CanRaise() )
							{
								endPoint = (IPEndPoint) refEndPoint;
								_log.WarnFormat( "Dropping packet from {0} because size was too large.", endPoint.Address );
							}
							continue;
						}
						else
							throw;
					}

					if( isAllocationSkipped )
					{
						if( _queueWarning.CanRaise() )
						{
							if( !isInDropState )
							{
								_log.WarnFormat( "Packet queue threshold reached. Dropping packets. Memory Used: {0} KB", ( used / KILO_MULTIPLICATOR ) );
								isInDropState = true;
							}
							else
								_log.WarnFormat( "Packet queue threshold is still reached. Dropping packets. Memory Used: {0} KB, dropped so far: {1}B, {2} packets", ( used / KILO_MULTIPLICATOR ), bytesDroppedPerThreshold, packetsDroppedPerThreshold );
						}
						
						SWPerfMonCounters.IncrementCounter( "Bytes of Packets Dropped: Insufficient performance", read );
						// This adds 1 for each dropped packet.
						SWPerfMonCounters.IncrementCounter( "Packets Dropped: Insufficient performance", 1 );

						bytesDroppedPerThreshold += read;
						packetsDroppedPerThreshold ++;

						// Slows the loop while the queue is full, giving the workflow time to
						// drain the pool. Packets that arrive meanwhile wait in or overflow the
						// socket buffer.
						Thread.Sleep( 500 );
					}
					else
					{
						// The first packet queued after a drop period logs the totals and resets
						// them, so each drop period is reported on its own.
						if( isInDropState )
						{
							isInDropState = false;
							_log.Info( string.Format( "Resume receiving packets. Dropped {0}B of data, {1} packets.", bytesDroppedPerThreshold, packetsDroppedPerThreshold ) );
							bytesDroppedPerThreshold = 0;
							packetsDroppedPerThreshold = 0;
						}
						endPoint = (IPEndPoint) refEndPoint;
						var packet = new RawFlowPacket( checkoutBuffer, read, endPoint.Address );
						RaisePacketReceived( read );
						// A false result means the workflow did not take the packet, so the
						// segment goes back here. When it returns true, the workflow holds the
						// segment.
						if( ! _workflow.ProcessPacket(packet) )
						{
							_memoryPool.Checkin( checkoutBuffer );
						}
					}

				}
			}
			catch( Exception e )
			{
				// Servicing a shutdown, receive will fail so ignore this case
				if( !_shuttingdown )
				{
					_log.Error("Exception in ListenForPackets()", e);
					string message = "Critical error in NetFlow listener: " + e.Message;
					RaiseCriticalError(this, new ReceiverExceptionEventArgs(message, e));
				}
			}
			finally
			{
				try
				{
					// Make sure our socket is closed
					if( _socket != null && _socket.IsBound )
						_socket.Close();
				}
				catch( Exception e )
				{
					_log.DebugFormat("Exception caught in NetFlow listener: {0}", e.Message);
				}
			}
		}

		private void InitializeSocket()
		{
			var localEndPoint = new IPEndPoint( _ipAddress, _port );

			bool bound = false;
			int attempt = 0;
			while( !bound )
			{
				attempt++;
				try
				{
					// A new socket is made on each attempt because a failed Bind leaves the old
					// one closed.
					_socket = new Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );
					
					_socket.ReceiveBufferSize = SocketBufferSize;
					_log.InfoFormat("Receive buffer size set to {0}", _socket.ReceiveBufferSize);

					_socket.Bind( localEndPoint );
					bound = true;
					if( attempt > 1 )
					{
						// Logged only when binding worked after at least one retry, to pair with
						// the first-attempt error event.
						EventsDAL.InsertEvent( NetFlowEventType.ListenerStartError, string.Format(Netflow.Strings.Resources.NTALIBCODE_MM0_13, Port) );
					}
				}
				catch( SocketException e )
				{
					if( _socket != null )
						_socket.Close();

					string message = string.Format("Unable to start listening on configured port {0}: {1}", Port, e.Message);
					// WSAEADDRINUSE: retry every 10 seconds with no limit until the port frees up
					// or Shutdown sets the event. Any other error is raised once and ends the
					// attempts.
					if( e.ErrorCode == 10048 ) // address already in use in use
					{
						_log.WarnFormat("Unable to start listening on configured port {0}. Waiting for 10sec for the port. Attempt no. {1}", Port, attempt);
						if( attempt == 1 )
						{
							EventsDAL.InsertEvent( NetFlowEventType.ListenerStartError, string.Format( Netflow.Strings.Resources.NTALIBCODE_MM0_14, Port ) );
						}
						bound = false;
						_socket = null;
						// If Shutdown breaks the wait, the method returns with _socket null, and
						// the receive loop then fails and ends through its catch.
						if( ShuttingDown.WaitOne(10000) )
						{
							// Also reached after a non-port error; callers see only a null or
							// unbound socket, not an exception from here.
							break;
						}
					}
					else
					{
						RaiseCriticalError(this, new ReceiverExceptionEventArgs(message, e));
						break;
					}
				}
			}
		}

		/// <summary>
		/// Notifies of a critical exception in the network listener loop terminating the loop.
		/// </summary>
		/// <param name="source">Object that originated the event.</param>
		/// <param name="e">Event arguments</param>
		private void RaiseCriticalError(object source, ReceiverExceptionEventArgs e)
		{
			if( CriticalError != null )
				CriticalError( this, e );
		}

		/// <summary>
		/// Notifies that a packet has been received.
		/// </summary>
		/// <param name="read">Number of bytes received</param>
		private void RaisePacketReceived( int read )
		{
			_packetEventHandler.PacketReceived( read );
			if( PacketReceived != null )
				PacketReceived( this, new PacketReceivedEventArgs( read ) );
		}

		/// <summary>
		/// Gets the size of the socket.ReceiveBufferSize to preallocate
		/// </summary>
		public static int SocketBufferSize
		{
			get
			{
				try
				{
					Hashtable ht = (Hashtable) ConfigurationManager.GetSection( "packetListener" );

					if( ht.ContainsKey( "socketBufferSize" ) )
						return Convert.ToInt32( ht[ "socketBufferSize" ] );
				}
				catch (Exception ex)
				{
					_log.Debug("Caught exception when reading socketBufferSize setting from app.config.", ex);
				}
				// Used when the section or key is missing, or the value cannot be converted.
				return MEGA_MULTIPLICATOR; // 1 MB
			}
		}

		/// <summary>
		/// Gets the size of the packetQueueSize to preallocate
		/// </summary>
		public static long GetMaxPacketQueueSize()
		{
			try
			{
				Hashtable ht = (Hashtable) ConfigurationManager.GetSection( "memoryPool" );

				if( ht.ContainsKey( "maxPacketQueueSize" ) )
				{
					// This value can be specified in multiple units (MB, %). So we select the minimum value
					var queuesizes = ht["maxPacketQueueSize"].ToString().Split( '|' );
					long maxQueueSize = -1;
					foreach( var queuesize in queuesizes )
					{
						long tmpQueueSize;
						if( queuesize.Contains( "%" ) )
						{
							ulong totalPhysicalMemory = 0;
							try
							{
								totalPhysicalMemory = GetPhysicalMemory();
							}
							catch( Exception e )
							{
								_log.ErrorFormat( "Error in getting physical memory size: {0}", e.Message );
								// A percentage part is skipped if memory cannot be read; the other
								// parts still count.
								continue;
							}
							// The percentage times the memory is worked out in ulong before
							// dividing by 100, so fractions of a percent cannot be used and
							// "12.5%" throws, ending in the default.
							tmpQueueSize = (long)(Convert.ToUInt64( queuesize.Substring( 0, queuesize.Length - 1 ) ) * totalPhysicalMemory / 100);
						}
						else if( queuesize.IndexOf( "MB", StringComparison.OrdinalIgnoreCase ) > 0 )
						{
							tmpQueueSize = Convert.ToInt64( queuesize.Substring( 0, queuesize.Length - 2 ) ) * MEGA_MULTIPLICATOR; // 1 MB
						}
						else
						{
							// If nothing is given, we assume MB
							tmpQueueSize = Convert.ToInt64( queuesize ) * MEGA_MULTIPLICATOR; // 1 MB
						}
												
						// Zero or negative parts are ignored, so "0" cannot switch the cap off.
						if( tmpQueueSize > 0 )
						{
							if( maxQueueSize == -1 || tmpQueueSize < maxQueueSize )
							{
								maxQueueSize = tmpQueueSize;
							}
						}
					}
					if( maxQueueSize > 0 )
					{
						_log.Info( "Max Queue Size = " + maxQueueSize/KILO_MULTIPLICATOR + "KBs" );
						return maxQueueSize;
					}
				}
			}
			catch( Exception ex )
			{
				_log.Debug( "Caught exception when reading Packet Queue Size from app.config.", ex );
			}

			var memory = 50 * MEGA_MULTIPLICATOR;
			_log.InfoFormat("Default value for Max Queue Size = {0} KBs", memory / KILO_MULTIPLICATOR);
			return memory;
		}

		private static ulong GetPhysicalMemoryViaDirectAPI()
		{
			MEMORYSTATUSEX statex;
			statex = new MEMORYSTATUSEX();
			// dwLength must hold the struct size before the call, or GlobalMemoryStatusEx fails.
			// The field order has to match the native layout, which is why unused fields are kept.
			statex.dwLength = (uint) Marshal.SizeOf( statex );
			if( GlobalMemoryStatusEx( out statex ) == 1 )
			{
				return statex.ullTotalPhys;
			}
			// The DllImport does not set SetLastError, so this error code may not come from this
			// call.
			throw new Exception( string.Format( "GlobalMemoryStatusEx failed: GetLastError = {0}", Marshal.GetLastWin32Error() ));
		}

		/// <summary>
		/// Adds the Capacity of each installed module; with no rows the total is 0 and the
		/// percentage part works out to 0 and is ignored.
		/// </summary>
		private static ulong GetPhysicalMemoryViaWMI()
		{
			var ms = new ManagementScope();
			var oq = new ObjectQuery( "SELECT Capacity FROM Win32_physicalMemory" );
			var query = new ManagementObjectSearcher( ms, oq );
			var moc = query.Get();

			ulong totalMemory = 0;
			foreach( var o in moc )
			{
				var memModule = (ManagementObject) o;
				totalMemory += Convert.ToUInt64( memModule["Capacity"] );
			}
			return totalMemory;
		}

		/// <summary>
		/// Gets physical memory in Bytes on NPM server
		/// </summary>
		/// <returns>physical memory in Bytes</returns>
		private static ulong GetPhysicalMemory()
		{
			try
			{
				return GetPhysicalMemoryViaWMI();
			}
			catch (Exception ex)
			{
				_log.DebugFormat("Get physical memory via WMI failed: {0} - {1}", ex.Message, ex.StackTrace);
			}

			return GetPhysicalMemoryViaDirectAPI();
		}
	}
}
