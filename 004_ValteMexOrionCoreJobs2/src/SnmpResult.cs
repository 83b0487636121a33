using System.Xml.Serialization;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Jobs2
{
    /// <summary>
    /// One per request, in request order; OIDs holds values from Get or GetNext or the subtree
    /// rows, and Labels holds the rows of the label subtree.
    /// </summary>
    public class SnmpResult
    {
        /// <summary>
        /// The type of result.
        /// </summary>
        public SnmpResultType ResultType { get; set; }

        /// <summary>
        /// A unique identifier for this value.
        /// </summary>
        public System.Guid RequestID { get; set; }

        /// <summary>
        /// The ObjectID of the object this refers to.
        /// </summary>
        public int ObjectID { get; set; }

        /// <summary>
        /// The OID of this value.
        /// </summary>
        public string RequestOID { get; set; }

        /// <summary>
        /// The name of the polled property.
        /// </summary>
        public string PropertyName { get; set; }
        
        /// <summary>
        /// The value
        /// </summary>
        public List<SnmpOID> OIDs { get; set; }

        /// <summary>
        /// Available labels for unknown indexed values.
        /// </summary>
        public List<SnmpOID> Labels { get; set; }

        /// <summary>
        /// The error message, if any.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public SnmpResult()
        {
            // Both lists start empty, never null, so the walks can append and the retry can clear
            // them without checks.
            OIDs = new List<SnmpOID>();
            Labels = new List<SnmpOID>();
        }
    }
}
