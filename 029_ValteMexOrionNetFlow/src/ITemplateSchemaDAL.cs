/*
 * Returns the flow template schemas from the data layer.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    internal interface ITemplateSchemaDAL
    {
        IEnumerable<IFlowTemplateSchema> GetTemplateSchemas();
    }
}
