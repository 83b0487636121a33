namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// One variable binding: the OID in dotted form and its value as text. Octet strings also carry their
    /// bytes in <see cref="HexValue"/>; NULL and the v2 exceptions (noSuchObject, noSuchInstance,
    /// endOfMibView) leave both values empty.
    /// </summary>
    public class COID
    {
        public string OID { get; set; }

        public string Value { get; set; }

        public string HexValue { get; set; }
    }
}
