/*
 * Represents DHCP option 81 as a set of DNS dynamic-update flags backed by a DnsSettingsOption
 * whose numeric Value is the part that gets stored. CreateOptionsValue in DhcpOptionsValueBase
 * builds it and passes the stored text to Deserialize, which parses it as UInt64 into that Value.
 * Serialize and GetAuditValue turn the Value back into decimal text. The boolean properties read
 * and write through DnsSettings, so they are serialized as data members and change the same
 * object. Two instances are equal when they have the same code and the same Value, and their
 * XmlValue text matches ignoring case.
 */
using System;
using ValteMex.IPAM.DHCP;
using System.Xml;
using ValteMex.IPAM.DHCP.Microsoft;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "DhcpOptionDNSSettings", Namespace = "http://www.valtemex.com/ipam")]
    public class DhcpOptionDNSSettings : DhcpOptionsValueBase
    {
        public const Int32 CODE = 81;

        /// <summary>
        /// Created in the constructor and again before data-contract deserialization, so the
        /// forwarding properties have an object to work on in both paths.
        /// </summary>
        private DnsSettingsOption DnsSettings { get; set; }
        
        [DataMemberAttribute(Name = "EnableDynamicUpdates")]
        public bool EnableDynamicUpdates
        {
            get { return DnsSettings.EnableDynamicUpdates; }
            set { DnsSettings.EnableDynamicUpdates = value; }
        }

        [DataMemberAttribute(Name = "DynamicallyUpdateOnClientRequest")]
        public bool DynamicallyUpdateOnClientRequest
        {
            get { return DnsSettings.DynamicallyUpdateOnClientRequest; }
            // Setting this true clears DynamicallyUpdateAlways and setting it false sets it; the
            // getter reads a different DnsSettings member than the one written.
            set { DnsSettings.DynamicallyUpdateAlways = !value; }//Because radio is used
        }
        
        [DataMemberAttribute(Name = "DynamicallyUpdateAlways")]
        public bool DynamicallyUpdateAlways
        {
            get { return DnsSettings.DynamicallyUpdateAlways; }
            set { DnsSettings.DynamicallyUpdateAlways = value; }
        }

        [DataMemberAttribute(Name = "DiscardOnLeaseDeleting")]
        public bool DiscardOnLeaseDeleting
        {
            get { return DnsSettings.DiscardOnLeaseDeleting; }
            set { DnsSettings.DiscardOnLeaseDeleting = value;}
        }

        [DataMemberAttribute(Name = "DynamicallyUpdateWhenNotRequestUpdates")]
        public bool DynamicallyUpdateWhenNotRequestUpdates
        {
            get { return DnsSettings.DynamicallyUpdateWhenNotRequestUpdates; }
            set { DnsSettings.DynamicallyUpdateWhenNotRequestUpdates = value; }
        }

        [DataMemberAttribute(Name = "NameProtection")]
        public bool NameProtection
        {
            get { return DnsSettings.NameProtection; }
            set { DnsSettings.NameProtection = value; }
        }

        #region IDhcpOptionsValue Members

        public DhcpOptionDNSSettings()
        {
            base.Code = DhcpOptionDNSSettings.CODE;
            DnsSettings = new DnsSettingsOption { Value = 0 };
        }

        protected override bool CompareInternal(IDhcpOptionsValue value)
        {
            if (!(value is DhcpOptionDNSSettings))
                return false;

            if (value.Code != this.Code)
                return false;

            if (((DhcpOptionDNSSettings)value).DnsSettings.Value != this.DnsSettings.Value)
                return false;

            // Even with equal Values, differing XmlValue text makes the options unequal; null on
            // both sides compares as equal.
            return (0 == string.Compare(value.XmlValue, this.XmlValue, true, System.Globalization.CultureInfo.InvariantCulture));
        }

        protected override IDhcpOptionsValue CloneInternal(IDhcpOptionsValue clone)
        {
            
            // The clone keeps the same DnsSettingsOption reference as the original, because
            // MemberwiseClone copies only the reference.
            return clone;
        }

        public override string Serialize()
        {
            return XmlConvert.ToString(DnsSettings.Value);
        }

        public override void Deserialize(string xmlValue)
        {
            UInt64 lease;
            // Null, empty or non-numeric text such as "-1" or "abc" leaves the current Value
            // untouched, which is 0 for a new object.
            if (!String.IsNullOrEmpty(xmlValue) && UInt64.TryParse(xmlValue, out lease))
            {
                DnsSettings.Value = lease;
            }
        }
        public override string GetAuditValue()
        {
            return string.Format("{0}", DnsSettings.Value);
        }
        /// <summary>
        /// Set 0 as default value. It is protection in case Xml Element contains Nil attribute
        /// </summary>
        /// <param name="c"></param>
        [OnDeserializing()]
        private void OnDeserializing(StreamingContext c)
        {
            // Data-contract deserialization creates the object without running the constructor, so
            // DnsSettings is created here before the member setters write into it.
            DnsSettings = new DnsSettingsOption { Value = 0 };
        }
        #endregion
    }
}
