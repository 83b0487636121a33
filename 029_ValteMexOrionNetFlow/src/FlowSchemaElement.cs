using System.Xml.Serialization;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// An element of a template schema as NetflowTemplateSchemas.xml lists it:
    /// &lt;Element ID="8" MapToID="8" CheckType="Mandatory" DefaultValue="0" /&gt;. MapToID defaults to ID.
    /// </summary>
    public class FlowSchemaElement : IFlowSchemaElement
    {
        private int? _mapToId;

        [XmlAttribute]
        public int ID { get; set; }

        [XmlAttribute]
        public ElementCheckType CheckType { get; set; }

        [XmlAttribute]
        public ulong DefaultValue { get; set; }

        [XmlAttribute]
        public int MapToID
        {
            get { return _mapToId ?? ID; }
            set { _mapToId = value; }
        }
    }
}
