using System;
using System.Xml.Serialization;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Jobs2
{
    /// <summary>
    /// The settings of an SNMP polling job.
    /// This object is serialized into the JobDescription of the job.
    /// </summary>
    public class SnmpJobDescription
    {
        /// <summary>
        /// The SNMP version
        /// </summary>
        public SNMPVersion SNMPVersion { get; set; }

        /// <summary>
        /// The UDP port to poll.
        /// </summary>
        public UInt32 SNMPPort { get; set; }

        /// <summary>
        /// The timeout in seconds.
        /// </summary>
        public int SNMPTimeout { get; set; }

        /// <summary>
        /// The IP Address of the node.
        /// </summary>
        public String IPAddress { get; set; }

        /// <summary>
        /// A list of objects to poll.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof(SnmpRequest))]
        public System.Collections.Generic.List<SnmpRequest> Requests { get; set; }
    }

    /// <summary>
    /// A single entry to poll; with IsTransform set, RequestType and OID are ignored and only
    /// OIDLabel is walked.
    /// </summary>
    public class SnmpRequest
    {
        /// <summary>
        /// The type of request.
        /// </summary>
        public SnmpRequestType RequestType { get; set; }

        /// <summary>
        /// A unique identifier for this request.
        /// </summary>
        public Guid RequestID { get; set; }

        /// <summary>
        /// The name of the property/object type to poll.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// The OID to request.
        /// </summary>
        public string OID { get; set; }

        /// <summary>
        /// Indicates the request is a label that should be transformed.
        /// </summary>
        public bool IsTransform { get; set; }

        /// <summary>
        /// The OID to request for label/tag values.
        /// </summary>
        public string OIDLabel { get; set; }
    }

    /// <summary>
    /// The types of snmp requests.
    /// </summary>
    public enum SnmpRequestType
    {
        /// <summary>
        /// Performs a single query for the specified OID. If the value is a complex object, this query may return the encoding bytes.
        /// </summary>
        Get,

        /// <summary>
        /// Performs a query to return the next value:
        ///     GetNext(1.3.6.1.2.1.2.3.0) might return 1.3.6.1.2.1.2.3.1.1
        /// </summary>
        GetNext,

        /// <summary>
        /// Performs a series of queries to 'walk' down the MIB tree for all values at or under the OID specified (e.g. the values for a Windows process, or an SNMP table).
        /// </summary>
        GetSubtree
    }

    /// <summary>
    /// The types of snmp results.
    /// </summary>
    public enum SnmpResultType
    {
        /// <summary>
        /// Timeout is never set by this job; timeouts come back as errors.
        /// </summary>
        Success,
        Error,
        Timeout
    }
}
