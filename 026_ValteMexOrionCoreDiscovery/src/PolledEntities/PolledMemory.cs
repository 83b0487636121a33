namespace ValteMex.Orion.Core.Discovery.PolledEntities
{
    /// <summary>
    /// Entity representing Memory usage information on elements (like Nodes).
    /// This entity can only be polled with the Entity Pollers that have identifier starting with <c>^N.Memory</c>.
    /// </summary>
    public class PolledMemory : PolledEntityBase
    {
        /// <summary>
        /// Identifier for Entity Pollers polling this type of entity.
        /// </summary>
        protected override string PollerTypeIdentifier
        {
            // The summary above says pollers are matched by this identifier prefix. The leading
            // caret is part of the value.
            get { return "^N.Memory"; }
        }

        public PolledMemory()
        {
        }
    }
}
