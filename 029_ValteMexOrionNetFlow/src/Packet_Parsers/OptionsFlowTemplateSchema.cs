using System.Xml.Serialization;

namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
    /// <summary>
    /// The schema of NetFlow v9 options templates (sampler settings).
    /// </summary>
    [XmlRoot("OptionsFlowTemplateSchema")]
    public class OptionsFlowTemplateSchema : FlowTemplateSchemaBase
    {
    }
}
