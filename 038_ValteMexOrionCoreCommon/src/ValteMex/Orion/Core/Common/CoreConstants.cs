namespace ValteMex.Orion.Core.Common
{
    public static class CoreConstants
    {
        /// <summary>
        /// The SNMP communities a fresh installation tries by default.
        /// </summary>
        public const string PublicCommunityString = "public";
        public const string PrivateCommunityString = "private";
    }
}
