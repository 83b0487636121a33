namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Represents an element (field) in a netflow template schema.
    /// </summary>
    public interface IFlowSchemaElement
    {
        /// <summary>
        /// The numeric ID of the element as used in Netflow templates.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Mandatory elements cannot be unchecked (e.g. source address, destination address)
        /// </summary>
        ElementCheckType CheckType { get; }

        /// <summary>
        /// If a flow does not have a value for this element, and an incoming flow is supposed to have
        /// a value, the flow will not update the value that's in the database.
        /// </summary>
        ulong DefaultValue { get; }

        /// <summary>
        /// If we don't find a field with a valid ID, set it to this one.
        /// </summary>
        int MapToID { get; }
    }
}
