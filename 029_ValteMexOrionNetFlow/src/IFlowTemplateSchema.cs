/*
 * A template schema with a description, its elements and a check for which versions it supports.
 */
namespace ValteMex.Orion.NetFlow
{
    public interface IFlowTemplateSchema
    {
        string Description { get; }

        bool SupportVersion(int version);

        SchemaElementsCollection Elements { get; }
    }
}
