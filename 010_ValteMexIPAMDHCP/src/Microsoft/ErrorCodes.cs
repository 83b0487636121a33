/*
 * Gives names to numeric DHCP server error codes, so a status number can be cast to ErrorCodes and
 * read by name. The named values fall in two blocks, 20000 to 20054 and 20070 to 20088, with gaps.
 * A number with no member still casts without error, but ToString then returns its digits and
 * Enum.IsDefined returns false.
 */
namespace ValteMex.IPAM.DHCP.Microsoft
{
    public enum ErrorCodes
    {
        /// <summary>
        /// Because UNKNOWN is zero, it is also the value of an unset ErrorCodes field or
        /// default(ErrorCodes), so a code that was never assigned reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,  // it is not defined in winerror.h, it is used for other cases

        /// <summary>
        /// Some names lack the ERROR_ prefix, such as DHCP_REGISTRY_INIT_FAILED, so code that
        /// matches members by name must use each spelling as written.
        /// </summary>
        DHCP_REGISTRY_INIT_FAILED = 20000,
        DHCP_DATABASE_INIT_FAILED = 20001,
        DHCP_RPC_INIT_FAILED = 20002,
        DHCP_NETWORK_INIT_FAILED = 20003,
        ERROR_DHCP_SUBNET_EXISTS = 20004,
        DHCP_SUBNET_NOT_PRESENT = 20005,
        ERROR_DHCP_PRIMARY_NOT_FOUND = 20006,
        ERROR_DHCP_ELEMENT_CANT_REMOVE = 20007,
        /// <summary>
        /// No member is numbered 20008, so casting 20008 gives an unnamed value.
        /// </summary>
        ERROR_DHCP_OPTION_EXISTS = 20009,
        DHCP_OPTION_NOT_PRESENT = 20010,
        ERROR_DHCP_ADDRESS_NOT_AVAILABLE = 20011,
        ERROR_DHCP_RANGE_FULL = 20012,
        ERROR_DHCP_JET_ERROR = 20013,
        ERROR_DHCP_CLIENT_EXISTS = 20014,
        ERROR_DHCP_INVALID_DHCP_MESSAGE = 20015,
        DHCP_INVALID_DHCP_CLIENT = 20016,
        DHCP_SERVICE_PAUSED = 20017,
        ERROR_DHCP_NOT_RESERVED_CLIENT = 20018,
        ERROR_DHCP_RESERVED_CLIENT = 20019,
        ERROR_DHCP_RANGE_TOO_SMALL = 20020,
        ERROR_DHCP_IPRANGE_EXISTS = 20021,
        ERROR_DHCP_RESERVEDIP_EXISTS = 20022,
        DHCP_INVALID_RANGE = 20023,
        ERROR_DHCP_RANGE_EXTENDED = 20024,
        ERROR_DHCP_RANGE_EXTENSION_TOO_SMALL = 20025,
        ERROR_DHCP_WARNING_RANGE_EXTENDED_LESS = 20026,
        ERROR_DHCP_JET_CONV_REQUIRED = 20027,
        ERROR_DHCP_SERVER_INVALID_BOOT_FILE_TABLE = 20028,
        ERROR_DHCP_SERVER_UNKNOWN_BOOT_FILE_NAME = 20029,
        ERROR_DHCP_SUPER_SCOPE_NAME_TOO_LONG = 20030,
        /// <summary>
        /// 20031 has no member, and the code after 20030 is 20032.
        /// </summary>
        ERROR_DHCP_IP_ADDRESS_IN_USE = 20032,
        ERROR_DHCP_LOG_FILE_PATH_TOO_LONG = 20033,
        ERROR_DHCP_UNSUPPORTED_CLIENT = 20034,
        ERROR_DHCP_SERVER_INTERFACE_NOTIFICATION_EVENT = 20035,
        ERROR_DHCP_JET97_CONV_REQUIRED = 20036,
        ERROR_DHCP_ROGUE_INIT_FAILED = 20037,
        ERROR_DHCP_ROGUE_SAMSHUTDOWN = 20038,
        ERROR_DHCP_ROGUE_NOT_AUTHORIZED = 20039,
        ERROR_DHCP_ROGUE_DS_UNREACHABLE = 20040,
        ERROR_DHCP_ROGUE_DS_CONFLICT = 20041,
        ERROR_DHCP_ROGUE_NOT_OUR_ENTERPRISE = 20042,
        ERROR_DHCP_STANDALONE_IN_DS = 20043,
        ERROR_DHCP_CLASS_NOT_FOUND = 20044,
        ERROR_DHCP_CLASS_ALREADY_EXISTS = 20045,
        ERROR_DHCP_SCOPE_NAME_TOO_LONG = 20046,
        ERROR_DHCP_DEFAULT_SCOPE_EXISTS = 20047,
        ERROR_DHCP_CANT_CHANGE_ATTRIBUTE = 20048,
        ERROR_DHCP_IPRANGE_CONV_ILLEGAL = 20049,
        ERROR_DHCP_NETWORK_CHANGED = 20050,
        ERROR_DHCP_CANNOT_MODIFY_BINDINGS = 20051,
        /// <summary>
        /// This is a separate value from ERROR_DHCP_SUBNET_EXISTS (20004), so a check for an
        /// existing subnet needs to test both.
        /// </summary>
        ERROR_DHCP_SUBNET_EXISTS2 = 20052,
        ERROR_DHCP_MSCOPE_EXISTS = 20053,
        /// <summary>
        /// After 20054 the numbering skips to 20070, and values 20055 through 20069 have no name
        /// here.
        /// </summary>
        ERROR_DHCP_MSCOPE_RANGE_TOO_SMALL = 20054,

        /// <summary>
        /// dhcpssdk -    The message is 'No DS servers available'
        /// </summary>
        ERROR_DDS_NO_DS_AVAILABLE = 20070,
        /// <summary>
        /// Severity: Error, The message is 'We hit an unknown error while creating the dhcp root container in Active Directory.  Please examine the error printed above and perform corrective action before restarting the DHCP server'
        /// </summary>
        ERROR_DDS_NO_DHCP_ROOT = 20071,
        /// <summary>
        /// The ERROR_DDS_ block runs without gaps from 20070 to 20088.
        /// </summary>
        ERROR_DDS_UNEXPECTED_ERROR = 20072,
        ERROR_DDS_TOO_MANY_ERRORS = 20073,
        ERROR_DDS_DHCP_SERVER_NOT_FOUND = 20074,
        ERROR_DDS_OPTION_ALREADY_EXISTS = 20075,
        ERROR_DDS_OPTION_DOES_NOT_EXIST = 20076,
        ERROR_DDS_CLASS_EXISTS = 20077,
        ERROR_DDS_CLASS_DOES_NOT_EXIST = 20078,
        ERROR_DDS_SERVER_ALREADY_EXISTS = 20079,
        ERROR_DDS_SERVER_DOES_NOT_EXIST = 20080,
        /// <summary>
        /// Unlike its neighbours, this name has no ERROR_ prefix.
        /// </summary>
        DDS_SERVER_ADDRESS_MISMATCH = 20081,
        ERROR_DDS_SUBNET_EXISTS = 20082,
        ERROR_DDS_SUBNET_HAS_DIFF_SUPER_SCOPE = 20083,
        ERROR_DDS_SUBNET_NOT_PRESENT = 20084,
        ERROR_DDS_RESERVATION_NOT_PRESENT = 20085,
        ERROR_DDS_RESERVATION_CONFLICT = 20086,
        ERROR_DDS_POSSIBLE_RANGE_CONFLICT = 20087,
        /// <summary>
        /// 20088 is the highest named value, and larger numbers cast to an unnamed value.
        /// </summary>
        ERROR_DDS_RANGE_DOES_NOT_EXIST = 20088,
    }
}
