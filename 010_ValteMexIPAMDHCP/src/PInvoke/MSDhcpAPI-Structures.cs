using System;
using System.Net;
using System.Runtime.InteropServices;

namespace ValteMex.IPAM.DHCP.PInvoke
{
    internal partial class MSDhcpAPI
    {
        #region Enum

        #region Sub Enum

        /// <summary>
        /// The position of each value is its native number. SearchType chooses which overlapping
        /// member of DHCP_CLIENT_SEARCH_INFO is read.
        /// </summary>
        public enum DHCP_CLIENT_SEARCH_INFO_TYPE : uint
        {
            DhcpClientIpAddress,
            DhcpClientHardwareAddress,
            DhcpClientName,
        }

        /// <summary>
        /// The declaration order gives the native values: DhcpFullForce is 0 and DhcpNoForce is 1.
        /// </summary>
        public enum DHCP_FORCE_FLAG : uint
        {
            DhcpFullForce,
            DhcpNoForce
        }

        /// <summary>
        /// These values are positional and must stay in native order. OptionType in
        /// DHCP_OPTION_DATA_ELEMENT uses them to pick the meaningful union member.
        /// </summary>
        public enum DHCP_OPTION_DATA_TYPE : uint
        {
            DhcpByteOption,
            DhcpWordOption,
            DhcpDWordOption,
            DhcpDWordDWordOption,
            DhcpIpAddressOption,
            DhcpStringDataOption,
            DhcpBinaryDataOption,
            DhcpEncapsulatedDataOption,
            DhcpIpv6AddressOption
        }

        /// <summary>
        /// ScopeType chooses the member of DHCP_OPTION_SCOPE_INFO the server reads. Subnet uses
        /// SubnetScopeInfo, reserved uses ReservedScopeInfo, and default or global use neither.
        /// </summary>
        public enum DHCP_OPTION_SCOPE_TYPE : uint
        {
            DhcpDefaultOptions,
            DhcpGlobalOptions,
            DhcpSubnetOptions,
            DhcpReservedOptions,
            DhcpMScopeOptions
        }

        public enum DHCP_OPTION_TYPE : uint
        {
            DhcpUnaryElementTypeOption,
            DhcpArrayTypeOption
        }

        /// <summary>
        /// Values 0 to 3 are implicit and 5 to 7 are explicit. No member here is given the value 4.
        /// </summary>
        public enum DHCP_SUBNET_ELEMENT_TYPE : uint
        {
            DhcpIpRanges,
            DhcpSecondaryHosts,
            DhcpReservedIps,
            DhcpExcludedIpRanges,
            DhcpIpRangesDhcpOnly = 5,
            DhcpIpRangesDhcpBootp = 6,
            DhcpIpRangesBootpOnly = 7
        }

        /// <summary>
        /// SubnetInfo.Initializer folds these five native states into three managed ones.
        /// </summary>
        public enum DHCP_SUBNET_STATE : uint
        {
            DhcpSubnetEnabled,
            DhcpSubnetDisabled,
            DhcpSubnetEnabledSwitched,
            DhcpSubnetDisabledSwitched,
            DhcpSubnetInvalidState
        }

        #endregion

        #region Mut Enum

        /// <summary>
        /// Represents the type of client to which a reservation leases an IP address.
        /// </summary>
        public enum DHCP_CLIENT_TYPE : byte
        {
            /// <summary>
            /// Declared as byte to match the one-byte native field. CLIENT_TYPE_BOTH is 1 | 2 = 3.
            /// </summary>
            CLIENT_TYPE_DHCP = 1,
            CLIENT_TYPE_BOOTP = 2,
            CLIENT_TYPE_BOTH = CLIENT_TYPE_BOOTP | CLIENT_TYPE_DHCP
        }

        #endregion

        #endregion

        #region Struc

        #region Sub struc

        /// <summary>
        /// Represents a native (unmanaged) network IP address structure that is serialized "in-line" (without an extra level of indirection) within another DHCP structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class DHCP_IP_ADDRESS
        {
            /// <summary>
            /// The <see cref="T:System.Net.IPAddress" />, represented as a four-byte unsigned integer value.
            /// </summary>
            public UInt32 IPAddress;
        }

        /// <summary>
        /// Provides a means of serializing a .NET <see cref="T:System.DateTime" /> structure as "in-line" (without an extra level of indirection) in an DHCP API structure.
        /// </summary>
        /// <remarks>
        /// Time information is represented as a 64-bit <see cref="T:System.Runtime.InteropServices.ComTypes.FILETIME" />.
        /// </remarks>
        public struct DATE_TIME
        {
            /// <summary>
            /// Low word first, then high word, in the same order as a native FILETIME. Swapping
            /// them misreads every timestamp.
            /// </summary>
            public uint dwLowDateTime;
            public uint dwHighDateTime;

            /// <summary>
            /// Sentinel values are handled before conversion. Zero becomes MinValue. High
            /// 0x7FFFFFFF with low 0xFFFFFFFF becomes MaxValue, because that FILETIME lies beyond
            /// DateTime's range and FromFileTime would throw.
            /// </summary>
            public DateTime ToDateTime()
            {
                if (dwHighDateTime == 0 && dwLowDateTime == 0)
                    return DateTime.MinValue;
                if (dwHighDateTime == int.MaxValue && dwLowDateTime == UInt32.MaxValue)
                    return DateTime.MaxValue;

                // The cast to long comes before the shift so the high bits are kept. Example: high
                // 1, low 2 gives 4294967298. FromFileTime returns local time.
                long ft = ((long)dwHighDateTime << 32) | dwLowDateTime;
                return DateTime.FromFileTime(ft);
            }

            /// <summary>
            /// The time must be at or after 1601 UTC, otherwise ToFileTime throws. MinValue and
            /// MaxValue are therefore not turned back into the sentinels ToDateTime recognises.
            /// </summary>
            public void Initializer(DateTime time)
            {
                // Both halves come from the same input, so the two ToFileTime calls agree.
                dwHighDateTime = (uint)(time.ToFileTime() >> 32);
                dwLowDateTime = (uint) (time.ToFileTime() & uint.MaxValue);
            }
        }

        /// <summary>
        /// Represents an MIB (Management Information Base) subnet scope information structure
        /// for a DHCP server.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SCOPE_MIB_INFO
        {
            /// <summary>
            /// Network address, in big-endian byte order, as an unsigned integer. Usually referred to as the subnet ID.
            /// </summary>
            public UInt32 Subnet;

            /// <summary>
            /// Total number of addresses in the scope that are currently in use.
            /// </summary>
            public UInt32 NumAddressesInuse;

            /// <summary>
            /// Total number of addresses in the scope that are still available.
            /// </summary>
            public UInt32 NumAddressesFree;

            /// <summary>
            /// Total number of addresses in the scope that have been offered by the DHCP server using BOOTP (Bootstrap Protocol) and DHCP, but have not yet been leased.
            /// </summary>
            public UInt32 NumPendingOfferes;
        }

        /// <summary>
        /// A native union. OptionType sits at offset 0 and every value member overlaps at offset 4.
        /// Only the member that matches OptionType holds meaningful data. None of the members are
        /// object references, which is what allows them to overlap.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public class DHCP_OPTION_DATA_ELEMENT
        {
            #region Declarations

            [FieldOffset(0x0)] public DHCP_OPTION_DATA_TYPE OptionType;

            [FieldOffset(0x4)] public byte ByteOption;

            [FieldOffset(0x4)] public UInt16 WordOption;

            [FieldOffset(0x4)] public UInt32 DWordOption;

            [FieldOffset(0x4)] public DWORD_DWORD DWordDWordOption;

            [FieldOffset(0x4)] public UInt32 IpAddressOption;

            [FieldOffset(0x4)] public IntPtr StringOption;

            [FieldOffset(0x4)] public DHCP_BINARY_DATA BinaryDataOption;

            [FieldOffset(0x4)] public DHCP_BINARY_DATA EncapsulatedDataOption;

            [FieldOffset(0x4)] public IntPtr Ipv6AddressDataOption;

            #endregion
        }

        [StructLayout(LayoutKind.Sequential)]
        public class DHCP_OPTION_VALUE
        {
            #region Declarations

            public UInt32 OptionID;
            public DHCP_OPTION_DATA Value;

            #endregion
        }

        /// <summary>
        /// Managed only. It is never marshalled, so it carries no layout attributes and can use
        /// string and DateTime freely.
        /// </summary>
        public struct CUSTOM_CLIENT_INFO
        {
            public string ClientName;

            public string IpAddress;

            public string MacAddress;
            public DateTime ClientLeaseExpire;
        }

        /// <summary>
        /// One element of the array that DHCP_SERVER_INFO_ARRAY.Servers points to. The strings are
        /// copied when the structure is marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DHCPDS_SERVER
        {
            #region Declarations

            public uint Version;

            [MarshalAs(UnmanagedType.LPWStr)] public string ServerName;

            public uint ServerAddress;

            public uint Flags;

            public uint State;

            [MarshalAs(UnmanagedType.LPWStr)] public string DsLocation;

            public uint DsLocType;

            #endregion
        }

        /// <summary>
        /// Data points to DataLength bytes inside the native buffer. It is valid only until that
        /// buffer is freed.
        /// </summary>
        public struct DHCP_BINARY_DATA
        {
            #region Declarations

            public UInt32 DataLength;
            public IntPtr Data;

            #endregion
        }

        public struct DHCP_BOOTP_IP_RANGE
        {
            #region Declarations

            /// <summary>
            /// Network-order starting address.
            /// </summary>
            public UInt32 StartAddress;

            /// <summary>
            /// Network-order ending address.
            /// </summary>
            public UInt32 EndAddress;

            /// <summary>
            /// Total number of Bootp clients served till now.
            /// </summary>
            public UInt32 BootpAllocated;

            public UInt32 MaxBootpAllocated;

            #endregion
        }

        /// <summary>
        /// The field order must match the native structure exactly, because instances are read from
        /// native memory. ClientHardwareAddress.Data stays a pointer into that memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DHCP_CLIENT_INFO
        {
            #region Declarations

            /// <summary>
            /// Represents the IP address of this client.
            /// </summary>
            public uint ClientIpAddress;
            /// <summary>
            /// Represents the network mask of this client.
            /// </summary>
            public uint SubnetMask;

            /// <summary>
            /// Represents the hardware (MAC) address of this client.
            /// </summary>
            public DHCP_CLIENT_UID ClientHardwareAddress;

            /// <summary>
            /// Represents the name of this client.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string ClientName;
            /// <summary>
            /// Represents a DHCP-client supplied comment.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string ClientComment;
            /// <summary>
            /// Represents the time this lease expires.
            /// </summary>
            public MSDhcpAPI.DATE_TIME ClientLeaseExpires;

            public DHCP_HOST_INFO OwnerHost;

            #endregion
        }

        /// <summary>
        /// Clients points to NumElements pointers, each to a DHCP_CLIENT_INFO. It does not point to
        /// the structures laid out inline.
        /// </summary>
        public struct DHCP_CLIENT_INFO_ARRAY
        {
            #region Declarations

            public UInt32 NumElements;
            public IntPtr Clients;

            #endregion
        }

        /// <summary>
        /// SearchType at offset 0 selects the member at offset 4. ClientName is an IntPtr because a
        /// string reference cannot overlap value fields in explicit layout.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DHCP_CLIENT_SEARCH_INFO
        {
            #region Declarations

            [FieldOffset(0)]
            public DHCP_CLIENT_SEARCH_INFO_TYPE SearchType;

            [FieldOffset(4)]
            public UInt32 ClientIpAddress;

            [FieldOffset(4)]
            public DHCP_CLIENT_UID ClientHardwareAddress;

            [FieldOffset(4)]
            public IntPtr ClientName;

            #endregion
        }

        #endregion



        /// <summary>
        /// Data points to DataLength bytes of client identifier. SubnetClientInfo reads only the
        /// last six bytes of it as the MAC address.
        /// </summary>
        public struct DHCP_CLIENT_UID
        {
            #region Declarations

            public UInt32 DataLength;
            public IntPtr Data;

            #endregion
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DHCP_HOST_INFO
        {
            #region Declarations

            /// <summary>
            /// Represents a DHCP host supplied IP address.
            /// </summary>
            public UInt32 IpAddress;

            /// <summary>
            /// Represents a DHCP host supplied NetBios name.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string NetBiosName;

            /// <summary>
            /// Represents a DHCP host supplied host name.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string HostName;

            #endregion
        }

        /// <summary>
        /// IPAddresses points to NumElements consecutive 32-bit addresses.
        /// </summary>
        public struct DHCP_IP_ARRAY
        {
            #region Declarations

            public UInt32 NumElements;
            public IntPtr IPAddresses;

            #endregion
        }



        public struct DHCP_IP_RANGE
        {
            #region Declarations

            /// <summary>
            /// Network-order starting address.
            /// </summary>
            public UInt32 StartAddress;

            /// <summary>
            /// Network-order ending address.
            /// </summary>
            public UInt32 EndAddress;

            #endregion
        }

        /// <summary>
        /// ReservedForClient points to a DHCP_CLIENT_UID that must remain valid for the duration of
        /// the call.
        /// </summary>
        public struct DHCP_IP_RESERVATION_V4
        {
            #region Declarations

            /// <summary>
            /// Represents the IPv4 address.
            /// </summary>
            public UInt32 ReservedIpAddress;

            /// <summary>
            /// Represents a pointer to a DHCP unique identifier belonging to a client.
            /// </summary>
            public IntPtr ReservedForClient;

            /// <summary>
            /// Represents the type of client to which this reservation leases the IP address <see cref="ReservedIpAddress" />.
            /// </summary>
            public MSDhcpAPI.DHCP_CLIENT_TYPE bAllowedClientTypes;

            #endregion
        }

        /// <summary>
        /// ScopeInfo points to Scopes consecutive SCOPE_MIB_INFO records of four UInt32 fields (16
        /// bytes) each.
        /// </summary>
        public struct DHCP_MIB_INFO
        {
            #region Declarations

            public UInt32 Discovers;
            public UInt32 Offers;
            public UInt32 Requests;
            public UInt32 Acks;
            public UInt32 Naks;
            public UInt32 Declines;
            public UInt32 Releases;
            public MSDhcpAPI.DATE_TIME ServerStartTime;
            public UInt32 Scopes;
            public IntPtr ScopeInfo;

            #endregion
        }

        public struct DHCP_OPTION
        {
            #region Declarations

            public uint OptionID;

            [MarshalAs(UnmanagedType.LPWStr)] public string OptionName;

            [MarshalAs(UnmanagedType.LPWStr)] public string OptionComment;

            public DHCP_OPTION_DATA DefaultValue;

            public DHCP_OPTION_TYPE OptionType;

            #endregion
        }

        /// <summary>
        /// Elements points to NumElements consecutive DHCP_OPTION_DATA_ELEMENT entries. A unary
        /// option has one element.
        /// </summary>
        public struct DHCP_OPTION_DATA
        {
            #region Declarations

            public UInt32 NumElements;
            public IntPtr Elements;

            #endregion
        }

        /// <summary>
        /// ScopeType at offset 0 selects which overlapping field at offset 4 the server uses.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct DHCP_OPTION_SCOPE_INFO
        {
            #region Declarations

            [FieldOffset(0)]
            public DHCP_OPTION_SCOPE_TYPE ScopeType;

            [FieldOffset(4)]
            public UInt32 SubnetScopeInfo;

            [FieldOffset(4)]
            public DHCP_RESERVED_SCOPE ReservedScopeInfo;

            #endregion
        }

        /// <summary>
        /// Values points to NumElements consecutive DHCP_OPTION_VALUE records.
        /// </summary>
        public struct DHCP_OPTION_VALUE_ARRAY
        {
            #region Declarations

            public UInt32 NumElements;
            public IntPtr Values;

            #endregion
        }

        public struct DHCP_RESERVED_SCOPE
        {
            #region Declarations

            public UInt32 ReservedIpAddress;
            public UInt32 ReservedIpSubnetAddress;

            #endregion
        }

        /// <summary>
        /// Servers points to NumElements consecutive DHCPDS_SERVER records.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct DHCP_SERVER_INFO_ARRAY
        {
            #region Declarations

            public UInt32 Flags;
            public UInt32 NumElements;
            public IntPtr Servers;

            #endregion
        }

        /// <summary>
        /// ElementType decides what ElementValue points to. IP ranges use DHCP_BOOTP_IP_RANGE,
        /// reservations use DHCP_IP_RESERVATION_V4, and exclusions use DHCP_IP_RANGE.
        /// </summary>
        public struct DHCP_SUBNET_ELEMENT_DATA_V5
        {
            #region Declarations

            public DHCP_SUBNET_ELEMENT_TYPE ElementType;
            public IntPtr ElementValue;

            #endregion
        }

        /// <summary>
        /// Elements points to NumElements consecutive DHCP_SUBNET_ELEMENT_DATA_V5 records.
        /// </summary>
        public struct DHCP_SUBNET_ELEMENT_INFO_ARRAY_V5
        {
            #region Declarations

            public UInt32 NumElements;
            public IntPtr Elements;

            #endregion
        }

        /// <summary>
        /// Passed by ref when creating or changing a scope. The two strings are marshalled as wide
        /// strings for the duration of the call.
        /// </summary>
        public struct DHCP_SUBNET_INFO
        {
            #region Declarations

            public UInt32 SubnetAddress;
            public UInt32 SubnetMask;

            [MarshalAs(UnmanagedType.LPWStr)] public string SubnetName;

            [MarshalAs(UnmanagedType.LPWStr)] public string SubnetComment;

            public DHCP_HOST_INFO PrimaryHost;

            public DHCP_SUBNET_STATE SubnetState;

            #endregion
        }

        /// <summary>
        /// Two 32-bit halves used for DhcpDWordDWordOption values.
        /// </summary>
        public struct DWORD_DWORD
        {
            #region Declarations

            public UInt32 UpperWord1;
            public UInt32 LowerWord2;

            #endregion
        }

        #endregion
    }
}
