using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Jobs2
{
    public class SnmpJobResults
    {
        /// <summary>
        /// The time the data was retrieved (overall)
        /// </summary>
        public DateTime RetrieveTime { get; set; }

        /// <summary>
        /// The list of results.
        /// </summary>
        public List<SnmpResult> Results { get; set; }
    }

    public class SnmpOID
    {
        /// <summary>
        /// RetrieveTime is set when the object is created, and that also happens when the XML is
        /// read back in.
        /// </summary>
        public SnmpOID() { RetrieveTime = DateTime.Now; }
        public SnmpOID(string o, object v)
        {
            OID = o;
            Value = v;
            RetrieveTime = DateTime.Now;
        }
        public SnmpOID(string o, object v, object hex)
        {
            OID = o;
            Value = v;
            HexValue = hex;
            RetrieveTime = DateTime.Now;
        }

        /// <summary>
        /// The OID of this value.
        /// </summary>
        public string OID { get; set; }

        /// <summary>
        /// The value
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// The Hex value
        /// </summary>
        public object HexValue { get; set; }

        /// <summary>
        /// The time the data was retrieved
        /// </summary>
        public DateTime RetrieveTime { get; set; }
    }
}
