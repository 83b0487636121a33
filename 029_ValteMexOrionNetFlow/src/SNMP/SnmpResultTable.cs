using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.SNMP
{
    /// <summary>
    /// Type safe way to get results from SNMP OID querying, in the case of all requests have same prefix.
    /// </summary>
    internal class SnmpResultTable
    {
        /// <summary>
        /// Initialize instance of <see cref="SnmpResultTable"/> object.
        /// </summary>
        /// <param name="requestOid">Prefix of result OIDs.</param>
        /// <param name="results">Original result of SNMP query.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="requestOid"/> is null.
        /// Parameter <paramref name="results"/> is null.</exception>
        public SnmpResultTable(string requestOid, SnmpResult results)
        {
            if (requestOid == null)
            {
                throw new ArgumentNullException("requestOid");
            }

            // An empty prefix is rejected separately from null.
            if (requestOid == string.Empty)
            {
                throw new ArgumentException("Request OID should not be empty.");
            }

            if (results == null)
            {
                throw new ArgumentNullException("results");
            }

            _rows = new List<SnmpResultRow>();
            _requestOid = requestOid;

            // Each returned OID is split into an index and a suffix relative to the request
            // prefix, giving one row per OID, in result order.
            foreach (SnmpOID oid in results.OIDs)
            {
                string suffix;
                string index;

                OidParser.GetOidSuffValues(_requestOid, oid.OID, out index, out suffix);
                _rows.Add(new SnmpResultRow(_requestOid, index, suffix, Convert.ToString(oid.Value, System.Globalization.CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Gets prefix of result OIDs.
        /// </summary>
        public string RequestOid
        {
            get { return _requestOid; }
        }

        /// <summary>
        /// Gets table rows list.
        /// </summary>
        public IList<SnmpResultRow> Rows
        {
            get { return _rows; }
        }

        private readonly List<SnmpResultRow> _rows; 
        private readonly string _requestOid;
    }
}
