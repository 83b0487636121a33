namespace ValteMex.IPAM.Contract.ServiceModel
{
    /// <summary>
    /// Common namespaces for IP Address Manager services.
    /// </summary>
    public static class IpamNamespaces
    {
        /// <summary>
        /// Namespace for the IPAM service contracts.
        /// </summary>
        public const string Ipam = "http://www.valtemex.com/2009/08/IPAM";
    }
}
