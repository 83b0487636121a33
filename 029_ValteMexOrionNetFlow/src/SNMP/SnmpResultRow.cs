/*
 * Immutable row for one SNMP result: an OID, two suffix values and the value, all set once by the
 * constructor and exposed through read-only properties.
 */
namespace ValteMex.Orion.NetFlow.SNMP
{
    class SnmpResultRow
    {
        private readonly string _oid;
        private readonly string _suffValue1;
        private readonly string _suffValue2;
        private readonly string _value;

        /// <summary>
        /// Stores the arguments as given, and no argument is checked for null.
        /// </summary>
        public SnmpResultRow(string oid, string suffValue1, string suffValue2, string value)
        {
            _oid = oid;
            _suffValue1 = suffValue1;
            _suffValue2 = suffValue2;
            _value = value;
        }

        public string Oid
        {
            get { return _oid; }
        }

        public string SuffValue1
        {
            get { return _suffValue1; }
        }

        public string SuffValue2
        {
            get { return _suffValue2; }
        }

        public string Value
        {
            get { return _value; }
        }
    }
}
