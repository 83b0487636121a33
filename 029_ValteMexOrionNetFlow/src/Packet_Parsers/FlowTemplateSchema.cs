using System.Xml.Serialization;

namespace ValteMex.Orion.NetFlow.Packet_Parsers
{
    /// <summary>
    /// The schema of flow data templates (NetFlow v9 and IPFIX).
    /// </summary>
    [XmlRoot("FlowTemplateSchema")]
    public class FlowTemplateSchema : FlowTemplateSchemaBase
    {
    }
}
