using System;
using System.Net;
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Delegate to assist in passing packets to the engine's packetRecieved method through the
    /// PacketRecieved event.
    /// </summary>
    /// <param name="source">The receiver object which is sending the packet.</param>
    /// <param name="e"><see cref="PacketReceivedEventArgs">PacketRecievedEventArgs</see> which contains the newly recieved packet</param>
    internal delegate void PacketReceivedEventHandler(object source, PacketReceivedEventArgs e);

    /// <summary>
    /// Delegate used for passing Socket errors to the FlowEngine service.
    /// </summary>
    /// <param name="source">The Receiver object which has caused the error condition.</param>
    /// <param name="e">Contains the exception thrown by the Receiver and the IPEndPoint which triggered the exception.</param>
    internal delegate void ReceiverExceptionEventHandler(object source, ReceiverExceptionEventArgs e);

    /// <summary>
    /// Custome wrapper for SocketException. Provides semantics to the error codes.
    /// </summary>
	internal enum SocketErrorCodes
	{
		/// <summary>
		/// Values match the Windows Sockets error codes carried by a SocketException, so a cast
		/// from its error code lands on these names.
		/// </summary>
		AlreadyInProgress = 10037,
		MessageSize       = 10040,
		ProtocolNotSupported = 10043,
		SocketShutdown    = 10058,
	}
}
