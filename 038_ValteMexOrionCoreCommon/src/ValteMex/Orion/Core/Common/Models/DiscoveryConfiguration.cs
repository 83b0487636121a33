/*
 * Carries a whole discovery profile. The engine and profile ids live in DiscoveryConfigurationBase
 * and are reached here through the ProfileID and EngineID wrappers. The scan, schedule, import and
 * credential settings are this class's own DataMembers. The constructor gives the text fields, the
 * status and the five lists non-null starting values. Timeouts and intervals are TimeSpans and
 * counts are ints.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A whole discovery profile: the base's engine, profile and plug-in settings plus the scan,
    /// schedule and import settings of the profile row.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class DiscoveryConfiguration : DiscoveryConfigurationBase
    {
        /// <summary>
        /// These defaults hold only for objects built with new. DataContract and binary
        /// deserialization do not run constructors, so any list or string the sender omits stays
        /// null.
        /// </summary>
        public DiscoveryConfiguration()
        {
            // Assigning null here goes through the wrapper to the base's ProfileId.
            ProfileID = null;
            Name = string.Empty;
            Description = string.Empty;
            MyAddress = string.Empty;
            // The status starts as Unknown with an empty message, so Status is never null on a
            // freshly built profile.
            Status = new DiscoveryComplexStatus(ValteMex.Orion.Core.Models.Enums.DiscoveryStatus.Unknown, string.Empty);
            AddressRange = new List<IPAddressRange>();
            SubnetList = new List<Subnet>();
            BulkList = new List<string>();
            Snmp = new List<SnmpEntry>();
            VMwareCredentials = new List<VMCredential>();
        }

        /// <summary>The base's ProfileId under the name the profile code uses.</summary>
        public int? ProfileID
        {
            // The wrapper keeps no state of its own and has no DataMember, so the value travels
            // only under the base's member.
            get { return ProfileId; }
            set { ProfileId = value; }
        }

        /// <summary>The base's EngineId under the name the profile code uses.</summary>
        public int EngineID
        {
            // As with ProfileID, reads and writes go straight to the base's EngineId.
            get { return EngineId; }
            set { EngineId = value; }
        }

        [DataMember] public string Name { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public DiscoveryComplexStatus Status { get; set; }
        [DataMember] public int SnmpRetries { get; set; }
        [DataMember] public TimeSpan SnmpTimeout { get; set; }
        [DataMember] public TimeSpan SearchTimeout { get; set; }
        [DataMember] public TimeSpan RepeatInterval { get; set; }
        [DataMember] public int HopCount { get; set; }
        [DataMember] public int SipSocket { get; set; }
        [DataMember] public DateTime LastRun { get; set; }
        [DataMember] public Guid JobID { get; set; }
        [DataMember] public int RuntimeInSeconds { get; set; }
        [DataMember] public bool DuplicateNodes { get; set; }
        [DataMember] public bool OperationallyUp { get; set; }
        [DataMember] public bool OperationallyDown { get; set; }
        [DataMember] public bool Shutdown { get; set; }
        [DataMember] public DiscoverySelectionMethod SelectionMethod { get; set; }
        [DataMember] public TimeSpan JobTimeout { get; set; }
        [DataMember] public DateTime ScheduleRunAtTime { get; set; }
        [DataMember] public TimeSpan ScheduleRunFrequency { get; set; }
        [DataMember] public bool ActiveProfile { get; set; }
        [DataMember] public string MyAddress { get; set; }
        [DataMember] public bool DisableICMP { get; set; }
        [DataMember] public bool IsHidden { get; set; }
        [DataMember] public bool IsAutoImport { get; set; }
        [DataMember] public bool PollForESX { get; set; }
        [DataMember] public int ESXTimeout { get; set; }
        [DataMember] public List<IPAddressRange> AddressRange { get; set; }
        [DataMember] public List<Subnet> SubnetList { get; set; }
        [DataMember] public List<string> BulkList { get; set; }
        [DataMember] public List<SnmpEntry> Snmp { get; set; }
        [DataMember] public List<VMCredential> VMwareCredentials { get; set; }
    }
}
