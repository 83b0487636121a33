using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Represents a template found in Netflow v10/IPFIX flows.
    /// </summary>
    internal interface IFlowTemplate
    {
        /// <summary>
        /// Identifies the flow template in cached flows.
        /// </summary>
        ushort TemplateID { get; }

        /// <summary>
        /// The flow version the template belongs to.
        /// </summary>
        int Version { get; }

        /// <summary>
        /// Lists all the valid elements we can currently use.
        /// </summary>
        IList<int> Elements { get; }
    }
}
