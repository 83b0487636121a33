/*
 * Dictionary of flow schema elements keyed by int, adding no members.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    public class SchemaElementsCollection : Dictionary<int, IFlowSchemaElement>
    {
    }
}
