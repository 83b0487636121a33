namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// Data-contract namespaces of the business objects.
    /// </summary>
    public static class ProtoNamespaces
    {
        public const string ProtoNamespace = "http://www.valtemex.com/ipam";

        public const string CredentialsNamespace = "http://www.valtemex.com/credentials";
    }
}
