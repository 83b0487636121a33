/*
 * Represents DHCP option 1, the subnet mask, kept only as raw text in XmlValue with no parsed
 * model. Deserialize does nothing, so the text given to CreateOptionsValue is used as is by
 * Serialize, GetAuditValue and the case-insensitive comparison.
 */
using System;
using ValteMex.IPAM.DHCP;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "DhcpOptionSubnetMask", Namespace = "http://www.valtemex.com/ipam")]
    public class DhcpOptionSubnetMask : DhcpOptionsValueBase
    {
        public const Int32 CODE = 1;

        public DhcpOptionSubnetMask()
        {
            base.Code = DhcpOptionSubnetMask.CODE;
            // Starts as an empty string rather than null; CreateOptionsValue then overwrites it,
            // with null when the database column is NULL.
            base.XmlValue = "";
        }


        protected override bool CompareInternal(IDhcpOptionsValue value)
        {
            if (!(value is DhcpOptionSubnetMask))
                return false;

            if (value.Code != this.Code)
                return false;

            return (0 == string.Compare(value.XmlValue, this.XmlValue, true, System.Globalization.CultureInfo.InvariantCulture));
        }

        protected override IDhcpOptionsValue CloneInternal(IDhcpOptionsValue clone)
        {

            return clone;
        }

        #region IDhcpOptionsValue Members

        public override string Serialize()
        {
            return XmlValue;
        }

        /// <summary>
        /// Empty: the mask needs no parsing, and the XmlValue set by the caller is its only state.
        /// </summary>
        public override void Deserialize(string xmlValue)
        {
        }
        public override string GetAuditValue()
        {
            return XmlValue;
        }
        /// <summary>
        /// Set empty string as default value. It is protection in case Xml Element contains Nil attribute
        /// No required for DHCP internal model.
        /// </summary>
        /// <param name="c"></param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext c)
        {
            this.XmlValue = "";
        }
        #endregion
    }
}
