namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    /// <summary>
    /// Entity representing general Details on Nodes.
    /// This entity can only be polled with the Entity Pollers that have identifier starting with <c>^N.Details</c>.
    /// </summary>
    public class PolledNodeDetails : PolledEntityBase
    {
        /// <summary>
        /// Identifier for Entity Pollers polling this type of entity.
        /// </summary>
        protected override string PollerTypeIdentifier
        {
            // The summary above says pollers are matched by this identifier prefix. The leading
            // caret is part of the value.
            get { return "^N.Details"; }
        }

        public PolledNodeDetails()
        {
        }
    }
}
