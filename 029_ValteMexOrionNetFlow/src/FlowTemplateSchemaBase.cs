using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// A template schema as NetflowTemplateSchemas.xml lists it: a description, the flow versions it serves
    /// (Versions="9 10") and its elements, keyed by element ID.
    /// </summary>
    public abstract class FlowTemplateSchemaBase : IFlowTemplateSchema
    {
        private SchemaElementsCollection _elements;

        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>The versions served, separated by spaces or commas.</summary>
        [XmlAttribute]
        public string Versions { get; set; }

        [XmlElement("Element")]
        public List<FlowSchemaElement> ElementList { get; set; }

        [XmlIgnore]
        public SchemaElementsCollection Elements
        {
            get
            {
                if (_elements == null)
                {
                    var elements = new SchemaElementsCollection();
                    foreach (FlowSchemaElement element in ElementList ?? new List<FlowSchemaElement>())
                        elements[element.ID] = element;
                    _elements = elements;
                }
                return _elements;
            }
        }

        public bool SupportVersion(int version)
        {
            return (Versions ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                                             .Any(v => v == version.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
