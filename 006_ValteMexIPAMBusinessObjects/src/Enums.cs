using System;
using System.Net;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

using System.Xml.Serialization;


namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// This is the ScanInstance status type.
    /// </summary>
    [DataContract(Name = "ScanInstanceStatus", Namespace = "http://www.valtemex.com/ipam")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public enum ScanInstanceStatus
    {
        /// <summary>
        /// Zero is the value a DataContract field holds when no status was sent, so Unknown also
        /// covers a missing value. The EnumMember strings are what goes on the wire, so renaming a
        /// member does not break clients, but changing a string does.
        /// </summary>
        [EnumMember(Value = "Unknown")]
        Unknown = 0,
        [EnumMember(Value = "InProgress")]
        InProgress = 1,
        [EnumMember(Value = "Queued")]
        Queued = 2,
        [EnumMember(Value = "Waiting")]
        Waiting = 3,
    }

    /// <summary>
    /// This is the ScanInstanceType type.
    /// </summary>
    [DataContract(Name = "ScanInstanceType", Namespace = "http://www.valtemex.com/ipam")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public enum ScanInstanceType
    {
        /// <summary>
        /// Zero is what a scan type that was never set reads as. The numbers and the EnumMember
        /// strings are part of the data contract, so keep both fixed.
        /// </summary>
        [EnumMember(Value = "Unknown")]
        Unknown = 0,
        [EnumMember(Value = "FirstScan")]
        FirstScan = 1,
        [EnumMember(Value = "UserDriven")]
        UserDriven = 2,
        [EnumMember(Value = "Scheduled")]
        Scheduled = 3,
    }

    /// <summary>
    /// This is the IPNodeStatus.
    /// </summary>
    [DataContract(Name = "IPNodeStatus", Namespace = "http://www.valtemex.com/ipam")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [Flags]
    public enum IPNodeStatus
    {
        /// <summary>
        /// This is a Flags enum, so each state has its own bit and states can be combined. For
        /// example, Used | Reserved is 0x5. Unknown is zero, so it can never be tested with
        /// HasFlag, because every value has the zero flag. Compare it with == instead.
        /// </summary>
        [EnumMember]
        Unknown = 0x0,
        [EnumMember]
        Used = 0x1,
        [EnumMember]
        Available = 0x2,
        /// <summary>
        /// Any new state must take the next free bit, 0x10. A value such as 0x3 would overlap Used
        /// and Available.
        /// </summary>
        [EnumMember]
        Reserved = 0x4,
        /// <summary>
        /// IP Address was probed, but the probe returned no data.
        /// </summary>
        [EnumMember]
        Transient = 0x8,
    }

    /// <summary>
    /// Validation contract.
    /// </summary>
    internal interface IValidate
    {
        /// <summary>
        /// Indicates whether the object is valid.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Validates the object.
        /// </summary>
        void Validate();
    }

    /// <summary>
    /// This is the ModifiedBy.
    /// </summary>
    [Flags]
    [DataContract(Name = "ModifiedBy", Namespace = "http://www.valtemex.com/ipam")]
    public enum ModifiedBy : short
    {
        /// <summary>
        /// This enum is short, so bits can only go up to 0x4000. Adding 0x8000 would set the sign
        /// bit and make the value negative.
        /// </summary>
        [EnumMember]
        None = 0x0,
        /// <summary>
        /// Each source of a change is one bit, so a node changed by several sources holds their OR.
        /// For example, Icmp | Dns is 0x5.
        /// </summary>
        [EnumMember]
        Icmp = 0x1,
        [EnumMember]
        Snmp = 0x2,
        [EnumMember]
        Dns = 0x4,
        [EnumMember]
        Dhcp = 0x8,
        [EnumMember]
        Arp = 0x10,
        /// <summary>
        /// Manual and Import sit far above the probe bits, at 0x2000 and 0x4000. This leaves 0x20
        /// to 0x1000 free for more discovery sources without moving user-driven sources.
        /// </summary>
        [EnumMember]
        Manual = 0x2000,
        [EnumMember]
        Import = 0x4000,
    }

    /// <summary>
    /// This is the SNMPAuthMethod.
    /// </summary>
    [DataContract(Name = "SNMPAuthMethod", Namespace = "http://www.valtemex.com/ipam")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public enum SNMPAuthMethod
    {
        /// <summary>
        /// Zero is Unknown, meaning nothing was chosen, and None is 1, meaning no authentication
        /// was chosen on purpose. Do not merge the two.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        None = 1,
        [EnumMember]
        MD5 = 2,
        [EnumMember]
        SHA1 = 3,
    }

    /// <summary>
    /// This is the SNMPPrivMethod.
    /// </summary>
    [DataContract(Name = "SNMPPrivMethod", Namespace = "http://www.valtemex.com/ipam")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public enum SNMPPrivMethod
    {
        /// <summary>
        /// As with SNMPAuthMethod, zero means not set and None is the explicit choice of no privacy
        /// protocol.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        None = 1,
        [EnumMember]
        DES56 = 2,
        [EnumMember]
        AES128 = 3,
    }

    /// <summary>
    /// This is the SettingCategory.
    /// </summary>
    [DataContract(Name = "SettingCategory", Namespace = "http://www.valtemex.com/ipam")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public enum SettingCategory
    {
        /// <summary>
        /// Zero means a setting with no category, so a missing value does not read as Global.
        /// </summary>
        [EnumMember(Value = "Unknown")]
        Unknown = 0,
        [EnumMember(Value = "Global")]
        Global = 1,
        [EnumMember(Value = "User")]
        User = 2,
    }

    /// <summary>
    /// Internal settings keys
    /// </summary>
    public enum InternalStatusKey
    {
        /// <summary>
        /// evaluation, registered or ok; null when not licensed
        /// </summary>
        LicensingStatus = 0,
        /// <summary>
        /// current number of licensed IPs
        /// </summary>
        LicensingCountCurrent,
        /// <summary>
        /// maximum number of licensed IPs
        /// </summary>
        LicensingCountMax,
        /// <summary>
        /// Paid, Evaluation, Subscription or null when not licensed
        /// </summary>
        LicensingMode,
        /// <summary>
        /// number of days remaining till expiration
        /// </summary>
        LicensingDaysRemain,
        /// <summary>
        /// evaluation end date for current license
        /// </summary>
        LicensingEvaluationEnd,
        /// <summary>
        /// maintenance end date for current license
        /// </summary>
        LicensingMaintenanceEnd,
        /// <summary>
        /// full license as sent by user
        /// </summary>
        LicensingActivationKey
    }

    /// <summary>
    /// Holds business layer setting names.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Default", Justification = "There are multiple default names, this has to differentiate among them")]
    public static class SettingName
    {
        /// <summary>
        /// These strings are the stored setting keys. Changing one orphans any value already saved
        /// under the old key.
        /// </summary>
        public const string SETTING_DEFAULT_CIDR = "Defaults.SubnetCidr";
        public const string SETTING_DEFAULT_VLAN = "Defaults.SubnetVLAN";
        public const string SETTING_DEFAULT_SCANENABLE = "Defaults.ScanEnable";
        public const string SETTING_DEFAULT_SCANINTERVAL = "Defaults.ScanInterval";
        public const string SETTING_DEFAULT_ADDIPS = "Defaults.SubnetAddIPs";
        public const string SETTING_DEFAULT_IMPORT_SHOW_INTROPAGE = "Defaults.ImportShowIntropage";
        public const string SETTING_DEFAULT_NEIGHBORSCANENABLE = "Defaults.NeighborScanEnable";
        public const string SETTING_DEFAULT_NEIGHBORSCANINTERVAL = "Defaults.NeighborScanInterval";

        public const string SETTING_UI_MGT_TREESORTBYADDR = "UI.MgtTreeSortByAddr";
        public const string SETTING_UI_MGT_TREEMAXITEMS = "UI.MgtTreeMaxItems";
        public const string SETTING_UI_MGT_TREEFIRSTCOLWIDTH = "UI.MgtTreeFirstColWidth";
        public const string SETTING_UI_MGT_GRIDPAGESIZE = "UI.MgtGridPageSize";
        public const string SETTING_UI_MGT_IPGRIDPAGESIZE = "UI.MgtIPGridPageSize";

        public const string SETTING_THRESHOLD_SUBNETUSAGEWARNING = "Threshold.SubnetUsageWarning";
        public const string SETTING_THRESHOLD_SUBNETUSAGECRITICAL = "Threshold.SubnetUsageCritical";

        public const string SETTING_EVENTS_MAXLIFE = "Events.MaxLife";
        public const string SETTING_IPHISTORY_MAXLIFE = "IPHistory.MaxLife";

        /// <summary>
        /// This key has no matching member in the nested enums below, so code that builds keys from
        /// those enums cannot reach it.
        /// </summary>
        public const string SETTING_SYSTEM_ENABLEDUPLICATEDSUBNETS = "SystemSetting.EnableDuplicatedSubnets";

        /// <summary>
        /// Each member name here matches the text after "Defaults." in the constants above. Only
        /// five of the eight constants have a member.
        /// </summary>
        public enum Defaults
        {
            SubnetCidr,
            SubnetVLAN,
            ScanEnable,
            ScanInterval,
            SubnetAddIPs,
        }

        /// <summary>
        /// Each member name matches the text after "UI." in the SETTING_UI_MGT constants.
        /// </summary>
        public enum UI
        {
            MgtTreeSortByAddr,
            MgtTreeMaxItems,
            MgtTreeFirstColWidth,
            MgtGridPageSize,
            MgtIPGridPageSize,
        }

        /// <summary>
        /// Each member name matches the text after "Threshold." in the threshold constants.
        /// </summary>
        public enum Threshold
        {
            SubnetUsageWarning,
            SubnetUsageCritical,
        }

        /// <summary>
        /// Events config
        /// </summary>
        public enum Events
        {
            /// <summary>
            /// Maximum number of days to keep events in database
            /// </summary>
            MaxLife,
        }

        /// <summary>
        /// IP History config
        /// </summary>
        public enum IPHistory
        {
            /// <summary>
            /// Maximum number of days to keep IP history in database
            /// </summary>
            MaxLife,
        }

        /// <summary>
        /// This is 90 days, the default for Events.MaxLife.
        /// </summary>
        public const int Default_Events_MaxLife = 90;

        /// <summary>
        /// This is 365 days, the default for IPHistory.MaxLife.
        /// </summary>
        public const int Default_IPHistory_MaxLife = 365;

        public const string SETTING_IMPORT_DONTSHOW_INTROPAGE = "Import.DontShowIntroPage";

        public const string SETTING_CUSTOM_DONTSHOW_WARNING = "Custom.DontShowCustomWarning";
    }

    /// <summary>
    /// This is the SettingValueType.
    /// </summary>
    [DataContract(Name = "SettingValueType", Namespace = "http://www.valtemex.com/ipam")]
    public enum SettingValueType
    {
        /// <summary>
        /// Unknown is -1, which keeps zero for String. A value that was never set therefore reads
        /// as String, not Unknown. The members after String count up from 0, so Integer is 1 and
        /// Double is 5. Inserting a member would renumber the ones after it.
        /// </summary>
        [EnumMember(Value = "Unknown")]
        Unknown = -1,
        [EnumMember(Value = "String")]
        String = 0,
        [EnumMember(Value = "Integer")]
        Integer,
        [EnumMember(Value = "DateTime")]
        DateTime,
        [EnumMember(Value = "Boolean")]
        Boolean,
        [EnumMember(Value = "TimeSpan")]
        TimeSpan,
        [EnumMember(Value = "Double")]
        Double,
    }

    namespace Credentials
    {
        /// <summary>
        /// This is the CLI protocol
        /// </summary>
        [DataContract(Name = "CLIProtocol", Namespace = "http://www.valtemex.com/credentials")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Big enum with all the possible protocols, not really complex")]      
        public enum CLIProtocolType
        {
            /// <summary>
            /// This enum uses the credentials namespace, not the ipam one, so its contract names
            /// differ from the other enums.
            /// </summary>
            [EnumMember(Value = "Telnet")]
            Telnet = 0,
            [EnumMember(Value = "SSH")]
            SSH,
        }
    }

    /// <summary>
    /// This is the UIJobCompletionState.
    /// </summary>
    [DataContract(Name = "UIJobCompletionState", Namespace = "http://www.valtemex.com/ipam")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public enum UIJobCompletionState
    {
        /// <summary>
        /// The members after Unknown count up implicitly, so Queued is 1 and Finished is 6. Insert
        /// new states only at the end, or stored and serialized numbers will shift.
        /// </summary>
        [EnumMember(Value = "Unknown")]
        Unknown = 0,
        [EnumMember(Value = "Queued")]
        Queued,
        [EnumMember(Value = "Running")]
        Running,
        [EnumMember(Value = "Canceling")]
        Canceling,
        [EnumMember(Value = "Canceled")]
        Canceled,
        [EnumMember(Value = "Failed")]
        Failed,
        [EnumMember(Value = "Finished")]
        Finished,
    }

}
