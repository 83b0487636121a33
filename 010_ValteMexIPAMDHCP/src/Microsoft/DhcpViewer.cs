/*
 * Runs queries against one Windows DHCP server through the MSDhcpAPI P/Invoke layer: the servers
 * registered in the directory, the scopes, leases, reservations, address ranges, statistics and
 * two scope options. Each method calls one native function and checks its return code. It then
 * copies the native buffer into managed objects using Marshal.PtrToStructure and pointer
 * arithmetic, and frees that buffer with DhcpRpcFreeMemory in a finally block. The paged
 * enumerations keep a resume handle across calls and repeat while the API returns 234
 * (ERROR_MORE_DATA), stopping at 259 (ERROR_NO_MORE_ITEMS). Failure codes go to ThrowException,
 * which uses LookUpErrorCodes to map the number onto ErrorCodes and either throws one of three
 * exception types or returns normally. The only instance state is the server address and the Log,
 * both set by the constructors and never reassigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ValteMex.IPAM.DHCP.PInvoke;
using System.Runtime.InteropServices;
using System.Reflection;
using ValteMex.Logging;
using ValteMex.IPAM.Common;
using System.Net;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Holds no native handles between calls, because each public method allocates and frees its
    /// own buffers. An instance can therefore be reused for any number of queries against the same
    /// server.
    /// </summary>
    public class DhcpViewer
    {
        #region Private fields

        /// <summary>
        /// Never null after construction. Each instance method passes its ToString() form to the
        /// native API as the server name; the static EnumServers does not use it.
        /// </summary>
        private IPAddress _serverIpAddress;
        /// <summary>
        /// Never null after construction. The instance methods use it to open a log Block and to
        /// write Debug, Info and Error lines.
        /// </summary>
        private Log _log;

        #endregion

        #region Constructor

        /// <summary>
        /// A null serverIp is rejected before any field is set, so no instance can exist without a
        /// server address.
        /// </summary>
        public DhcpViewer(IPAddress serverIp)
        {
            if (serverIp == null)
                throw new ArgumentNullException("serverIp");
            _serverIpAddress = serverIp;
            _log = new Log();
        }
        /// <summary>
        /// A null log is replaced by a new Log, so the rest of the class can call _log without
        /// checking it for null.
        /// </summary>
        public DhcpViewer(IPAddress serverIp, Log log)
        {
            if (serverIp == null)
                throw new ArgumentNullException("serverIp");
            _log = (log != null) ? log : new Log();
            _serverIpAddress = serverIp;
        }

        #endregion

        #region Enumerate servers 

        /// <summary>
        /// Get the list of all DHCP servers registered in active directory on the 
        /// machine where the code is running
        /// </summary>
        /// <returns></returns>
        public static List<ServerInfo> EnumServers()
        {
            // Filled from the native server array; it stays empty when the array reports zero
            // elements.
            List<ServerInfo> list = new List<ServerInfo>();
            uint dhcpResult = 0; // result of dhcp operation            
            IntPtr
                intPtrServers = IntPtr.Zero; // pointer to the structure aquired as a result of DHCP operation

            // The finally frees the native buffer whether parsing succeeds or throws. Every
            // ServerInfo.Initializer call happens inside this try, so it runs while the buffer is
            // still allocated.
            try
            {
                // getting pointer to the structure (DHCP buffer or dhcp array)
                dhcpResult = MSDhcpAPI.DhcpEnumServers(
                    0,
                    IntPtr.Zero,
                    out intPtrServers,
                    IntPtr.Zero,
                    IntPtr.Zero);

                // ThrowException is called only when there is an error code and no buffer as well.
                // If the call returns a nonzero code together with a buffer, that buffer is still
                // parsed in the else branch.
                if ((dhcpResult != 0) && (intPtrServers == IntPtr.Zero))
                {
                    ThrowException(dhcpResult);
                }
                else
                {
                    MSDhcpAPI.DHCP_SERVER_INFO_ARRAY dhcpServerArray;

                    // pointers 
                    IntPtr intPtrElementBuffer = IntPtr.Zero;   // pointer to the array of the structures within the DHCP buffer
                    IntPtr intPtrCurrent = IntPtr.Zero;         // pointer to the row of the DHCP buffer 

                    // Copies the array header into managed memory; it supplies NumElements and the
                    // Servers pointer to the first DHCPDS_SERVER.
                    dhcpServerArray = (MSDhcpAPI.DHCP_SERVER_INFO_ARRAY)Marshal.PtrToStructure(
                        intPtrServers,
                        typeof(MSDhcpAPI.DHCP_SERVER_INFO_ARRAY));

                    // The native count is unsigned, so it is cast to int for the loop bound.
                    int iNumElements = (int)dhcpServerArray.NumElements;

                    // get first row of the structures within the DHCP buffer
                    intPtrElementBuffer = dhcpServerArray.Servers;

                    // Current data pointer 
                    intPtrCurrent = intPtrElementBuffer;

                    // loop through the buffer
                    for (int i = 0; i < iNumElements; i++)
                    {
                        // read as DHCPDS_SERVER structure
                        MSDhcpAPI.DHCPDS_SERVER dhcpServer = (MSDhcpAPI.DHCPDS_SERVER)Marshal.PtrToStructure(
                            intPtrCurrent,
                            typeof(MSDhcpAPI.DHCPDS_SERVER));

                        // Move to next structure (jump by size of the structure)
                        intPtrCurrent = (IntPtr)((Int64)intPtrCurrent +
                            Marshal.SizeOf(dhcpServer));

                        // add server info to the list
                        list.Add(ServerInfo.Initializer(dhcpServer));
                    }
                }

            }
            finally // cleanup code
            {
                // Free memory used for the results
                if (intPtrServers != IntPtr.Zero)
                    MSDhcpAPI.DhcpRpcFreeMemory(intPtrServers);
            }

            // Static method that writes no log output, unlike the instance methods below.
            return list;
        }

        #endregion

        #region Enumerate subnets

        /// <summary>
        /// Get the list of all subnets of server - same as enumerating
        /// scopes
        /// </summary>
        public List<IPAddress> EnumSubnets()
        {
            // The block is disposed in the outer finally, so the log scope closes on every exit
            // path, exceptions included.
            IDisposable block = _log.Block(String.Format("EnumSubnets({0})", _serverIpAddress.ToString()));
            try
            {
                uint dhcpResult = 0; // dhcp operation result
                // The API updates resumeHandle on each call so that the next call continues where
                // the previous page ended. Starting at 0 begins at the first scope.
                UInt32 resumeHandle = 0;
                UInt32 elementsRead = 0;
                UInt32 elementsTotal = 0;
                // 0xffff = 65535 is passed as the preferred maximum amount of data per call; the
                // server decides how many entries actually fit in a page.
                UInt32 maxElements = 0xffff;

                List<IPAddress> listResult = new List<IPAddress>();

                // Each pass fetches one page. The loop ends through the break on 259 after the
                // last page, or through an exception.
                do
                {
                    // Reset on every pass, so the inner finally frees only the buffer returned by
                    // this page's call.
                    IntPtr intPtrSubnets = IntPtr.Zero;
                    try
                    {
                        // getting pointer to the available scopes
                        dhcpResult = MSDhcpAPI.DhcpEnumSubnets(
                            _serverIpAddress.ToString(),
                            ref resumeHandle,
                            maxElements,
                            out intPtrSubnets,
                            ref elementsRead,
                            ref elementsTotal);

                        if (dhcpResult == 259) // ERROR_NO_MORE_ITEMS 
                        {
                            _log.DebugFormat("MSDhcpAPI.DhcpEnumSubnets({0},...) = {1}", _serverIpAddress.ToString(), "ERROR_NO_MORE_ITEMS");
                            break;
                        }

                        // Only code 0 is treated as a page of data here; any other code, other
                        // than 259, is handed to ThrowException in the else branch.
                        if (dhcpResult == 0) // ERROR_SUCCESS
                        {
                            _log.DebugFormat("DhcpEnumSubnets({0},...) = {1}", _serverIpAddress.ToString(), "ERROR_SUCCESS");

                            // pointers and structures
                            IntPtr
                                intPtrElementBuffer = IntPtr.Zero;  // pointer to the array of the structures within the DHCP buffer
                            MSDhcpAPI.DHCP_IP_ARRAY
                                dhcpIpArray;

                            // get array structure
                            dhcpIpArray = (MSDhcpAPI.DHCP_IP_ARRAY)Marshal.PtrToStructure(
                                intPtrSubnets,
                                typeof(MSDhcpAPI.DHCP_IP_ARRAY));

                            // NumElements is the number of subnet addresses in this page; the
                            // IPAddresses pointer that follows is the start of a packed array of
                            // them.
                            int numElcount = (int)dhcpIpArray.NumElements;

                            // get first row of the structures within the DHCP buffer
                            intPtrElementBuffer = dhcpIpArray.IPAddresses;

                            // Current data pointer 
                            IntPtr
                                intPtrCurrent = intPtrElementBuffer;

                            _log.InfoFormat("DhcpEnumSubnets({0},...) => {1} items", _serverIpAddress.ToString(), numElcount);

                            // loop through the buffer
                            for (int i = 0; i < numElcount; i++)
                            {
                                // read as DHCP_IP_ADDRESS structure
                                MSDhcpAPI.DHCP_IP_ADDRESS IpAddress = new MSDhcpAPI.DHCP_IP_ADDRESS();
                                // This overload fills the existing IpAddress object rather than
                                // returning a new one, so DHCP_IP_ADDRESS has to be a class.
                                Marshal.PtrToStructure(intPtrCurrent, IpAddress);

                                // Move to next structure (jump by size of the structure)
                                intPtrCurrent = (IntPtr)((Int64)intPtrCurrent +
                                    Marshal.SizeOf(IpAddress));

                                // Get IP in format of .NET
                                listResult.Add(ConvertIP.UInt32ToIPv4(IpAddress.IPAddress));
                            }
                        }
                        else
                        {
                            // Logs the raw numeric code before ThrowException maps it onto
                            // ErrorCodes.
                            _log.ErrorFormat("DhcpEnumSubnets({0},...) FAIL => code {1}", _serverIpAddress.ToString(), dhcpResult);
                            ThrowException(dhcpResult);
                        }
                    }
                    finally
                    {
                        // Frees each page as soon as it has been read, so at most one native
                        // buffer is held at a time.
                        if (intPtrSubnets != IntPtr.Zero)
                            MSDhcpAPI.DhcpRpcFreeMemory(intPtrSubnets);
                    }
                } while (dhcpResult != 259);

                // Contains the scopes from all pages in the order the server returned them.
                return listResult;
            }
            finally
            {
                if (block != null) block.Dispose();
            }
        }
        
        #endregion

        #region Enumerate scope clients

        /// <summary>
        /// Get the list of clients for an IP address scope of the DHCP server
        /// </summary>
        /// <param name="subnetAddress">Subnet where to get clients.</param>
        public List<SubnetClientInfo> EnumSubnetClients(IPAddress subnetAddress)
        {
            // The block is disposed in the outer finally on every exit path.
            IDisposable block = _log.Block(String.Format("EnumSubnetClients({0},{1})", _serverIpAddress.ToString(), subnetAddress.ToString()));
            try
            {
                if (subnetAddress == null)
                    throw new ArgumentNullException("subnetAddress");

                UInt32 resumeHandle = 0;
                UInt32 elementsRead = 0;
                UInt32 elementsTotal = 0;
                UInt32 maxElements = 0xffff;
                uint dhcpResult = 0; // dhcp operation result

                // Converted once outside the loop, because every page request uses the same scope
                // address.
                UInt32 subnetAddr = ConvertIP.IPv4ToUInt32(subnetAddress);

                // Gathers the clients from all pages.
                List<SubnetClientInfo> listResult = new List<SubnetClientInfo>();

                // Loop through available Scopes until we get error ERROR_NO_MORE_ITEMS
                do
                {
                    IntPtr intPtrClients = IntPtr.Zero;
                    try
                    {
                        // get the pointer to the scopes
                        dhcpResult = MSDhcpAPI.DhcpEnumSubnetClients(
                            _serverIpAddress.ToString(),
                            subnetAddr,
                            ref resumeHandle,
                            maxElements,
                            out intPtrClients,
                            ref elementsRead,
                            ref elementsTotal);

                        // Error check
                        if (dhcpResult == 259) // 259 <=> "ERROR_NO_MORE_ITEMS"
                        {
                            _log.DebugFormat("DhcpEnumSubnetClients({0},{1},...) = {2}", _serverIpAddress.ToString(), subnetAddress.ToString(), "ERROR_NO_MORE_ITEMS");
                            break;
                        }

                        // Error check
                        if ((((dhcpResult != 0) && (dhcpResult != 234))
                            || (intPtrClients == IntPtr.Zero)))
                        {

                            _log.ErrorFormat("DhcpEnumSubnetClients({0},{1},...) FAIL => code {2}", _serverIpAddress.ToString(), subnetAddress.ToString(), dhcpResult);
                            ThrowException(dhcpResult);
                        }

                        _log.DebugFormat("DhcpEnumSubnetClients({0},{1},...) = {2}", _serverIpAddress.ToString(), subnetAddress.ToString(), "ERROR_SUCCESS");

                        // pointers and structures
                        MSDhcpAPI.DHCP_CLIENT_INFO_ARRAY
                            clientInfoArray;

                        // Get array pointer
                        clientInfoArray = (MSDhcpAPI.DHCP_CLIENT_INFO_ARRAY)Marshal.PtrToStructure(
                            intPtrClients,
                            typeof(MSDhcpAPI.DHCP_CLIENT_INFO_ARRAY));

                        // NumElements counts the clients in this page only, not in the whole
                        // scope.
                        _log.InfoFormat("DhcpEnumSubnetClients({0},{1},...) => {2} items", _serverIpAddress.ToString(), subnetAddress.ToString(), clientInfoArray.NumElements);

                        // loop through the buffer
                        for (int i = 0;
                            i < (int)clientInfoArray.NumElements;
                            i++)
                        {
                            // Clients is an array of pointers, each pointing to a separate
                            // DHCP_CLIENT_INFO. Pointer i is read at offset i times the pointer
                            // size: on a 64-bit process i=3 gives offset 24.
                            IntPtr ptrCurrent = Marshal.ReadIntPtr((IntPtr)((Int64)clientInfoArray.Clients + i * Marshal.SizeOf(typeof(IntPtr))));

                            // Dereferences the pointer just read and copies that client record
                            // into managed memory.
                            MSDhcpAPI.DHCP_CLIENT_INFO detailInfo = (MSDhcpAPI.DHCP_CLIENT_INFO)Marshal.PtrToStructure(ptrCurrent,
                                typeof(MSDhcpAPI.DHCP_CLIENT_INFO));

                            // add client info to the list
                            SubnetClientInfo connectedDevice = SubnetClientInfo.Initializer(detailInfo);
                            // The client is added before the hardware address check, so a client
                            // with an unusual MAC length is still returned.
                            listResult.Add(connectedDevice);

                            // Check expected size of HW address
                            if (detailInfo.ClientHardwareAddress.DataLength != 6)
                            {
                                _log.InfoFormat("ClientInfo of client {0}@{1} has unexpected len of MAC data={2}. MAC was set to {3}.",
                                    connectedDevice.Name, connectedDevice.IpAddress, detailInfo.ClientHardwareAddress.DataLength, connectedDevice.MAC);
                            }
                        }

                    }
                    finally
                    {
                        // Frees each page's buffer before the next DhcpEnumSubnetClients call.
                        if (intPtrClients != IntPtr.Zero)
                            MSDhcpAPI.DhcpRpcFreeMemory(intPtrClients);
                    }
                } while (dhcpResult == 234); // loop while you get ERROR_MORE_DATA (more data to read)

                return listResult;
            }
            finally
            {
                if (block != null) block.Dispose();
            }
        }

        #endregion       

        #region Get subnet info

        /// <summary>
        /// Get the information about the specific subnet
        /// </summary>
        /// <param name="subnetAddress">Subnet ip address</param>
        public SubnetInfo GetSubnetInfo(IPAddress subnetAddress)
        {
            IDisposable block = _log.Block(String.Format("GetSubnetInfo({0},{1})", _serverIpAddress.ToString(), subnetAddress.ToString()));
            try
            {
                if (subnetAddress == null)
                    throw new ArgumentNullException("subnetAddress");

                uint dhcpResult = 0; // dhcp operation result
                UInt32 subnetAddr = ConvertIP.IPv4ToUInt32(subnetAddress);

                // Initialised so the variable is assigned on every path before it reaches
                // SubnetInfo.Initializer.
                MSDhcpAPI.DHCP_SUBNET_INFO subnetInfo = new MSDhcpAPI.DHCP_SUBNET_INFO();

                IntPtr intPtrSubnetInfo = IntPtr.Zero;

                try
                {
                    // get the pointer to the scopes
                    dhcpResult = MSDhcpAPI.DhcpGetSubnetInfo(
                        _serverIpAddress.ToString(),
                        subnetAddr,
                        out intPtrSubnetInfo);

                    // Success needs both a zero code and a non-null buffer. Anything else is
                    // logged and handed to ThrowException.
                    if ((dhcpResult == 0) && (intPtrSubnetInfo != IntPtr.Zero))
                    {
                        // we got the data
                        _log.DebugFormat("GetSubnetInfo({0},{1},...) = {2}", _serverIpAddress.ToString(), subnetAddress.ToString(), "ERROR_SUCCESS");
                        // The structure is copied out here, inside the try, before the finally
                        // frees the native buffer.
                        subnetInfo = (MSDhcpAPI.DHCP_SUBNET_INFO)Marshal.PtrToStructure(
                            intPtrSubnetInfo,
                            typeof(MSDhcpAPI.DHCP_SUBNET_INFO));
                    }
                    else
                    {
                        _log.ErrorFormat("GetSubnetInfo({0},{1},...) FAIL => code {2}", _serverIpAddress.ToString(), subnetAddress.ToString(), dhcpResult);
                        ThrowException(dhcpResult);
                    }
                }
                finally
                {
                    if (intPtrSubnetInfo != IntPtr.Zero)
                        MSDhcpAPI.DhcpRpcFreeMemory(intPtrSubnetInfo);
                }

                // Initializer receives only the managed copy; by this point the native buffer has
                // already been freed.
                return SubnetInfo.Initializer(subnetInfo);
            }
            finally
            {
                if (block != null) block.Dispose();
            }
        }

        #endregion

        #region Get reserved IPs

        /// <summary>
        /// Get the reserved ips for the specific subnet
        /// </summary>
        /// <param name="subnetAddress">Subnet ip address</param>
        public Dictionary<IPAddress, ReservationType> GetReservedIps(IPAddress subnetAddress)
        {
            IDisposable block = _log.Block(String.Format("GetReservedIps({0},{1})", _serverIpAddress.ToString(), subnetAddress.ToString()));
            try
            {
                if (subnetAddress == null)
                    throw new ArgumentNullException("subnetAddress");

                // Keyed by address, so each reserved IP appears at most once in the result.
                Dictionary<IPAddress, ReservationType> listResult = new Dictionary<IPAddress, ReservationType>();
                uint resumeHandle = 0;
                uint elementsRead = 0;
                uint elementsTotal = 0;
                uint dhcpResult = 0; // dhcp operation result
                UInt32 subnetAddr = ConvertIP.IPv4ToUInt32(subnetAddress);

                do
                {
                    IntPtr intPtrReservations = IntPtr.Zero;
                    try
                    {
                        // Requests reserved-IP elements of the V5 element enumeration.
                        // uint.MaxValue as the preferred maximum asks for as much as the server
                        // will return in one page.
                        dhcpResult = MSDhcpAPI.DhcpEnumSubnetElementsV5(
                            _serverIpAddress.ToString(),
                            subnetAddr,
                            MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpReservedIps,
                            ref resumeHandle,
                            uint.MaxValue,
                            out intPtrReservations,
                            ref elementsRead,
                            ref elementsTotal);

                        if (dhcpResult == 259) // ERROR_NO_MORE_ITEMS (whole scope enumerated)
                        {
                            _log.DebugFormat("GetReservedIps({0},{1},...) = {2}", _serverIpAddress.ToString(), subnetAddress.ToString(), "ERROR_NO_MORE_ITEMS");
                            break;
                        }

                        // As in EnumSubnetClients, only codes 0 and 234 with a buffer are parsed;
                        // anything else is logged and passed to ThrowException.
                        if ((((dhcpResult != 0) && (dhcpResult != 234)) // error and warning - not fatal
                            || (intPtrReservations == IntPtr.Zero)))
                        {
                            _log.ErrorFormat("GetReservedIps({0},{1},...) FAIL => code {2}", _serverIpAddress.ToString(), subnetAddress.ToString(), dhcpResult);
                            ThrowException(dhcpResult);
                        }

                        _log.DebugFormat("GetReservedIps({0},{1},...) = {2}", _serverIpAddress.ToString(), subnetAddress.ToString(), "ERROR_SUCCESS");
                        MSDhcpAPI.DHCP_SUBNET_ELEMENT_INFO_ARRAY_V5 arrInfoReservations =
                            (MSDhcpAPI.DHCP_SUBNET_ELEMENT_INFO_ARRAY_V5)Marshal.PtrToStructure(intPtrReservations, typeof(MSDhcpAPI.DHCP_SUBNET_ELEMENT_INFO_ARRAY_V5));

                        _log.InfoFormat("GetReservedIps({0},{1},...) => {2} items", _serverIpAddress.ToString(), subnetAddress.ToString(), arrInfoReservations.NumElements);
                        for (int i = 0; i < (int)arrInfoReservations.NumElements; i++)
                        {
                            // Elements is a packed array of DHCP_SUBNET_ELEMENT_DATA_V5
                            // structures. Entry i starts i times that struct size past the base
                            // pointer.
                            IntPtr intPtrCurrent = (IntPtr)((Int64)arrInfoReservations.Elements +
                            i * Marshal.SizeOf(typeof(MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5)));

                            MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5 data =
                                (MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5)Marshal.PtrToStructure(intPtrCurrent, typeof(MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5));
                            // Entries of any other element type are skipped without a log line.
                            if (data.ElementType == MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpReservedIps)
                            {
                                // FIRST PAGE OF MSDN WEBPAGE, At the beginning, advises us to use the new V5 versions,
                                // because the old ones (V4 and lower) will be removed from next releases of Windows Server.
                                // But the V5 doesn't contain the value of CLIENT_TYPE that has been specified (Bootp, DHCP or both {auto negotiate}).
                                // what causes that ValteMex.IPAM.Tasks.DhcpUpdate doesn't set IphBootpFlag to correct value.
                                // (it is set to 3 = both - auto negotiation.) that has been specified.
                                // There's no alternative to this method - only this one will work.
                                // http://msdn.microsoft.com/en-us/library/2b340acc-a343-4840-a80c-6695d2b111a0(PROT.10).aspx
                                MSDhcpAPI.DHCP_IP_RESERVATION_V4 ipReservation = (MSDhcpAPI.DHCP_IP_RESERVATION_V4)
                                    Marshal.PtrToStructure(data.ElementValue, typeof(MSDhcpAPI.DHCP_IP_RESERVATION_V4));

                                // Converted here because the reserved address is the dictionary
                                // key.
                                IPAddress ip = ConvertIP.UInt32ToIPv4(ipReservation.ReservedIpAddress);

                                // property AllowedClientTypes was found at
                                // http://msdn.microsoft.com/en-us/library/cc307818(PROT.10).aspx
                                if (!listResult.ContainsKey(ip))
                                {
                                    // Maps the native allowed-client-type flag onto
                                    // ReservationType.
                                    switch (ipReservation.bAllowedClientTypes)
                                    {
                                        case MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_DHCP:
                                            listResult.Add(ip, ReservationType.DhcpOnly);
                                            break;
                                        case MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_BOOTP:
                                            listResult.Add(ip, ReservationType.BootpOnly);
                                            break;
                                        case MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_BOTH:
                                            listResult.Add(ip, ReservationType.Both);
                                            break;
                                        // Any flag value other than the three named ones is
                                        // recorded as Unknown rather than rejected.
                                        default:
                                            listResult.Add(ip, ReservationType.Unknown);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (intPtrReservations != IntPtr.Zero)
                            MSDhcpAPI.DhcpRpcFreeMemory(intPtrReservations);
                    }
                } while (dhcpResult == 234);

                // Holds the reservations from all pages; the dictionary is empty if the scope has
                // none.
                return listResult;
            }
            finally
            {
                if (block != null) block.Dispose();
            }
        }

        #endregion

        #region Get IP ranges

        /// <summary>
        /// Get the IP ranges of the specific scope of the given type
        /// </summary>
        /// <param name="subnetAddress">Subnet ip address</param>
        public List<IPRange> GetIpRanges(IPAddress subnetAddress, RangeType type)
        {
            IDisposable block = _log.Block(String.Format("GetIpRanges({0},{1},{2})", _serverIpAddress.ToString(), subnetAddress.ToString(), type.ToString()));
            try
            {
                if (subnetAddress == null)
                    throw new ArgumentNullException("subnetAddress");

                MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE dhcpRangeType;
                // Only two RangeType values are supported. Available asks for
                // DhcpIpRangesDhcpBootp elements and Excluded asks for DhcpExcludedIpRanges.
                if (type == RangeType.Available)
                {
                    dhcpRangeType = MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesDhcpBootp;
                }
                else if (type == RangeType.Excluded)
                {
                    dhcpRangeType = MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpExcludedIpRanges;
                }
                else
                    throw new ArgumentOutOfRangeException("type", "Specified rangetype is not supported");

                List<IPRange> listResult = new List<IPRange>();
                uint resumeHandle = 0;
                uint elementsRead = 0;
                uint elementsTotal = 0;
                uint dhcpResult = 0; // dhcp operation result
                UInt32 subnetAddr = ConvertIP.IPv4ToUInt32(subnetAddress);

                // Loop through available ranges of dhcp elements of the scope
                do
                {
                    IntPtr intPtrElements = IntPtr.Zero;
                    try
                    {
                        // Uses the same paging scheme as GetReservedIps, with the element type
                        // chosen above.
                        dhcpResult = MSDhcpAPI.DhcpEnumSubnetElementsV5(
                            _serverIpAddress.ToString(),
                            subnetAddr,
                            dhcpRangeType,
                            ref resumeHandle,
                            uint.MaxValue,
                            out intPtrElements,
                            ref elementsRead,
                            ref elementsTotal);

                        if (dhcpResult == 259) // ERROR_NO_MORE_ITEMS (whole scope enumerated)
                        {
                            _log.DebugFormat("GetIpRanges({0},{1},{2},...) = {3}", _serverIpAddress.ToString(), subnetAddress.ToString(), type.ToString(), "ERROR_NO_MORE_ITEMS");
                            break;
                        }

                        // Only codes 0 and 234 with a non-null buffer get past this check.
                        if ((((dhcpResult != 0) && (dhcpResult != 234)) // error and warning - not fatal
                            || (intPtrElements == IntPtr.Zero))) // there is no data to read
                        {

                            _log.ErrorFormat("GetIpRanges({0},{1},{2},...) FAIL => code {3}", _serverIpAddress.ToString(), subnetAddress.ToString(), type.ToString(), dhcpResult);
                            ThrowException(dhcpResult);
                        }

                        // A successful page is logged as ERROR_SUCCESS when the code is 0; a 234
                        // page is logged with its raw number.
                        _log.DebugFormat("GetIpRanges({0},{1},{2},...) = {3}", _serverIpAddress.ToString(), subnetAddress.ToString(), type.ToString(), dhcpResult == 0 ? "ERROR_SUCCESS" : dhcpResult.ToString());

                        MSDhcpAPI.DHCP_SUBNET_ELEMENT_INFO_ARRAY_V5 arrInfoRanges =
                            (MSDhcpAPI.DHCP_SUBNET_ELEMENT_INFO_ARRAY_V5)Marshal.PtrToStructure(intPtrElements, typeof(MSDhcpAPI.DHCP_SUBNET_ELEMENT_INFO_ARRAY_V5));

                        _log.InfoFormat("GetIpRanges({0},{1},{2},...) = {3} items", _serverIpAddress.ToString(), subnetAddress.ToString(), type.ToString(), arrInfoRanges.NumElements);
                        for (int i = 0; i < (int)arrInfoRanges.NumElements; i++)
                        {
                            // Same packed-array offset calculation as in GetReservedIps: base plus
                            // i times the element struct size.
                            IntPtr intPtrCurrent = (IntPtr)((Int64)arrInfoRanges.Elements +
                            i * Marshal.SizeOf(typeof(MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5)));

                            MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5 data =
                                (MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5)Marshal.PtrToStructure(intPtrCurrent, typeof(MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5));

                            // All four range element kinds share the DHCP_IP_RANGE layout, so each
                            // one is read the same way and turned into an IPRange.
                            switch (data.ElementType)
                            {
                                case MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpExcludedIpRanges:
                                case MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesDhcpOnly:
                                case MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesDhcpBootp:
                                case MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesBootpOnly:
                                    MSDhcpAPI.DHCP_IP_RANGE dhcpRange =
                                        (MSDhcpAPI.DHCP_IP_RANGE)Marshal.PtrToStructure(data.ElementValue, typeof(MSDhcpAPI.DHCP_IP_RANGE));
                                    listResult.Add(IPRange.Initializer(dhcpRange));
                                    break;

                                //these are unused elements
                                case MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpReservedIps:
                                // Reservation entries and any unrecognised element type add
                                // nothing to the result; they are only logged at Info level.
                                default:
                                    _log.InfoFormat("Unexpected ElementType '{0}'", data.ElementType);
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        if (intPtrElements != IntPtr.Zero)
                            MSDhcpAPI.DhcpRpcFreeMemory(intPtrElements);
                    }
                } while (dhcpResult == 234);

                // Contains the ranges from all pages. Entries of every range kind read above are
                // included, whichever type was requested.
                return listResult;
            }
            finally
            {
                if (block != null) block.Dispose();
            }
        }

        #endregion

        #region Statistics

        /// <summary>
        /// Gets a summary of all of the statistics for a DHCP server: Server start time, messages received/sent
        /// and some dhcp scope infos (list of available ips per scope, list of used ips per scope etc.).
        /// </summary>
        /// <returns>A <see cref="ServerStatistics"/> object that contains the statistics.</returns>
        public ServerStatistics GetDhcpStatistics()
        {
            IDisposable block = _log.Block(String.Format("GetDhcpStatistics({0})", _serverIpAddress));
            try
            {                
                IntPtr buffer = IntPtr.Zero;
                try
                {
                    // A single call with no paging; the whole MIB snapshot comes back in one
                    // buffer.
                    uint result = MSDhcpAPI.DhcpGetMibInfo(_serverIpAddress.ToString(), out buffer);
                    if (result == 0)
                    {
                        //
                        // Read the information into a managed memory.
                        //
                        _log.DebugFormat("DhcpStatistics({0},...) = {1}", _serverIpAddress, "ERROR_SUCCESS");
                        // The copied header supplies the server-wide message counters, the scope
                        // count and the pointer to the per-scope array.
                        MSDhcpAPI.DHCP_MIB_INFO mibInfo = (MSDhcpAPI.DHCP_MIB_INFO)Marshal.PtrToStructure(buffer, typeof(MSDhcpAPI.DHCP_MIB_INFO));
                        // The counters are copied straight across; ScopeInfos starts empty and is
                        // filled by the loop below.
                        ServerStatistics stats = new ServerStatistics()
                        {
                            Acks = mibInfo.Acks,
                            Declines = mibInfo.Declines,
                            Discovers = mibInfo.Discovers,
                            Naks = mibInfo.Naks,
                            Offers = mibInfo.Offers,
                            Releases = mibInfo.Releases,
                            Requests = mibInfo.Requests,
                            ScopeInfos = new List<ScopeStatistics>(),
                            ServerStartTime = mibInfo.ServerStartTime.ToDateTime()
                        };

                        _log.DebugFormat("DhcpStatistics({0},...) => Server start time {1}", _serverIpAddress, mibInfo.ServerStartTime.ToDateTime());

                        uint scopeCount = mibInfo.Scopes;
                        IntPtr scopeInfoPointer = mibInfo.ScopeInfo;

                        _log.DebugFormat("DhcpStatistics({0},...) => {1} scopes", _serverIpAddress, scopeCount);

                        // The int counter is compared with the unsigned scope count. Zero scopes
                        // leaves ScopeInfos empty.
                        for (int i = 0; i < scopeCount; i++)
                        {
                            MSDhcpAPI.SCOPE_MIB_INFO scopeMibInfo = new MSDhcpAPI.SCOPE_MIB_INFO();
                            // Fills the existing SCOPE_MIB_INFO object, so that type has to be a
                            // class for this overload.
                            Marshal.PtrToStructure(scopeInfoPointer, scopeMibInfo);
                            _log.DebugFormat("DhcpStatistics({0},...) => Scope #{1}: {2}", _serverIpAddress, i, ConvertIP.UInt32ToIPv4(scopeMibInfo.Subnet));

                            //Add Scope info
                            ScopeStatistics scopStats = new ScopeStatistics()
                            {
                                AddressesFree = scopeMibInfo.NumAddressesFree,
                                AddressesInuse = scopeMibInfo.NumAddressesInuse,
                                IpAddress = ConvertIP.UInt32ToIPv4(scopeMibInfo.Subnet),
                                PendingOffers = scopeMibInfo.NumPendingOfferes
                            };

                            stats.ScopeInfos.Add(scopStats);

                            //Move to the next scope
                            scopeInfoPointer = (IntPtr)((Int64)scopeInfoPointer + Marshal.SizeOf(scopeMibInfo));
                        }

                        // Returns from inside the try; the finally still frees the buffer
                        // afterwards, and every value has already been copied into stats.
                        return stats;
                    }
                    else
                    {
                        _log.ErrorFormat("GetDhcpStatistics({0},...) FAIL => code {1}", _serverIpAddress.ToString(), result);
                        ThrowException(result);
                    }
                }
                finally
                {
                    if (buffer != IntPtr.Zero)
                        MSDhcpAPI.DhcpRpcFreeMemory(buffer);
                }

                // Reached only when ThrowException returns without throwing for the failure code.
                return null;
            }
            finally
            {
                if (block != null) block.Dispose();
            }
        }

        #endregion

        #region Scope DHCP options

        public List<OptionBase> GetScopeDhcpOptions(IPAddress subnetAddress)
        {
            IDisposable block = _log.Block
                (String.Format("GetScopeDhcpOptions({0}, {1})", _serverIpAddress, subnetAddress));

            try
            {
                // Gathers the parsed options from all pages.
                List<OptionBase> result = new List<OptionBase>();
                uint resumeHandle = 0;
                
                // Runs until the break on 259 or an exception; resumeHandle carries the position
                // from one page to the next.
                while (true)
                {
                    IntPtr buffer = IntPtr.Zero;
                    try
                    {
                        // Rebuilt on each pass from the same subnetAddress, so every page targets
                        // the same scope.
                        uint scopeIP = ConvertIP.IPv4ToUInt32(subnetAddress);
                        // Asks for the values set on the subnet itself. Null class and vendor
                        // names select the default, non-class options.
                        MSDhcpAPI.DHCP_OPTION_SCOPE_INFO scopeInfo = new MSDhcpAPI.DHCP_OPTION_SCOPE_INFO()
                        {
                            ScopeType = MSDhcpAPI.DHCP_OPTION_SCOPE_TYPE.DhcpSubnetOptions,
                            SubnetScopeInfo = scopeIP
                        };

                        uint dwPreferredMax = 65535;
                        uint valuesRead;
                        uint valuesTotal;
                        uint apiResult = MSDhcpAPI.DhcpEnumOptionValuesV5(
                            _serverIpAddress.ToString(),
                            Flags: 0,
                            ClassName: null,
                            VendorName: null,
                            ScopeInfo: ref scopeInfo,
                            ResumeHandle: ref resumeHandle,
                            PreferredMaximum: dwPreferredMax,
                            OptionValues: out buffer,
                            OptionsRead: out valuesRead,
                            OptionsTotal: out valuesTotal);

                        // 259 ends the enumeration, including when the scope has no option values
                        // at all.
                        if (apiResult == 259) // ERROR_NO_MORE_ITEMS
                        {
                            _log.DebugFormat("DhcpEnumOptionValues({0},...) = {1}", _serverIpAddress, "ERROR_NO_MORE_ITEMS");
                            break;
                        }

                        // Every code other than 0 is passed to ThrowException, so only code-0
                        // pages get parsed.
                        if (apiResult != 0)
                        {
                            _log.ErrorFormat("DhcpEnumOptionValues({0},...) FAIL => Code {1}", 
                                _serverIpAddress, apiResult);
                            ThrowException(apiResult);
                        }

                        _log.DebugFormat("DhcpEnumOptionValues({0},...) = {1}", _serverIpAddress, "ERROR_SUCCESS");

                        // The header gives NumElements and a pointer to a packed array of
                        // DHCP_OPTION_VALUE records.
                        var optionValueArray = (MSDhcpAPI.DHCP_OPTION_VALUE_ARRAY)Marshal.PtrToStructure
                            (buffer, typeof(MSDhcpAPI.DHCP_OPTION_VALUE_ARRAY));

                        uint numElements = optionValueArray.NumElements;
                        var values = optionValueArray.Values;
                        _log.DebugFormat("DhcpEnumOptionValues({0},...) => {1} items", _serverIpAddress, numElements);

                        // Compares the int index with the unsigned count; NumElements is zero for
                        // an empty page, so nothing is parsed.
                        for (int i = 0; i < numElements; i++)
                        {
                            var optionValue = new MSDhcpAPI.DHCP_OPTION_VALUE();
                            Marshal.PtrToStructure(values, optionValue);

                            // Only options 51 and 81 are turned into OptionBase objects; every
                            // other option ID is skipped.
                            switch (optionValue.OptionID)
                            {
                                case 51: // lease time
                                    result.AddRange(ParseLeaseTimeOption(optionValue));
                                    break;
                                case 81: // dns settings
                                    result.AddRange(ParseDnsSettingsOption(optionValue));
                                    break;
                            }

                            // Advances by the record size whether or not the option was used, so
                            // the walk stays aligned with the array.
                            values = (IntPtr)((Int64)values + Marshal.SizeOf(typeof(MSDhcpAPI.DHCP_OPTION_VALUE)));
                        }
                    }
                    finally
                    {
                        if (buffer != IntPtr.Zero)
                            MSDhcpAPI.DhcpRpcFreeMemory(buffer);
                    }
                }

                return result;
            }
            finally
            {
                if (block != null) block.Dispose();
            }
        }

        public UInt16 GetSubnetOfferDelay(IPAddress subnetAddress)
        {
            IDisposable block = _log.Block(String.Format("GetOfferDelay({0}, {1})", _serverIpAddress, subnetAddress));

            try
            {
                UInt16 result;
                uint scopeIP = ConvertIP.IPv4ToUInt32(subnetAddress);

                // Reads the scope's offer delay directly into result; there is no native buffer
                // here to free.
                var queryResult = MSDhcpAPI.DhcpGetSubnetDelayOffer(_serverIpAddress.ToString(), scopeIP, out result);
                // Thrown directly instead of through ThrowException, so this case reaches the
                // caller as a SystemException rather than one of the DHCP exception types.
                if (queryResult == 1745) // ERROR_DHCP_PROC_NUM_OUT_OF_RANGE
                {
                    // This code is returned when the DHCP version of the server is lower and doesn't know this API (Windows 2003). 
                    // Exception will be thrown, it will be handled in the task and the "old way" will be used, which is working
                    // also on Windows 2008.
                    throw new SystemException("Procedure number is out of range (not supported case, Windows Server 2008 is getting value from Windows Server 2003)");
                }

                if (queryResult != 0)
                {
                    // The arguments are ordered server, code, subnet, but the format string prints
                    // them as server, subnet, code.
                    _log.ErrorFormat("GetOfferDelay({0},{2},...) FAIL => code {1}", _serverIpAddress.ToString(), queryResult, subnetAddress);
                    ThrowException(queryResult);
                }

                _log.DebugFormat("GetOfferDelay({0},...) Code = {1} Value = {2}", _serverIpAddress, "ERROR_SUCCESS", result);

                // Holds the value written by the native call; only code 0 reaches this line.
                return result;
            }
            finally
            {
                if (block != null) block.Dispose();
            }
        }

        // Code tries to parse the option 51. It is something like "Lease time"
        private IEnumerable<OptionBase> ParseLeaseTimeOption(MSDhcpAPI.DHCP_OPTION_VALUE optionValue)
        {
            // Is it the option we are looking for?
            if (optionValue.OptionID != 51)
                return null;

            // GetScopeDhcpOptions calls this only for option 51, so the null return above is never
            // reached from there.
            List<OptionBase> result = new List<OptionBase>();

            // Elements points to a packed array of DHCP_OPTION_DATA_ELEMENT records, one per value
            // held by the option.
            IntPtr current = optionValue.Value.Elements;
            for (int i = 0; i < optionValue.Value.NumElements; i++)
            {
                var dataElement = new MSDhcpAPI.DHCP_OPTION_DATA_ELEMENT();
                Marshal.PtrToStructure(current, dataElement);
                
                // The pointer advances before the type switch, so the continue in the default case
                // still moves on to the next element.
                current = (IntPtr)((Int64)current + Marshal.SizeOf(dataElement));

                ulong value;
                // Byte, word and dword values are all widened to ulong, so one LeaseTimeOption
                // type covers all three widths.
                switch (dataElement.OptionType)
                {
                    case MSDhcpAPI.DHCP_OPTION_DATA_TYPE.DhcpByteOption:
                        value = dataElement.ByteOption;
                        break;
                    case MSDhcpAPI.DHCP_OPTION_DATA_TYPE.DhcpWordOption:
                        value = dataElement.WordOption;
                        break;
                    case MSDhcpAPI.DHCP_OPTION_DATA_TYPE.DhcpDWordOption:
                        value = dataElement.DWordOption;
                        break;
                    default:
                        // Type not yet supported - probably didn't occur.
                        _log.ErrorFormat("Unsupported option type: {0} for lease time", dataElement.OptionType);
                        // Skips only this element; the other elements of the option are still
                        // parsed.
                        continue;
                }

                _log.DebugFormat("GetScopeDnsSettings Value: {0}", value);

                // One LeaseTimeOption is produced for each supported element, so an option with
                // two numeric elements gives two entries.
                LeaseTimeOption option = new LeaseTimeOption()
                {
                    Value = value
                };

                result.Add(option);
            }

            return result;
        }

        // Code tries to parse the option 81. It contains the bitmask and is used for DNS settings
        private IEnumerable<OptionBase> ParseDnsSettingsOption(MSDhcpAPI.DHCP_OPTION_VALUE optionValue)
        {
            // Is it the option we are looking for?
            if (optionValue.OptionID != 81)
                return null;

            // GetScopeDhcpOptions calls this only for option 81, so the null return above is not
            // reached from there.
            List<OptionBase> result = new List<OptionBase>();

            IntPtr current = optionValue.Value.Elements;
            for (int i = 0; i < optionValue.Value.NumElements; i++)
            {
                var dataElement = new MSDhcpAPI.DHCP_OPTION_DATA_ELEMENT();
                Marshal.PtrToStructure(current, dataElement);
                
                // Advanced before the switch for the same reason as in ParseLeaseTimeOption: an
                // unsupported element must not stall the walk.
                current = (IntPtr)((Int64)current + Marshal.SizeOf(dataElement));

                ulong value;
                // Accepts the same three integer widths as the lease time parser, widening each to
                // ulong.
                switch (dataElement.OptionType)
                {
                    case MSDhcpAPI.DHCP_OPTION_DATA_TYPE.DhcpByteOption:
                        value = dataElement.ByteOption;
                        break;
                    case MSDhcpAPI.DHCP_OPTION_DATA_TYPE.DhcpWordOption:
                        value = dataElement.WordOption;
                        break;
                    case MSDhcpAPI.DHCP_OPTION_DATA_TYPE.DhcpDWordOption:
                        value = dataElement.DWordOption;
                        break;
                    default:
                        // Type not yet supported - probably didn't occur.
                        _log.ErrorFormat("Unsupported option type: {0} for dns settings", dataElement.OptionType);
                        continue;
                }

                _log.DebugFormat("GetScopeDnsSettings Value: {0}", value);

                // The numeric value is decoded into flags by CreateDnsOption.
                DnsSettingsOption option = CreateDnsOption(value);

                result.Add(option);
            }

            return result;
        }

        /// <summary>
        /// Decodes the bit mask. For example, value 19 (16+2+1) gives EnableDynamicUpdates,
        /// DynamicallyUpdateAlways and DynamicallyUpdateWhenNotRequestUpdates true, and
        /// DiscardOnLeaseDeleting and NameProtection false. Bits 1 and 8 have no property of their
        /// own, but still make EnableDynamicUpdates true because that flag only checks for a
        /// non-zero value.
        /// </summary>
        private static DnsSettingsOption CreateDnsOption(ulong value)
        {
            DnsSettingsOption result = new DnsSettingsOption()
            {
                EnableDynamicUpdates =
                    value != 0, // Any bit set
                DynamicallyUpdateAlways = 
                    (value & 16) == 16, // Bit x0000000000010000
                DiscardOnLeaseDeleting =
                    (value & 4) == 4, // Bit x0000000000000100
                DynamicallyUpdateWhenNotRequestUpdates =
                    (value & 2) == 2, // Bit x0000000000000010
                NameProtection =
                    (value & 32) == 32 // Bit x0000000000100000
            };

            return result;
        }

        #endregion

        #region LookUp messages

        /// <summary>
        /// Throws an exception related to the MSDhcpAPI error
        /// </summary>
        /// <param name="errorcode"></param>
        static void ThrowException(uint errorcode)
        {
            int
                iErrCode = 0;

            // In the default unchecked context, a code of 2^31 or more wraps to a negative int at
            // this cast.
            iErrCode = (int)errorcode;

            ErrorCodes
                errorCode;

            // Returns the message text and sets errorCode, which is UNKNOWN for any number that
            // ErrorCodes does not define.
            string sMsg = LookUpErrorCodes(iErrCode, out errorCode);

            // Service and startup failures become DhcpServerFailureException, and scope, client,
            // range and option problems become DhcpScopeFailureException. An undefined code
            // becomes DhcpException.
            switch (errorCode)
            {
                case ErrorCodes.DHCP_RPC_INIT_FAILED:
                case ErrorCodes.DHCP_REGISTRY_INIT_FAILED:
                case ErrorCodes.DHCP_DATABASE_INIT_FAILED:
                case ErrorCodes.DHCP_NETWORK_INIT_FAILED:
                case ErrorCodes.DHCP_SERVICE_PAUSED:
                case ErrorCodes.DDS_SERVER_ADDRESS_MISMATCH:
                    throw new DhcpServerFailureException(errorCode, sMsg);
                case ErrorCodes.ERROR_DHCP_SUBNET_EXISTS:
                    // This code and the other cases that only break make ThrowException return
                    // normally, and the caller then carries on past its ThrowException call.
                    break;
                case ErrorCodes.DHCP_SUBNET_NOT_PRESENT:
                case ErrorCodes.DHCP_INVALID_DHCP_CLIENT:
                case ErrorCodes.DHCP_INVALID_RANGE:
                case ErrorCodes.DHCP_OPTION_NOT_PRESENT:
                    throw new DhcpScopeFailureException(errorCode, sMsg);
                case ErrorCodes.ERROR_DHCP_PRIMARY_NOT_FOUND:
                    break;
                case ErrorCodes.ERROR_DHCP_ELEMENT_CANT_REMOVE:
                    break;
                case ErrorCodes.ERROR_DHCP_OPTION_EXISTS:
                    break;
                case ErrorCodes.UNKNOWN:
                    throw new DhcpException(errorCode, sMsg);
                // Any defined ErrorCodes value not listed above also returns without throwing.
                default:
                    break;
            }
        }

         /// <summary>
         /// Public static helper that turns a numeric code into a message and an ErrorCodes value;
         /// ThrowException relies on it to choose which exception to throw.
         /// </summary>
         public static string LookUpErrorCodes(int errorcode, out ErrorCodes ec)
        {
            string
                sResult;

            Type t = typeof(ErrorCodes);

            // Checks the number against the values declared in ErrorCodes; only a declared value
            // is cast and given its display string.
            if (Enum.IsDefined(t, errorcode))
            {
                ec = (ErrorCodes)errorcode;
                sResult = LocalizationHelper.GetEnumDisplayString(t, ec);
            }
            else
            {
                // Any undeclared number maps to UNKNOWN, which makes ThrowException throw a
                // DhcpException.
                ec = ErrorCodes.UNKNOWN;
                Win32Exception w32exc = new Win32Exception(errorcode);
                // Win32Exception built from the raw number supplies the operating system's message
                // text for that code.
                sResult = w32exc.Message;
            }
            return sResult;
        }

        #endregion
    }
}
