namespace ValteMex.Netflow.Web.Reporting.ReportingDAL
{
    /// <summary>
    /// The entities the NetFlow reports are about.
    /// </summary>
    public static class ReportEntityManager
    {
        /// <summary>The kinds of NetFlow net object.</summary>
        public enum NetflowNetObjectType
        {
            Node,
            Interface,
            Application,
            Protocol,
            Conversation,
            Endpoint,
            IPAddressGroup,
            Country,
            Domain,
            TypeOfService,
            AutonomousSystem,
            AutonomousSystemConversation,
            CBQoS
        }
    }
}
