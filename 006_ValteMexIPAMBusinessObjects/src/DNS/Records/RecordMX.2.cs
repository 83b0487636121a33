using System;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.DNS.Records
{
	/// <summary>
    /// Represents a MX record.
	/// </summary>
    [DataContract(Name="RecordMX", Namespace=ProtoNamespaces.ProtoNamespace)]
    public class RecordMX : Record, IComparable
    {
        /// <summary>
        /// Specifies the preference given to this record among others at the same owner.
        /// </summary>
        [DataMember(Name="Preference")] public ushort Preference;
        /// <summary>
        /// The domain name of the host that acts as a mail exchange.
        /// </summary>
        [DataMember(Name="Exchange")] public string Exchange;

        /// <summary>
        /// Reads fields in wire order: the 16-bit preference comes before the exchange domain name.
        /// </summary>
        public RecordMX(RecordReader rr)
            : base()
        {
            Preference = rr.ReadUInt16();
            Exchange = rr.ReadDomainName();
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", Preference, Exchange);
        }

        /// <summary>
        /// Sorts by ascending preference, then by exchange name ignoring case. Anything that is not
        /// a RecordMX, null included, sorts after this record.
        /// </summary>
        public int CompareTo(object objA)
        {
            RecordMX objB = objA as RecordMX;
            if (objB == null) return -1;
            if (Preference > objB.Preference) return 1;
            if (Preference < objB.Preference) return -1;
            return string.Compare(this.Exchange, objB.Exchange, StringComparison.OrdinalIgnoreCase);
        }
    }
}
