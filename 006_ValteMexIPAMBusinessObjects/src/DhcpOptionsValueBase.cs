/*
 * Shared base for DHCP option values that carry an option id, a numeric option code and the stored
 * XML text. FromDataReader and FromXmlNode read these three fields from a database row or an XML
 * node and pass them to CreateOptionsValue. CreateOptionsValue picks the subclass by code, sets
 * the fields and then calls Deserialize, so the subclass parses XmlValue into its own model.
 * IsIdentical and Clone do the generic checks and the shallow copy, then hand off to
 * CompareInternal and CloneInternal in the subclass. The KnownType attributes let data-contract
 * serialization carry the three subclasses wherever the base type is declared.
 */
using System;
using System.Text;
using System.Xml;
using System.Runtime.Serialization;
using System.Data;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    [KnownType(typeof(DhcpOptionSubnetMask))]
    [KnownType(typeof(DhcpOptionDNSSettings))]
    [KnownType(typeof(DhcpOptionLeaseTime))]
    [DataContract(Name = "DhcpOptionsValueBase", Namespace = "http://www.valtemex.com/ipam")]
    public abstract class DhcpOptionsValueBase: IDhcpOptionsValue
    {
        private int _code;
        private int _optionId;
        private string _xmlValue;

        /// <summary>
        /// Id of Option
        /// </summary>
        [DataMemberAttribute(Name = "OptionId")]
        public int OptionId
        {
            get { return _optionId; }
            set { _optionId = value; }
        }

        /// <summary>
        /// Code of Option
        /// </summary>
        [DataMemberAttribute(Name = "Code")]
        public int Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Xml Value of Option from DB
        /// </summary>
        [DataMemberAttribute(Name = "XmlValue")]
        public string XmlValue
        {
            get { return _xmlValue; }
            set { _xmlValue = value; }
        }

        public abstract string Serialize();
        public abstract void Deserialize(string xmlValue);
        public abstract string GetAuditValue();

        /// <summary>
        /// check equality of two objects
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsIdentical(IDhcpOptionsValue value)
        {
            if (value == null)
                return false;

            if (ReferenceEquals(this, value))
                return true;

            // Other IDhcpOptionsValue implementations are not compared by content and are reported
            // as different.
            if (!(value is DhcpOptionsValueBase))
                return false;

            return CompareInternal(value);
        }

        public IDhcpOptionsValue Clone()
        {
            // MemberwiseClone copies fields shallowly, so reference-type members of a subclass are
            // shared with the clone unless CloneInternal replaces them; the three shown subclasses
            // return it unchanged.
            IDhcpOptionsValue c = (IDhcpOptionsValue)this.MemberwiseClone();
            return CloneInternal(c);
        }

        protected abstract bool CompareInternal(IDhcpOptionsValue value);
        protected abstract IDhcpOptionsValue CloneInternal(IDhcpOptionsValue clone);


        /// <summary>
        /// Deserialize IDhcpOption object from data base
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static IDhcpOptionsValue FromDataReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader must not be null");

            // GetOrdinal resolves columns by name, so the row must contain OptionId, Code and
            // Value columns.
            int iOptionId = reader.GetOrdinal("OptionId");
            if (reader.IsDBNull(iOptionId))
                throw new InvalidOperationException("OptionId is not allowed to be NULL");

            int iCode = reader.GetOrdinal("Code");
            if (reader.IsDBNull(iCode))
                throw new InvalidOperationException("Code is not allowed to be NULL");

            int iValue = reader.GetOrdinal("Value");

            int OptionId = reader.GetInt32(iOptionId);
            int Code = reader.GetInt32(iCode);
            // A NULL Value column becomes a null XmlValue; the subclasses that parse it then keep
            // their zero default.
            string Value = reader.IsDBNull(iValue) ? null: DatabaseFunctions.GetString(reader, iValue);

            return CreateOptionsValue(OptionId, Code, Value);
        }

        public static IDhcpOptionsValue FromXmlNode(XmlNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node must not be null");
            XmlAttribute AttOptionId = node.Attributes["OptionId"];
            if (AttOptionId == null)
                throw new InvalidOperationException("OptionId is not allowed to be NULL");

            XmlAttribute AttCode = node.Attributes["Code"];
            if (AttCode == null)
                throw new InvalidOperationException("Code is not allowed to be NULL");

            // int.Parse throws FormatException or OverflowException on attribute text that is not
            // an integer.
            int OptionId = int.Parse(AttOptionId.Value);
            int Code = int.Parse(AttCode.Value);
            // InnerText of a node with no text is an empty string, not null as in the database
            // path.
            string Value = node.InnerText;

            return CreateOptionsValue(OptionId, Code,Value);
        }
        /// <summary>
        /// Create options value according with type
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static IDhcpOptionsValue CreateOptionsValue(int? optionId, int code, string xmlValue)
        {
            IDhcpOptionsValue value;
            // Example: code 51 with text "3600" gives a DhcpOptionLeaseTime whose
            // LeaseTimeInSeconds is 3600.
            switch (code)
            {
                case (DhcpOptionSubnetMask.CODE):
                    value = new DhcpOptionSubnetMask();
                    break;

                case (DhcpOptionDNSSettings.CODE):
                    value = new DhcpOptionDNSSettings();
                    break;

                case (DhcpOptionLeaseTime.CODE):
                    value = new DhcpOptionLeaseTime();
                    break;

                default:
                    // Codes other than 1, 51 and 81 return null before any field is set, so
                    // callers of all three factory methods must check the result.
                    return null;
            }

            // A missing option id is stored as -1.
            value.OptionId = optionId.HasValue ? optionId.Value : -1;
            value.Code = code;
            value.XmlValue = xmlValue;
            // Must run after XmlValue is set, because Deserialize parses that text into the
            // subclass's own value.
            value.Deserialize(value.XmlValue);

            return value;
        }

        
    }
}
