/*
 * Describes one node found by network discovery as a data contract whose members are written under
 * short element names. The address is kept as an IPAddress and travels through a private string
 * property, since the serializer handles the string form. The default constructor leaves every
 * value empty or None, and the copy constructor takes over each value from another node. The
 * overrides make every node a top-level resource that is never placed under another object. Its
 * display name is the first usable one of SysName, HostName and the address.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
    [Serializable]
    [DataContract(Name = "DN", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class DiscoveredNode : DiscoveredObjectBase
    {
        [DataMember(Name = "ID")]
        public int NodeID { get; set; }

        [DataMember(Name = "PID")]
        public int ProfileID { get; set; }

        /// <summary>
        /// With EmitDefaultValue off, a null value is left out of the serialized form and reads
        /// back as null.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "ONID")]
        public int? OrionNodeId { get; set; }

        [XmlIgnore]
        public IPAddress IP { get; set; }

        /// <summary>
        /// Carries IP in string form for the serializer. IP must not be null when writing, and
        /// reading a string that IPAddress.Parse rejects throws.
        /// </summary>
        [DataMember(Name = "IP")]
        private string ip
        {
            get { return IP.ToString(); }
            set { IP = IPAddress.Parse(value); }
        }

        [DataMember(Name = "SV")]
        public SNMPVersion SnmpVersion { get; set; }

        [DataMember(Name = "ST")]
        public DiscoveredNodeSubType SubType { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "CID")]
        public int? CredentialId { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "HN")]
        public string HostName { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "DNS")]
        public string DNS { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "OID")]
        public string SysObjectId { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "V")]
        public string Vendor { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "VI")]
        public string VendorIcon { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "M")]
        public string MachineType { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "SD")]
        public string SysDescription { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "SN")]
        public string SysName { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "L")]
        public string Location { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "C")]
        public string Contact { get; set; }

        public DiscoveredNode()
        {
            this.OrionNodeId = null;
            ProfileID = 0;
            NodeID = 0;
            IP = IPAddress.None;
            SnmpVersion = SNMPVersion.None;
            SubType = DiscoveredNodeSubType.None;
            CredentialId = null;
            HostName = null;
            DNS = null;
            SysObjectId = null;
            Vendor = null;
            VendorIcon = null;
            MachineType = null;
            SysDescription = null;
            Location = null;
            Contact = null;
        }

        /// <summary>
        /// Values are assigned directly, so the new node refers to the same IPAddress instance as
        /// the source node.
        /// </summary>
        public DiscoveredNode(DiscoveredNode node)
            : base(node)
        {
            ProfileID = node.ProfileID;
            OrionNodeId = node.OrionNodeId;
            NodeID = node.NodeID;
            IP = node.IP;
            HostName = node.HostName;
            DNS = node.DNS;
            SysObjectId = node.SysObjectId;
            Vendor = node.Vendor;
            VendorIcon = node.VendorIcon;
            MachineType = node.MachineType;
            SysDescription = node.SysDescription;
            IsSelected = node.IsSelected;
            CredentialId = node.CredentialId;
            SnmpVersion = node.SnmpVersion;
            SysName = node.SysName;
            SubType = node.SubType;
            Location = node.Location;
            Contact = node.Contact;
        }

        #region IDiscoveredObject Members

        /// <summary>
        /// Returning false means the tree builder never attaches a node under another object. With
        /// IsRootObject and IsListedAsResource both true, a node always lands among the tree's root
        /// objects.
        /// </summary>
        public override bool IsChildOf(IDiscoveredObject parent)
        {
            return false;
        }

        public override bool IsRootObject
        {
            get { return true; }
        }

        public override bool IsListedAsResource
        {
            get { return true; }
        }

        public override string DisplayName
        {
            get
            {
                // A name of only whitespace counts as missing: SysName "  " with HostName "srv1"
                // yields "srv1". The chosen name is returned untrimmed.
                if (!string.IsNullOrEmpty((SysName ?? string.Empty).Trim()))
                {
                    return SysName;
                }

                if (!string.IsNullOrEmpty((HostName ?? string.Empty).Trim()))
                {
                    return HostName;
                }

                return IP.ToString();
            }
        }

        #endregion
    }
}
