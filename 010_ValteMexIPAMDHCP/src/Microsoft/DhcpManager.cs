/*
 * Wraps the native DHCP server management API for one server, whose address is fixed at
 * construction, so callers can create, update and delete subnets and manage their reservations,
 * exclusion ranges, address ranges, subnet-scoped options, client records and offer delay. Each
 * public method logs inside a Block scope, converts its IPAddress arguments to 32-bit values with
 * ConvertIP, builds the interop structures, copies any nested ones into unmanaged memory from
 * AllocHGlobal, and calls one native function with the server address as a string. Memory taken
 * with AllocHGlobal is freed in a finally block only after that call has returned. Native status
 * codes are returned as they are and logged when not ErrorSuccess. Exceptions caught inside a
 * method's try, and most local validation failures, are logged and turned into uint.MaxValue,
 * while a few argument checks throw instead.
 */
using System;
using System.Linq;
using System.Net;
using PInvoke = ValteMex.IPAM.DHCP.PInvoke;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ValteMex.Logging;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Holds no mutable state: both fields are readonly and set only in the constructors, so one
    /// instance can serve any number of calls against the same server. Each operation is
    /// independent: none reads anything another one left behind, and none needs another to run
    /// first.
    /// </summary>
    public class DhcpManager
    {
        /// <summary>
        /// Target DHCP server. Every native call receives it as its text form via ToString, so
        /// unlike every other address in this class it never passes through ConvertIP.
        /// </summary>
        private readonly IPAddress _serverIpAddress;
        /// <summary>
        /// Receives the Block scope of each operation, the formatted message for every non-success
        /// code and every caught exception together with its message.
        /// </summary>
        private readonly Log _log;

        /// <summary>
        /// Rejects a null server address up front, because every method formats it into log text
        /// and stringifies it for the native call. A fresh Log is created since none is supplied.
        /// </summary>
        public DhcpManager(IPAddress serverIp)
        {
            if (serverIp == null) throw new ArgumentNullException("serverIp");

            _serverIpAddress = serverIp;
            _log = new Log();
        }

        /// <summary>
        /// Applies the same null rule to the address. A null log is tolerated and replaced, so _log
        /// is never null after construction and no method has to test it.
        /// </summary>
        public DhcpManager(IPAddress serverIp, Log log)
        {
            if (serverIp == null) throw new ArgumentNullException("serverIp");

            // The log is assigned before the address here, but nothing uses either field inside
            // the constructor, so the order has no effect.
            _log = log ?? new Log();
            _serverIpAddress = serverIp;
        }

        #region SubnetOperations

        /// <summary>
        /// Creates new subnet
        /// </summary>
        /// <param name="subnetAddress">Subnet IP Address</param>
        /// <param name="subnetMask">Subnet IP Address</param>
        /// <param name="subnetName">Name of subnet</param>
        /// <param name="subnetComment">Subnet comment</param>
        /// <param name="primaryHostInfo">Subnet host informations</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint CreateSubnet(IPAddress subnetAddress, IPAddress subnetMask, string subnetName, string subnetComment, HostInfo primaryHostInfo)
        {
            // The Block text is formatted before the try, so anything thrown while building it
            // reaches the caller. A null primaryHostInfo, by contrast, fails inside the try at its
            // first dereference, and that NullReferenceException is logged and turned into
            // uint.MaxValue.
            using (_log.Block(string.Format("CreateSubnet({0}, {1}, {2}, {3})", _serverIpAddress, subnetAddress, subnetName, subnetComment)))
            {
                try
                {
                    // pripravim primary host info
                    var primaryHostIp = ConvertIP.IPv4ToUInt32(primaryHostInfo.IpAddress);
                    // The primary host record is embedded by value in DHCP_SUBNET_INFO, so unlike
                    // the element methods further down no unmanaged memory is allocated here and
                    // there is no finally block to free anything.
                    var phi = new PInvoke.MSDhcpAPI.DHCP_HOST_INFO { HostName = primaryHostInfo.HostName, IpAddress = primaryHostIp, NetBiosName = primaryHostInfo.NetBiosName };

                    // pripravim subnet address a mask
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetAddress);
                    // The subnet address reaches the native call twice, as the second argument and
                    // inside the info structure. Both come from this one conversion, so the two
                    // values always agree.
                    var subnetMaskIp = ConvertIP.IPv4ToUInt32(subnetMask);

                    // pripravim subnet informace
                    var info = new PInvoke.MSDhcpAPI.DHCP_SUBNET_INFO
                    {
                        SubnetAddress = subnetIp,
                        SubnetMask = subnetMaskIp,
                        SubnetName = subnetName,
                        SubnetComment = subnetComment,
                        PrimaryHost = phi,
                        SubnetState = PInvoke.MSDhcpAPI.DHCP_SUBNET_STATE.DhcpSubnetEnabled
                    };

                    // zavolam volani s pozadavkem na vytvoreni subnetu
                    var retCode = PInvoke.MSDhcpAPI.DhcpCreateSubnet(_serverIpAddress.ToString(), subnetIp, ref info);

                    // Only ErrorSuccess counts as success. Any other native code is logged here
                    // and still returned unchanged, so callers see the server's own error code
                    // rather than uint.MaxValue.
                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("CreateSubnet({0},{1},...) FAIL => code {2}", _serverIpAddress, subnetAddress, retCode);
                    }

                    // The code is returned whether the call succeeded or not. Callers have to
                    // compare it against the success constant themselves, since no exception
                    // signals a native failure.
                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("CreateSubnet({0},{1},{2},...)", _serverIpAddress, subnetAddress, subnetMask), ex);
                    // uint.MaxValue is the value this class returns for failures raised around the
                    // native call, such as a null argument or a conversion error. The exception
                    // itself is only logged and never rethrown from here.
                    return uint.MaxValue;
                }
            }
        }

        /// <summary>
        /// Deletes specified subnet
        /// </summary>
        /// <param name="subnetAddress">Subnet IP Address</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint DeleteSubnet(IPAddress subnetAddress)
        {
            // Deletion passes DhcpFullForce as the force flag. The subnet is identified by its
            // converted address alone, so no mask, name or host information is needed.
            using (_log.Block(string.Format("DeleteSubnet({0}, {1})", _serverIpAddress, subnetAddress)))
            {
                try
                {
                    // pripravim subnet address
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetAddress);

                    // zavolam volani s pozadavkem na zmazani subnetu (s force full flags :-) )
                    var retCode = PInvoke.MSDhcpAPI.DhcpDeleteSubnet(_serverIpAddress.ToString(), subnetIp, PInvoke.MSDhcpAPI.DHCP_FORCE_FLAG.DhcpFullForce);

                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("DeleteSubnet({0},{1},...) FAIL => code {2}", _serverIpAddress, subnetAddress, retCode);
                    }

                    // The native code is passed through exactly as returned, matching
                    // CreateSubnet, so a caller can handle create and delete failures with the
                    // same checks.
                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("DeleteSubnet({0},{1},...)", _serverIpAddress, subnetAddress), ex);
                    return uint.MaxValue;
                }
            }
        }

        #endregion

        #region ReservationOperations

        /// <summary>
        /// Adds new reservation to subnet
        /// </summary>
        /// <param name="subnetIpAddress">Subnet IP Address</param>
        /// <param name="reservationIpAddress">Reservation IP Address</param>
        /// <param name="reservationMaskAddress">Reservation Mask Address</param>
        /// <param name="reservationMacAddress">Reservation MAC Address</param>
        /// <param name="clientType">Reservation Dhcp client type</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint AddSubnetReservation(IPAddress subnetIpAddress, IPAddress reservationIpAddress, IPAddress reservationMaskAddress, string reservationMacAddress, ClientType clientType)
        {
            // Builds a chain of three unmanaged blocks: the MAC bytes, a DHCP_CLIENT_UID pointing
            // at them, and a DHCP_IP_RESERVATION_V4 pointing at that UID. The element data handed
            // to the native add call points at the last block. Every block must stay allocated
            // until the call returns, because the native side follows these pointers. That is why
            // freeing happens only in the finally block, never between the steps.
            using (_log.Block(string.Format("AddSubnetReservation({0}, {1}, {2}, {3}, {4})", _serverIpAddress, subnetIpAddress, reservationIpAddress, reservationMaskAddress, reservationMacAddress)))
            {
                PInvoke.MSDhcpAPI.DHCP_CLIENT_TYPE dct;

                // The switch runs before the try, so an undefined ClientType value throws
                // ArgumentOutOfRangeException to the caller instead of being logged as
                // uint.MaxValue. Each of the three defined values maps one-to-one onto a native
                // client type, which ends up in bAllowedClientTypes.
                switch (clientType)
                {
                    case ClientType.Dhcp:
                        dct = PInvoke.MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_DHCP;
                        break;
                    case ClientType.Bootp:
                        dct = PInvoke.MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_BOOTP;
                        break;
                    case ClientType.DhcpAndBootp:
                        dct = PInvoke.MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_BOTH;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("clientType", "Specified client type is not supported");
                }

                // All three pointers start as IntPtr.Zero so the finally block can tell which
                // allocations happened. If, say, the second AllocHGlobal throws, only the first
                // pointer is non-zero, and only that block is freed.
                var dhcpClientUidDataPtr = IntPtr.Zero;
                var dhcpClientUidPtr = IntPtr.Zero;
                var dhcpIpReservationPtr = IntPtr.Zero;

                // For a MAC that fails its pattern check, CreateClientUidData returns null.
                // Reading Length on that null throws NullReferenceException, which the catch below
                // logs and turns into uint.MaxValue before any memory has been allocated.
                try
                {
                    #region prepare

                    // priprava DATA parametru pro DHCP_CLIENT_UID, ktery obsahuje IP a MAC adresu pro rezervaci
                    var dhcpClientUidData = CreateClientUidData(reservationIpAddress, reservationMaskAddress, reservationMacAddress);

                    // alokuji pamet pro data
                    dhcpClientUidDataPtr = Marshal.AllocHGlobal(dhcpClientUidData.Length);

                    // kopiruji data pomoci Marshal.Copy
                    Marshal.Copy(dhcpClientUidData, 0, dhcpClientUidDataPtr, dhcpClientUidData.Length);

                    // naplnim DHCP_CLIENT_UID strukturu
                    var dhcpClientUid = new PInvoke.MSDhcpAPI.DHCP_CLIENT_UID { Data = dhcpClientUidDataPtr, DataLength = (uint)dhcpClientUidData.Length };

                    // alokuji pamet od dhcpClientUid
                    dhcpClientUidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpClientUid));

                    // kopiruji strukturu pomoci Marshal.StructureToPtr
                    Marshal.StructureToPtr(dhcpClientUid, dhcpClientUidPtr, true);

                    // prevedu IP adresu rezervace na uint
                    var reservationIp = ConvertIP.IPv4ToUInt32(reservationIpAddress);
                    
                    // naplnim DHCP_IP_RESERVATION_V4 strukturu
                    var dhcpIpReservation = new PInvoke.MSDhcpAPI.DHCP_IP_RESERVATION_V4 { ReservedIpAddress = reservationIp, ReservedForClient = dhcpClientUidPtr, bAllowedClientTypes = dct };

                    // alokuji pamet od dhcpIpReservation
                    dhcpIpReservationPtr = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpIpReservation));

                    // kopiruji strukturu pomoci Marshal.StructureToPtr
                    Marshal.StructureToPtr(dhcpIpReservation, dhcpIpReservationPtr, true);

                    #endregion

                    // naplnim subnetova element data
                    var subnetElementInfo = new PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5 { ElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpReservedIps, ElementValue = dhcpIpReservationPtr };


                    // prevedu IP adresu subnetu na uint
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetIpAddress);

                    // volam DhcpAddSubnetElementV5
                    var retCode = PInvoke.MSDhcpAPI.DhcpAddSubnetElementV5(_serverIpAddress.ToString(), subnetIp, ref subnetElementInfo);

                    // In this log format {2} is the return code and {3} to {5} are the reservation
                    // IP, mask and MAC, so the placeholders do not follow the argument order of
                    // the message text.
                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("AddReservation({0},{1},...) {3}, {4}, {5} FAIL => code {2}", _serverIpAddress, subnetIpAddress, retCode, reservationIpAddress, reservationMaskAddress, reservationMacAddress);
                    }

                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("AddReservation({0},{1},{2},{3},{4}...)", _serverIpAddress, subnetIpAddress, reservationIpAddress, reservationMaskAddress, reservationMacAddress), ex);
                    // Returning from the catch still runs the finally block, so the unmanaged
                    // blocks are freed on the exception path as well as after success or a native
                    // failure code.
                    return uint.MaxValue;
                }
                finally
                {
                    // uvolnim alokovanou paamet ve vice ruznych pripadech
                    new[] { dhcpClientUidDataPtr, dhcpClientUidPtr, dhcpIpReservationPtr }
                        .Where(ptr => ptr != IntPtr.Zero)
                        .ToList()
                        .ForEach(Marshal.FreeHGlobal);
                }
            }
        }

        /// <summary>
        /// Removes reservation from subnet
        /// </summary>
        /// <param name="subnetIpAddress">Subnet IP Address</param>
        /// <param name="reservationIpAddress">Reservation IP Address</param>
        /// <param name="reservationMaskAddress">Reservation Mask Address</param>
        /// <param name="reservationMacAddress">Reservation MAC Address</param>
        /// <param name="clientType">Reservation Dhcp client type</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint RemoveSubnetReservation(IPAddress subnetIpAddress, IPAddress reservationIpAddress, IPAddress reservationMaskAddress, string reservationMacAddress, ClientType clientType)
        {
            // Mirrors AddSubnetReservation step for step, with the same client type mapping, the
            // same three-block pointer chain and the same cleanup. It differs only in calling
            // DhcpRemoveSubnetElementV5 with DhcpFullForce. A change to how the reservation
            // element is built in one method has to be repeated in the other so both send the same
            // structure.
            using (_log.Block(string.Format("RemoveSubnetReservation({0}, {1}, {2}, {3}, {4})", _serverIpAddress, subnetIpAddress, reservationIpAddress, reservationMaskAddress, reservationMacAddress)))
            {
                PInvoke.MSDhcpAPI.DHCP_CLIENT_TYPE dct;

                // As in the add path, an unsupported clientType throws here, outside the try, and
                // so is not converted to uint.MaxValue.
                switch (clientType)
                {
                    case ClientType.Dhcp:
                        dct = PInvoke.MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_DHCP;
                        break;
                    case ClientType.Bootp:
                        dct = PInvoke.MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_BOOTP;
                        break;
                    case ClientType.DhcpAndBootp:
                        dct = PInvoke.MSDhcpAPI.DHCP_CLIENT_TYPE.CLIENT_TYPE_BOTH;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("clientType", "Specified client type is not supported");
                }

                // These pointers are zero-initialised for the same partial-allocation cleanup rule
                // as in AddSubnetReservation.
                var dhcpClientUidDataPtr = IntPtr.Zero;
                var dhcpClientUidPtr = IntPtr.Zero;
                var dhcpIpReservationPtr = IntPtr.Zero;

                // A MAC that does not match the pattern yields a null array, and the Length read
                // on it takes the NullReferenceException path to uint.MaxValue before anything is
                // allocated.
                try
                {
                    #region prepare

                    // priprava DATA parametru pro DHCP_CLIENT_UID, ktery obsahuje IP a MAC adresu pro rezervaci
                    var dhcpClientUidData = CreateClientUidData(reservationIpAddress, reservationMaskAddress, reservationMacAddress);

                    // alokuji pamet pro data
                    dhcpClientUidDataPtr = Marshal.AllocHGlobal(dhcpClientUidData.Length);

                    // kopiruji data pomoci Marshal.Copy
                    Marshal.Copy(dhcpClientUidData, 0, dhcpClientUidDataPtr, dhcpClientUidData.Length);

                    // naplnim DHCP_CLIENT_UID strukturu
                    var dhcpClientUid = new PInvoke.MSDhcpAPI.DHCP_CLIENT_UID { Data = dhcpClientUidDataPtr, DataLength = (uint)dhcpClientUidData.Length };

                    // alokuji pamet od dhcpClientUid
                    dhcpClientUidPtr = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpClientUid));

                    // kopiruji strukturu pomoci Marshal.StructureToPtr
                    Marshal.StructureToPtr(dhcpClientUid, dhcpClientUidPtr, true);

                    // prevedu IP adresu rezervace na uint
                    var reservationIp = ConvertIP.IPv4ToUInt32(reservationIpAddress);
                    
                    // naplnim DHCP_IP_RESERVATION_V4 strukturu
                    var dhcpIpReservation = new PInvoke.MSDhcpAPI.DHCP_IP_RESERVATION_V4 { ReservedIpAddress = reservationIp, ReservedForClient = dhcpClientUidPtr, bAllowedClientTypes = dct };

                    // alokuji pamet od dhcpIpReservation
                    dhcpIpReservationPtr = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpIpReservation));

                    // kopiruji strukturu pomoci Marshal.StructureToPtr
                    Marshal.StructureToPtr(dhcpIpReservation, dhcpIpReservationPtr, true);

                    #endregion

                    // naplnim subnetova element data
                    var subnetElementInfo = new PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5 { ElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpReservedIps, ElementValue = dhcpIpReservationPtr };


                    // prevedu IP adresu subnetu na uint
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetIpAddress);

                    // volam DhcpRemoveSubnetElementV5
                    var retCode = PInvoke.MSDhcpAPI.DhcpRemoveSubnetElementV5(_serverIpAddress.ToString(), subnetIp, ref subnetElementInfo, PInvoke.MSDhcpAPI.DHCP_FORCE_FLAG.DhcpFullForce);

                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("RemoveSubnetReservation({0},{1},...) {3}, {4}, {5} FAIL => code {2}", _serverIpAddress, subnetIpAddress, retCode, reservationIpAddress, reservationMaskAddress, reservationMacAddress);
                    }

                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("RemoveSubnetReservation({0},{1},{2},{3},{4},...)", _serverIpAddress, subnetIpAddress, reservationIpAddress, reservationMaskAddress, reservationMacAddress), ex);
                    // The finally block still frees whichever of the three blocks was allocated
                    // before the failure.
                    return uint.MaxValue;
                }
                finally
                {
                    // uvolnim alokovanou paamet ve vice ruznych pripadech
                    new[] { dhcpClientUidDataPtr, dhcpClientUidPtr, dhcpIpReservationPtr }
                        .Where(ptr => ptr != IntPtr.Zero)
                        .ToList()
                        .ForEach(Marshal.FreeHGlobal);
                }
            }
        }

        #endregion

        #region ExclusionOperations

        /// <summary>
        /// Adds new exclusion to subnet
        /// </summary>
        /// <param name="subnetIpAddress">Subnet IP Address</param>
        /// <param name="ipRange">Range of IP addresses that will be excluded from subnet</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint AddSubnetExclusion(IPAddress subnetIpAddress, IPRange ipRange)
        {
            // ipRange is dereferenced while the Block text is formatted, outside the try, so a
            // null range throws NullReferenceException to the caller. One DHCP_IP_RANGE is
            // marshaled into unmanaged memory because the element data carries only a pointer to
            // it, not the structure itself.
            using (_log.Block(string.Format("AddSubnetExclusion({0}, {1}, {2}, {3})", _serverIpAddress, subnetIpAddress, ipRange.StartAddress, ipRange.EndAddress)))
            {
                // Stays IntPtr.Zero until the allocation succeeds, so the finally block frees only
                // memory that exists.
                var dhcpIpRanges = IntPtr.Zero;

                try
                {
                    // prevedu IP adresy rozsahu na uint
                    var rangeStart = ConvertIP.IPv4ToUInt32(ipRange.StartAddress);
                    // Start and end are converted separately and sent as given. Any rule about
                    // their order or about the range lying inside the subnet is left to the
                    // server, whose status code is returned.
                    var rangeEnd = ConvertIP.IPv4ToUInt32(ipRange.EndAddress);

                    // naplnim strukturu DHCP_IP_RANGE
                    var dhcpIpRange = new PInvoke.MSDhcpAPI.DHCP_IP_RANGE { StartAddress = rangeStart, EndAddress = rangeEnd };

                    // alokuji pamet od dhcpIpRange
                    dhcpIpRanges = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpIpRange));

                    // kopiruji strukturu pomoci Marshal.StructureToPtr
                    Marshal.StructureToPtr(dhcpIpRange, dhcpIpRanges, true);

                    // naplnim subnetova element data
                    var subnetElementInfo = new PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5 { ElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpExcludedIpRanges, ElementValue = dhcpIpRanges };

                    // prevedu IP adresu subnetu na uint
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetIpAddress);

                    // volam DhcpAddSubnetElementV5
                    var retCode = PInvoke.MSDhcpAPI.DhcpAddSubnetElementV5(_serverIpAddress.ToString(), subnetIp, ref subnetElementInfo);

                    // A non-success code is logged with both ends of the range, so a rejected
                    // exclusion can be matched to its input.
                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("AddSubnetExclusion({0},{1},...) {3}, {4} FAIL => code {2}", _serverIpAddress, subnetIpAddress, retCode, ipRange.StartAddress, ipRange.EndAddress);
                    }

                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("AddSubnetExclusion({0},{1},{2},{3},...)", _serverIpAddress, subnetIpAddress, ipRange.StartAddress, ipRange.EndAddress), ex);
                    return uint.MaxValue;
                }
                finally
                {
                    // Freed only once the native call has returned, because the element data
                    // points at this block during the call.
                    if (dhcpIpRanges != IntPtr.Zero) Marshal.FreeHGlobal(dhcpIpRanges);
                }
            }
        }

        /// <summary>
        /// Removes exclusion from subnet IP addresses range
        /// </summary>
        /// <param name="subnetIpAddress">Subnet IP Address</param>
        /// <param name="ipRange">Range of IP addresses that will be excluded from subnet</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint RemoveSubnetExclusion(IPAddress subnetIpAddress, IPRange ipRange)
        {
            // Builds exactly the same single-range element as AddSubnetExclusion and sends it to
            // the remove call with DhcpFullForce. The excluded range is described only by its
            // start and end addresses. As in the add path, a null ipRange throws while the Block
            // text is formatted.
            using (_log.Block(string.Format("RemoveSubnetExclusion({0}, {1}, {2}, {3})", _serverIpAddress, subnetIpAddress, ipRange.StartAddress, ipRange.EndAddress)))
            {
                var dhcpIpRanges = IntPtr.Zero;

                try
                {
                    // prevedu IP adresy rozsahu na uint
                    var rangeStart = ConvertIP.IPv4ToUInt32(ipRange.StartAddress);
                    var rangeEnd = ConvertIP.IPv4ToUInt32(ipRange.EndAddress);

                    // naplnim strukturu DHCP_IP_RANGE
                    var dhcpIpRange = new PInvoke.MSDhcpAPI.DHCP_IP_RANGE { StartAddress = rangeStart, EndAddress = rangeEnd };

                    // alokuji pamet od dhcpIpRange
                    dhcpIpRanges = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpIpRange));

                    // kopiruji strukturu pomoci Marshal.StructureToPtr
                    Marshal.StructureToPtr(dhcpIpRange, dhcpIpRanges, true);

                    // naplnim subnetova element data
                    var subnetElementInfo = new PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5 { ElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpExcludedIpRanges, ElementValue = dhcpIpRanges };

                    // prevedu IP adresu subnetu na uint
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetIpAddress);

                    // volam DhcpRemoveSubnetElementV5
                    var retCode = PInvoke.MSDhcpAPI.DhcpRemoveSubnetElementV5(_serverIpAddress.ToString(), subnetIp, ref subnetElementInfo, PInvoke.MSDhcpAPI.DHCP_FORCE_FLAG.DhcpFullForce);

                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("RemoveSubnetExclusion({0},{1},...) {3}, {4} FAIL => code {2}", _serverIpAddress, subnetIpAddress, retCode, ipRange.StartAddress, ipRange.EndAddress);
                    }

                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("RemoveSubnetExclusion({0},{1},{2},{3}...)", _serverIpAddress, subnetIpAddress, ipRange.StartAddress, ipRange.EndAddress), ex);
                    return uint.MaxValue;
                }
                finally
                {
                    // Same rule as the add path: the block is freed in finally, after the call and
                    // on every return.
                    if (dhcpIpRanges != IntPtr.Zero) Marshal.FreeHGlobal(dhcpIpRanges);
                }
            }
        }

        #endregion

        #region DhcpOptions

        /// <summary>
        /// Sets subnet Dhcp Option
        /// </summary>
        /// <param name="subnetAddress">Subnet IP Address</param>
        /// <param name="option">Option</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint SetSubnetDhcpOption(IPAddress subnetAddress, OptionBase option)
        {
            // Dispatches on the option's runtime type. DnsSettingsOption is sent as option id 81
            // and LeaseTimeOption as id 51, both as DWORD values through the private overload,
            // which runs inside this method's Block scope. Any other OptionBase subclass is logged
            // and rejected with uint.MaxValue without contacting the server.
            using (_log.Block(string.Format("SetSubnetDhcpOption({0}, {1})", _serverIpAddress, subnetAddress)))
            {
                // A null option is answered with a log entry and uint.MaxValue rather than an
                // exception.
                if (option == null)
                {
                    _log.ErrorFormat("SetSubnetDnsSettings({0},{1}...) {2}", _serverIpAddress, subnetAddress, "option is null");
                    return uint.MaxValue;
                }

                // The is tests check assignability, so a subclass of either option class also
                // matches its branch. Their order decides which id wins if a type would match
                // both.
                if (option is DnsSettingsOption)
                    return SetSubnetDhcpOption(subnetAddress, PInvoke.MSDhcpAPI.DHCP_OPTION_DATA_TYPE.DhcpDWordOption, 81, (option as DnsSettingsOption).Value);
                if (option is LeaseTimeOption)
                    return SetSubnetDhcpOption(subnetAddress, PInvoke.MSDhcpAPI.DHCP_OPTION_DATA_TYPE.DhcpDWordOption, 51, (option as LeaseTimeOption).Value);

                // Reached only when neither type test matched, so the server is left unchanged.
                _log.ErrorFormat("RemoveSubnetOption({0},{1},...) {2}", _serverIpAddress, subnetAddress, "unkown object type");
                return uint.MaxValue;
            }
        }

        /// <summary>
        /// Sends a one-element option value of DWORD type, with no class or vendor name, scoped to
        /// the given subnet. value is a ulong and is stored in the 32-bit DWordOption.
        /// </summary>
        private uint SetSubnetDhcpOption(IPAddress subnetAddress, PInvoke.MSDhcpAPI.DHCP_OPTION_DATA_TYPE optionType, uint optionId, ulong value)
        {
            // Only the one DHCP_OPTION_DATA_ELEMENT lives in unmanaged memory. DHCP_OPTION_DATA
            // and the scope info are passed by ref, so the interop layer marshals them for the
            // duration of the call.
            var optionDataPointer = IntPtr.Zero;
            try
            {
                // value is narrowed from ulong to uint. In the default unchecked context only the
                // low 32 bits survive: 4294967297 (2^32 + 1) would be sent as 1, while 3600 passes
                // through unchanged.
                var optionData = new PInvoke.MSDhcpAPI.DHCP_OPTION_DATA_ELEMENT { OptionType = optionType, DWordOption = (uint)value };
                optionDataPointer = Marshal.AllocHGlobal(Marshal.SizeOf(optionData));
                Marshal.StructureToPtr(optionData, optionDataPointer, true);
                // NumElements is 1 to match the single element at optionDataPointer. A larger
                // count would need a contiguous array of that many elements at the same pointer,
                // or the server would read past the block.
                var dhcpOptionValue = new PInvoke.MSDhcpAPI.DHCP_OPTION_DATA { NumElements = 1, Elements = optionDataPointer };

                var subnetIp = ConvertIP.IPv4ToUInt32(subnetAddress);
                // The DhcpSubnetOptions scope type makes SubnetScopeInfo name the subnet whose
                // option value is written.
                var optionScopeInfo = new PInvoke.MSDhcpAPI.DHCP_OPTION_SCOPE_INFO { ScopeType = PInvoke.MSDhcpAPI.DHCP_OPTION_SCOPE_TYPE.DhcpSubnetOptions, SubnetScopeInfo = subnetIp };

                var result = PInvoke.MSDhcpAPI.DhcpSetOptionValueV5(_serverIpAddress.ToString(), 0, optionId, null, null, ref optionScopeInfo, ref dhcpOptionValue);

                if (result != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                {
                    // In this format {1} is the return code, {2} the value, {3} the subnet and {4}
                    // the option id, so a failed write shows all four.
                    _log.ErrorFormat("SetSubnetOption({0},{3}...) OptionId: {4} Value: {2} FAIL => code {1}", _serverIpAddress, result, value, subnetAddress, optionId);
                }
                return result;

            }
            catch (Exception ex)
            {
                _log.Error(string.Format("SetSubnetOption({0},{1},{2},{3}...)", _serverIpAddress, subnetAddress, optionId, value), ex);
                return uint.MaxValue;
            }
            finally
            {
                // Freed after the native call returns and also after a caught exception, since the
                // finally block runs on both returns.
                if (optionDataPointer != IntPtr.Zero) Marshal.FreeHGlobal(optionDataPointer);
            }
        }

        /// <summary>
        /// Removes subnet Dhcp Option
        /// </summary>
        /// <param name="subnetAddress">Subnet IP Address</param>
        /// <param name="option">Option</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint RemoveSubnetDhcpOption(IPAddress subnetAddress, OptionBase option)
        {
            // Resolves the option object to the same ids the set path uses, 81 for
            // DnsSettingsOption and 51 for LeaseTimeOption, then delegates to the id overload,
            // which opens a second, nested Block. The option's Value plays no part, because
            // removal needs only the id.
            using (_log.Block(string.Format("RemoveSubnetDhcpOption({0}, {1})", _serverIpAddress, subnetAddress)))
            {
                // Null and unknown option types both return uint.MaxValue after logging, mirroring
                // the set path, so neither reaches the server.
                if (option == null)
                {
                    _log.ErrorFormat("RemoveSubnetOption({0},{1},...) {2}", _serverIpAddress, subnetAddress, "option is null");
                    return uint.MaxValue;
                }

                uint id;
                if (option is DnsSettingsOption)
                    id = 81;
                else if (option is LeaseTimeOption)
                    id = 51;
                else
                {
                    _log.ErrorFormat("RemoveSubnetOption({0},{1},...) {2}", _serverIpAddress, subnetAddress, "unkown object type");
                    return uint.MaxValue;
                }
                return RemoveSubnetDhcpOption(subnetAddress, id);
            }
        }

        /// <summary>
        /// Removes subnet Dhcp Option
        /// </summary>
        /// <param name="subnetAddress">Subnet IP Address</param>
        /// <param name="optionId">Option Id</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint RemoveSubnetDhcpOption(IPAddress subnetAddress, uint optionId)
        {
            // Removal names only the option id within the subnet scope. No unmanaged memory is
            // involved, so there is no finally block.
            using (_log.Block(string.Format("RemoveSubnetDhcpOption({0}, {1})", _serverIpAddress, subnetAddress)))
            {
                try
                {
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetAddress);
                    var optionScopeInfo = new PInvoke.MSDhcpAPI.DHCP_OPTION_SCOPE_INFO { ScopeType = PInvoke.MSDhcpAPI.DHCP_OPTION_SCOPE_TYPE.DhcpSubnetOptions, SubnetScopeInfo = subnetIp };

                    // Passes the same 0 flags and null class and vendor names as
                    // SetSubnetDhcpOption, so removal uses the same arguments the set path writes
                    // with.
                    var result = PInvoke.MSDhcpAPI.DhcpRemoveOptionValueV5(_serverIpAddress.ToString(), 0, optionId, null, null, ref optionScopeInfo);

                    if (result != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("RemoveSubnetOption({0},{2}...) {3} FAIL => code {1}", _serverIpAddress, result, subnetAddress, optionId);
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    // The id is logged after the ellipsis so a failure shows which option was
                    // being removed.
                    _log.Error(string.Format("RemoveSubnetOption({0},{1},...) {2}", _serverIpAddress, subnetAddress, optionId), ex);
                    return uint.MaxValue;
                }
                
            }

                
        }

        #endregion

        #region IpRange

        /// <summary>
        /// Add new IP address range to subnet
        /// </summary>
        /// <param name="subnetIpAddress">Subnet IP Address</param>
        /// <param name="ipRange">Range of IP addresses that will be added to subnet</param>
        /// <param name="type">Element Type</param>
        /// <param name="bootpAllocated">Number of BOOTP leases from ServerRange. Same as number of MAC reservations for this range.</param>
        /// <param name="maxBootpAllowed">Maximum number of leases allowed on server for BOOTP clients from ServerRange.</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint AddSubnetIpRange(IPAddress subnetIpAddress, IPRange ipRange, ElementType type, uint? bootpAllocated, uint? maxBootpAllowed)
        {
            // Maps the public ElementType onto one of four native range element types. It then
            // sends either a DHCP_BOOTP_IP_RANGE, for BOOTP-only ranges, which carries the two
            // allocation counts, or a plain DHCP_IP_RANGE for the other three types. For those
            // three types bootpAllocated and maxBootpAllowed are ignored even when they are set.
            using (_log.Block(string.Format("AddSubnetIpRange({0}, {1}, {2}, {3})", _serverIpAddress, subnetIpAddress, ipRange.StartAddress, ipRange.EndAddress)))
            {
                PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE dhcpSubnetElementType;
                // Undefined ElementType values throw ArgumentOutOfRangeException before the try,
                // so they reach the caller as exceptions rather than as uint.MaxValue.
                switch (type)
                {
                    case ElementType.IpRange:
                        dhcpSubnetElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRanges;
                        break;
                    case ElementType.DhcpIpRange:
                        dhcpSubnetElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesDhcpOnly;
                        break;
                    case ElementType.BootpIpRange:
                        dhcpSubnetElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesBootpOnly;
                        break;
                    case ElementType.DhcpAndBootpIpRange:
                        dhcpSubnetElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesDhcpBootp;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("type", "Specified element type is not supported");
                }

                // Example: type BootpIpRange with bootpAllocated 0 and maxBootpAllowed null
                // returns uint.MaxValue here, before any conversion or allocation. The same nulls
                // with type IpRange pass, because those counts are not used for plain ranges.
                if (dhcpSubnetElementType == PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesBootpOnly && (!bootpAllocated.HasValue || !maxBootpAllowed.HasValue)) // BOOTP only => BootpAllocated & MaxBootpAllowed must be set
                {
                    _log.Error("elementType is BootpOnly and bootpAllocated or maxBootpAllowed was not set");
                    return uint.MaxValue;
                }

                // Zero until one of the two branches below allocates, so the finally block frees
                // only a block that was actually taken.
                var dhcpIpRanges = IntPtr.Zero;

                try
                {   
                    // prevedu IP adresy rozsahu na uint
                    var rangeStart = ConvertIP.IPv4ToUInt32(ipRange.StartAddress);
                    var rangeEnd = ConvertIP.IPv4ToUInt32(ipRange.EndAddress);

                    // After the guard above, BootpOnly always comes with both values, so a
                    // BOOTP-only element never goes through the plain-range branch.
                    if (dhcpSubnetElementType == PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesBootpOnly && bootpAllocated.HasValue && maxBootpAllowed.HasValue)
                    {
                        // ElementType = DhcpIpRangesBootpOnly
                        // naplnim strukturu DHCP_BOOTP_IP_RANGE
                        var dhcpBootpIpRange = new PInvoke.MSDhcpAPI.DHCP_BOOTP_IP_RANGE { StartAddress = rangeStart, EndAddress = rangeEnd, BootpAllocated = bootpAllocated.Value, MaxBootpAllocated = maxBootpAllowed.Value };

                        // alokuji pamet od dhcpBootpIpRange
                        dhcpIpRanges = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpBootpIpRange));

                        // kopiruji strukturu pomoci Marshal.StructureToPtr
                        Marshal.StructureToPtr(dhcpBootpIpRange, dhcpIpRanges, true);
                    }
                    else
                    {
                        // naplnim strukturu DHCP_IP_RANGE
                        var dhcpIpRange = new PInvoke.MSDhcpAPI.DHCP_IP_RANGE { StartAddress = rangeStart, EndAddress = rangeEnd };

                        // alokuji pamet od dhcpIpRange
                        dhcpIpRanges = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpIpRange));

                        // kopiruji strukturu pomoci Marshal.StructureToPtr
                        Marshal.StructureToPtr(dhcpIpRange, dhcpIpRanges, true);
                    }

                    // naplnim subnetova element data
                    var subnetElementInfo = new PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5 { ElementType = dhcpSubnetElementType, ElementValue = dhcpIpRanges };

                    // prevedu IP adresu subnetu na uint
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetIpAddress);

                    // volam DhcpAddSubnetElementV5
                    var retCode = PInvoke.MSDhcpAPI.DhcpAddSubnetElementV5(_serverIpAddress.ToString(), subnetIp, ref subnetElementInfo);

                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("AddSubnetIpRange({0},{1},...) {3}, {4} FAIL => code {2}", _serverIpAddress.ToString(), subnetIpAddress, retCode, ipRange.StartAddress, ipRange.EndAddress);
                    }

                    // As elsewhere, native failures come back as their own codes and only
                    // exceptions become uint.MaxValue.
                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("AddSubnetIpRange({0},{1},{2},{3},...)", _serverIpAddress, subnetIpAddress, ipRange.StartAddress, ipRange.EndAddress), ex);
                    return uint.MaxValue;
                }
                finally
                {
                    // Frees the single block, whichever of the two structure sizes was allocated,
                    // after the native call.
                    if (dhcpIpRanges != IntPtr.Zero) Marshal.FreeHGlobal(dhcpIpRanges);
                }
            }
        }

        /// <summary>
        /// Removes IP address range from subnet
        /// </summary>
        /// <param name="subnetIpAddress">Subnet IP Address</param>
        /// <param name="ipRange">Range of IP addresses that will be added to subnet</param>
        /// <param name="type">Element Type</param>
        /// <param name="bootpAllocated">Number of BOOTP leases from ServerRange. Same as number of MAC reservations for this range.</param>
        /// <param name="maxBootpAllowed">Maximum number of leases allowed on server for BOOTP clients from ServerRange.</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint RemoveSubnetIpRange(IPAddress subnetIpAddress, IPRange ipRange, ElementType type, uint? bootpAllocated, uint? maxBootpAllowed)
        {
            // Builds the element exactly as AddSubnetIpRange does, including the check on the
            // BOOTP-only counts, and passes it to DhcpRemoveSubnetElementV5 with DhcpFullForce.
            // The two methods have to keep the same type mapping and structure choice so that
            // removal describes a range the same way it was added.
            using (_log.Block(string.Format("RemoveSubnetIpRange({0}, {1}, {2}, {3})", _serverIpAddress, subnetIpAddress, ipRange.StartAddress, ipRange.EndAddress)))
            {
                PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE dhcpSubnetElementType;
                switch (type)
                {
                    case ElementType.IpRange:
                        dhcpSubnetElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRanges;
                        break;
                    case ElementType.DhcpIpRange:
                        dhcpSubnetElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesDhcpOnly;
                        break;
                    case ElementType.BootpIpRange:
                        dhcpSubnetElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesBootpOnly;
                        break;
                    case ElementType.DhcpAndBootpIpRange:
                        dhcpSubnetElementType = PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesDhcpBootp;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("type", "Specified element type is not supported");
                }

                // Removing a BOOTP-only range still needs both counts, because the
                // DHCP_BOOTP_IP_RANGE it sends carries them. If either is missing, uint.MaxValue
                // is returned without a native call.
                if (dhcpSubnetElementType == PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesBootpOnly && (!bootpAllocated.HasValue || !maxBootpAllowed.HasValue)) // BOOTP only => BootpAllocated & MaxBootpAllowed must be set
                {
                    _log.Error("elementType is BootpOnly and bootpAllocated or maxBootpAllowed was not set");
                    return uint.MaxValue;
                }

                var dhcpIpRanges = IntPtr.Zero;

                try
                {
                    // prevedu IP adresy rozsahu na uint
                    var rangeStart = ConvertIP.IPv4ToUInt32(ipRange.StartAddress);
                    var rangeEnd = ConvertIP.IPv4ToUInt32(ipRange.EndAddress);

                    // After the guard above, this condition reduces to the type test alone.
                    if (dhcpSubnetElementType == PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_TYPE.DhcpIpRangesBootpOnly && bootpAllocated.HasValue && maxBootpAllowed.HasValue)
                    {
                        // ElementType = DhcpIpRangesBootpOnly
                        // naplnim strukturu DHCP_BOOTP_IP_RANGE
                        var dhcpBootpIpRange = new PInvoke.MSDhcpAPI.DHCP_BOOTP_IP_RANGE { StartAddress = rangeStart, EndAddress = rangeEnd, BootpAllocated = bootpAllocated.Value, MaxBootpAllocated = maxBootpAllowed.Value };

                        // alokuji pamet od dhcpBootpIpRange
                        dhcpIpRanges = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpBootpIpRange));

                        // kopiruji strukturu pomoci Marshal.StructureToPtr
                        Marshal.StructureToPtr(dhcpBootpIpRange, dhcpIpRanges, true);
                    }
                    else
                    {
                        // naplnim strukturu DHCP_IP_RANGE
                        var dhcpIpRange = new PInvoke.MSDhcpAPI.DHCP_IP_RANGE { StartAddress = rangeStart, EndAddress = rangeEnd };

                        // alokuji pamet od dhcpIpRange
                        dhcpIpRanges = Marshal.AllocHGlobal(Marshal.SizeOf(dhcpIpRange));

                        // kopiruji strukturu pomoci Marshal.StructureToPtr
                        Marshal.StructureToPtr(dhcpIpRange, dhcpIpRanges, true);
                    }

                    // naplnim subnetova element data
                    var subnetElementInfo = new PInvoke.MSDhcpAPI.DHCP_SUBNET_ELEMENT_DATA_V5 { ElementType = dhcpSubnetElementType, ElementValue = dhcpIpRanges };

                    // prevedu IP adresu subnetu na uint
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetIpAddress);

                    // volam DhcpRemoveSubnetElementV5
                    var retCode = PInvoke.MSDhcpAPI.DhcpRemoveSubnetElementV5(_serverIpAddress.ToString(), subnetIp, ref subnetElementInfo, PInvoke.MSDhcpAPI.DHCP_FORCE_FLAG.DhcpFullForce);

                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("RemoveSubnetIpRange({0},{1},...) {3}, {4} FAIL => code {2}", _serverIpAddress, subnetIpAddress, retCode, ipRange.StartAddress, ipRange.EndAddress);
                    }

                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("RemoveSubnetIpRange({0},{1},{2},{3},...)", _serverIpAddress, subnetIpAddress, ipRange.StartAddress, ipRange.EndAddress), ex);
                    return uint.MaxValue;
                }
                finally
                {
                    // Freed in finally so the block is released on success, on a native failure
                    // code and on a caught exception alike.
                    if (dhcpIpRanges != IntPtr.Zero) Marshal.FreeHGlobal(dhcpIpRanges);
                }
            }
        }

        #endregion

        #region ClientInfo

        /// <summary>
        /// Sets client info, if client exists, update it, if not, creates new client entry
        /// </summary>
        /// <param name="info">Reservation client info</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint SetClientInfo(ReservationClientInfo info)
        {
            // info is dereferenced for the Block text outside the try, so a null info throws to
            // the caller. The MAC bytes go into unmanaged memory, but the DHCP_CLIENT_UID holding
            // their pointer is embedded by value in DHCP_CLIENT_INFO, so that byte buffer is the
            // only allocation to free.
            using (_log.Block(String.Format("SetClientInfo({0}, {1}, {2}, {3}, {4}, {5}, {6})", _serverIpAddress, info.Name, info.Description, info.IpAddress, info.MaskAddress, info.MAC, info.LeaseExpire)))
            {
                var dhcpClientUidDataPtr = IntPtr.Zero;

                // An invalid MAC makes CreateClientUidData return null, and the Length read on it
                // throws NullReferenceException. The catch turns that into uint.MaxValue before
                // anything is allocated.
                try
                {
                    // priprava DATA parametru pro DHCP_CLIENT_UID, ktery obsahuje IP a MAC adresu pro rezervaci
                    var dhcpClientUidData = CreateClientUidData(info.IpAddress, info.MaskAddress, info.MAC);

                    // alokuji pamet pro data
                    dhcpClientUidDataPtr = Marshal.AllocHGlobal(dhcpClientUidData.Length);

                    // kopiruji data pomoci Marshal.Copy
                    Marshal.Copy(dhcpClientUidData, 0, dhcpClientUidDataPtr, dhcpClientUidData.Length);

                    // naplnim DHCP_CLIENT_UID strukturu
                    var dhcpClientUid = new PInvoke.MSDhcpAPI.DHCP_CLIENT_UID { Data = dhcpClientUidDataPtr, DataLength = (uint)dhcpClientUidData.Length };

                    // nastavim se puvodni datum na lease
                    var expireDate = default(PInvoke.MSDhcpAPI.DATE_TIME);
                    expireDate.Initializer(DateTime.MaxValue);


                    // convertuji owner IP adresu
                    var ownerIp = ConvertIP.IPv4ToUInt32(info.OwnerIpAddress);

                    // vytvorim hostinfo pro owner hosta
                    var ownerHostInfo = new PInvoke.MSDhcpAPI.DHCP_HOST_INFO { HostName = info.OwnerHostName, IpAddress = ownerIp, NetBiosName = info.OwnerNetBiosName };

                    // prevedu IP adresy na uint
                    var ip = ConvertIP.IPv4ToUInt32(info.IpAddress);
                    // Client IP and mask are converted separately. Like the UID, the owner host
                    // record built just above is embedded by value in the client structure.
                    var mask = ConvertIP.IPv4ToUInt32(info.MaskAddress);

                    // naplnim DHCP_CLIENT_INFO
                    var clientInfo = new PInvoke.MSDhcpAPI.DHCP_CLIENT_INFO
                    {
                        ClientComment = info.Description,
                        ClientHardwareAddress = dhcpClientUid,
                        ClientIpAddress = ip,
                        ClientLeaseExpires = expireDate,
                        ClientName = info.Name,
                        OwnerHost = ownerHostInfo,
                        SubnetMask = mask
                    };
                    // The client structure is passed by ref and marshaled for the call. Its UID
                    // still points at the unmanaged MAC buffer, so that buffer must outlive this
                    // line, which the finally block provides.
                    var retCode = PInvoke.MSDhcpAPI.DhcpSetClientInfo(_serverIpAddress.ToString(), ref clientInfo);

                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("SetClientInfo({0},...) {2}, {3}, {4} FAIL => code {1}", _serverIpAddress, retCode, info.IpAddress, info.MaskAddress, info.MAC);
                    }

                    return retCode;

                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("SetClientInfo({0},...) {1}, {2}, {3}", _serverIpAddress, info.IpAddress, info.MaskAddress, info.MAC), ex);
                    return uint.MaxValue;
                }
                finally
                {
                    // The only unmanaged block in this method, released after the call or after a
                    // caught exception.
                    if (dhcpClientUidDataPtr != IntPtr.Zero) Marshal.FreeHGlobal(dhcpClientUidDataPtr);
                }
            }

        }

        /// <summary>
        /// Removes client info from server databse
        /// </summary>
        /// <param name="clientIpAddress">Client IP Address</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint RemoveClientInfo(IPAddress clientIpAddress)
        {
            // The client is looked up by IP address only, through the DhcpClientIpAddress search
            // type, so no MAC or name is needed. No unmanaged memory is allocated.
            using (_log.Block(String.Format("RemoveClientInfo({0}, {1})", _serverIpAddress, clientIpAddress)))
            {
                try
                {
                    // prevedu IP adresy na uint
                    var ip = ConvertIP.IPv4ToUInt32(clientIpAddress);

                    // naplnim DHCP_CLIENT_SEARCH_INFO
                    var dhcpClientSearchInfo = new PInvoke.MSDhcpAPI.DHCP_CLIENT_SEARCH_INFO
                        {
                            SearchType = PInvoke.MSDhcpAPI.DHCP_CLIENT_SEARCH_INFO_TYPE.DhcpClientIpAddress,
                            ClientIpAddress = ip
                        };

                    // zavolam DhcpDeleteClientInfo
                    var retCode = PInvoke.MSDhcpAPI.DhcpDeleteClientInfo(_serverIpAddress.ToString(), ref dhcpClientSearchInfo);

                    // A non-success code is logged with the client address and returned unchanged.
                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("DeleteClientInfo({0},...) {2} FAIL => code {1}", _serverIpAddress, retCode,  clientIpAddress);
                    }

                    return retCode;

                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("DeleteClientInfo({0},...) {1}", _serverIpAddress, clientIpAddress), ex);
                    return uint.MaxValue;
                }
            }
                
        }

        #endregion

        #region DelayOffer

        /// <summary>
        /// Sets delay of offer for specified subnet
        /// </summary>
        /// <param name="subnetAddress">Subnet IP Address</param>
        /// <param name="timeInMs">Offer delay in miliseconds</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint SetSubnetDelayOffer(IPAddress subnetAddress, ushort timeInMs)
        {
            // A ushort cannot be negative, so only values above 1000 are rejected: 1000 is sent,
            // while 1001 returns uint.MaxValue without contacting the server.
            using (_log.Block(String.Format("SetSubnetDelayOffer({0}, {1}, {2})", _serverIpAddress, subnetAddress, timeInMs)))
            {
                try
                {
                    if (timeInMs < 0 || timeInMs > 1000) // funkcni rozsah
                    {
                        _log.ErrorFormat("SetSubnetDelayOffer({0},...) {1}, Ivalid value: {2}", _serverIpAddress, subnetAddress, timeInMs);
                        return uint.MaxValue;
                    }


                    // prevedu IP adresy sbunetu na uint
                    var ip = ConvertIP.IPv4ToUInt32(subnetAddress);

                    // zavolam DhcpSetSubnetDelayOffer
                    var retCode = PInvoke.MSDhcpAPI.DhcpSetSubnetDelayOffer(_serverIpAddress.ToString(), ip, timeInMs);

                    // RpcSProcNumberOutOfRange is not returned like other codes but raised as a
                    // SystemException, so unlike every other native code it reaches the caller as
                    // an exception.
                    if (retCode == (uint)PInvoke.MSDhcpLibConsts.RpcSProcNumberOutOfRange)
                    {
                        throw new SystemException("Procedure number is out of range (not supported case, Windows Server 2008 is setting value for Windows Server 2003)");
                    }
                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("SetSubnetDelayOffer({0},{2},...) {3} FAIL => code {1}", _serverIpAddress, retCode, subnetAddress, timeInMs);
                    }

                    return retCode;
                }
                catch (SystemException)
                {
                    // Any SystemException is rethrown unchanged. That covers the one raised above
                    // and also common runtime exceptions such as NullReferenceException or
                    // ArgumentException, since they derive from SystemException. Only exceptions
                    // outside that hierarchy reach the handler below, which logs them and returns
                    // uint.MaxValue.
                    throw;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("SetSubnetDelayOffer({0},...) {1}, {2}", _serverIpAddress, subnetAddress, timeInMs), ex);
                    return uint.MaxValue;
                }
            }
        }

        #endregion

        #region SetSubnetInfo

        /// <summary>
        /// Sets subnet informations
        /// </summary>
        /// <param name="subnetAddress">Subnet IP Address</param>
        /// <param name="subnetMask">Subnet IP Address</param>
        /// <param name="subnetName">Name of subnet</param>
        /// <param name="subnetComment">Subnet comment</param>
        /// <param name="primaryHostInfo">Subnet host informations</param>
        /// <returns>0 for success, non-zero for failure</returns>
        public uint SetSubnetInfo(IPAddress subnetAddress, IPAddress subnetMask, string subnetName, string subnetComment, HostInfo primaryHostInfo)
        {
            // Builds the same DHCP_SUBNET_INFO as CreateSubnet, including the enabled state, and
            // sends it to DhcpSetSubnetInfo. Each call therefore sends the enabled state along
            // with the given name, comment, mask and primary host. A null primaryHostInfo fails
            // inside the try and yields uint.MaxValue.
            using (_log.Block(String.Format("SetSubnetInfo({0}, {1}, {2}, {3}, {4})", _serverIpAddress, subnetAddress, subnetMask, subnetName, subnetComment)))
            {
                try
                {
                    // pripravim primary host info
                    var primaryHostIp = ConvertIP.IPv4ToUInt32(primaryHostInfo.IpAddress);
                    var phi = new PInvoke.MSDhcpAPI.DHCP_HOST_INFO { HostName = primaryHostInfo.HostName, IpAddress = primaryHostIp, NetBiosName = primaryHostInfo.NetBiosName };

                    // pripravim subnet address a mask
                    var subnetIp = ConvertIP.IPv4ToUInt32(subnetAddress);
                    // As in CreateSubnet, the subnet address from this conversion is used both as
                    // the call argument and inside the structure, so the two always agree.
                    var subnetMaskIp = ConvertIP.IPv4ToUInt32(subnetMask);

                    // pripravim subnet informace
                    var info = new PInvoke.MSDhcpAPI.DHCP_SUBNET_INFO
                    {
                        SubnetAddress = subnetIp,
                        SubnetMask = subnetMaskIp,
                        SubnetName = subnetName,
                        SubnetComment = subnetComment,
                        PrimaryHost = phi,
                        SubnetState = PInvoke.MSDhcpAPI.DHCP_SUBNET_STATE.DhcpSubnetEnabled
                    };

                    // zavolam volani s pozadavkem na nastaveni informaci o subnetu
                    var retCode = PInvoke.MSDhcpAPI.DhcpSetSubnetInfo(_serverIpAddress.ToString(), subnetIp, ref info);

                    if (retCode != (uint)PInvoke.MSDhcpLibConsts.ErrorSuccess)
                    {
                        _log.ErrorFormat("SetSubnetInfo({0},{1},...) FAIL => code {2}", _serverIpAddress, subnetAddress, retCode);
                    }

                    // The native code is returned unchanged, so success is ErrorSuccess and any
                    // other value is the server's own error.
                    return retCode;
                }
                catch (Exception ex)
                {
                    _log.Error(string.Format("SetSubnetInfo({0},{1},{2},...)", _serverIpAddress, subnetAddress, subnetMask), ex);
                    return uint.MaxValue;
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Turns a MAC string into its six bytes for the DHCP_CLIENT_UID data, or returns null when
        /// the string does not match the pattern. Example: "00-1A-2B-3C-4D-5E" becomes the bytes
        /// 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E, so a non-null result always has length 6.
        /// </summary>
        private static byte[] CreateClientUidData(IPAddress ipAddress, IPAddress maskAddress, string mac)
        {
            var index = 0;
            var macBytes = new byte[6];

            // The pattern demands exactly six two-digit hex groups joined by ':' or '-', and the
            // separators may be mixed, so "00:1A-2B:3C-4D:5E" passes. A null mac makes
            // Regex.IsMatch throw ArgumentNullException, which reaches the calling method's try
            // block.
            if (!Regex.IsMatch(mac, @"^([0-9a-fA-F]{2}[:-]){5}([0-9a-fA-F]{2})$")) return null;

            // After the pattern check the split always yields exactly six non-empty parts, so
            // index never runs past the six-byte array.
            var parts = mac.Split(new[] {":", "-"}, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < parts.Length; ++i)
            {
                var part = parts[i];
                // convert the hex string into a byte
                var value = Convert.ToByte(part, 16);
                // Convert.ToByte with base 16 accepts both letter cases, so "1a" and "1A" both
                // give 26. Bytes are stored in the order the groups appear in the string.
                macBytes[index++] = value;
            }

            return macBytes;
        }
        #endregion
    }
}
