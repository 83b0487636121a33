/*
 * Represents DHCP option 51, the lease duration in seconds, kept in a LeaseTimeOption's UInt64
 * Value. The stored text reaches Deserialize through CreateOptionsValue and is parsed into that
 * Value. Serialize and GetAuditValue render it back as decimal text. LeaseTimeInSeconds exposes
 * the same Value as a data member.
 */
using System;
using ValteMex.IPAM.DHCP;
using System.Xml;
using System.Runtime.Serialization;
using ValteMex.IPAM.DHCP.Microsoft;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "DhcpOptionLeaseTime", Namespace = "http://www.valtemex.com/ipam")]
    public class DhcpOptionLeaseTime : DhcpOptionsValueBase
    {
        public const Int32 CODE = 51;

        private LeaseTimeOption LeaseTime { get; set; }

        [DataMemberAttribute(Name = "LeaseTimeInSeconds")]
        public UInt64 LeaseTimeInSeconds
        {
            get { return LeaseTime.Value; }
            set { LeaseTime.Value = value; }
        }

        public DhcpOptionLeaseTime()
        {
            base.Code = DhcpOptionLeaseTime.CODE;
            LeaseTime = new LeaseTimeOption {Value = 0};
        }

        protected override bool CompareInternal(IDhcpOptionsValue value)
        {
            if (!(value is DhcpOptionLeaseTime))
                return false;

            if (value.Code != this.Code)
                return false;

            if (((DhcpOptionLeaseTime)value).LeaseTime.Value != this.LeaseTime.Value)
                return false;

            // Both the seconds and the XmlValue text must match. For example, 3600 with XmlValue
            // "3600" differs from 3600 with XmlValue null.
            return (0 == string.Compare(value.XmlValue, this.XmlValue, true, System.Globalization.CultureInfo.InvariantCulture));
        }

        protected override IDhcpOptionsValue CloneInternal(IDhcpOptionsValue clone)
        {

            return clone;
        }

        #region IDhcpOptionsValue Members

        public override string Serialize()
        {
            return XmlConvert.ToString(LeaseTime.Value);
        }

        public override void Deserialize(string xmlValue)
        {
            UInt64 lease;
            // Text such as "86400" becomes 86400 seconds; text that does not parse as UInt64 is
            // ignored and the previous value is kept.
            if (!String.IsNullOrEmpty(xmlValue) && UInt64.TryParse(xmlValue, out lease))
            {
                LeaseTime.Value = lease; 
            }
        }
        public override string GetAuditValue()
        {
            return string.Format("{0}", LeaseTime.Value);
        }
        /// <summary>
        /// Set 0 as default value. It is protection in case Xml Element contains Nil attribute
        /// </summary>
        /// <param name="c"></param>
        [OnDeserializing()]
        private void OnDeserializing(StreamingContext c)
        {
            // Needed because the serializer skips the constructor; without it the
            // LeaseTimeInSeconds setter would find LeaseTime null.
            LeaseTime = new LeaseTimeOption { Value = 0 };
        }
        #endregion
    }
}
