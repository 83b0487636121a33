/*
 * Reads flow template schema definitions from the NetflowTemplateSchemas.xml file found by
 * FileLocator and turns them into IFlowTemplateSchema objects. GetTemplateSchemas resolves the
 * path and hands it to a lazy iterator, so the file is opened and parsed only when the caller
 * starts enumerating. All FlowTemplateSchema elements are yielded first, then all
 * OptionsFlowTemplateSchema elements, each deserialized with a serializer for its own type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Packet_Parsers;

namespace ValteMex.Orion.NetFlow.DAL
{
    /// <summary>
    /// Classed used to read NetflowTemplateSchemas.xml
    /// </summary>
    class TemplateSchemaDAL : ITemplateSchemaDAL
    {
        private static readonly Log _log = new Log();

        public IEnumerable<IFlowTemplateSchema> GetTemplateSchemas()
        {
            string xmlFileName = FileLocator.CheckFilePath("NetflowTemplateSchemas.xml");
            return GetTemplatesFromFile(xmlFileName);
        }

        /// <summary>
        /// Because this is an iterator, the existence check and any FileNotFoundException happen on
        /// the first MoveNext, not when GetTemplateSchemas returns.
        /// </summary>
        private IEnumerable<IFlowTemplateSchema> GetTemplatesFromFile(string fileName)
        {

            // Open then load the XML
            if (!File.Exists(fileName))
                throw new FileNotFoundException(fileName);

            FileStream ffstream = File.OpenRead(fileName);
            XmlDocument doc = new XmlDocument();
            XmlReader xr = XmlReader.Create(ffstream);
            doc.Load(xr);

            // GetElementsByTagName matches elements at any depth, not only direct children of the
            // root.
            XmlNodeList templates = doc.GetElementsByTagName("FlowTemplateSchema");

            _log.InfoFormat("Found {0} FlowTemplateSchemas in {1}", templates.Count, fileName);

            // Serializer to read the XML
            XmlSerializer serializer = new XmlSerializer(typeof(FlowTemplateSchema));

            foreach (XmlNode template in templates)
            {
                // Each element is deserialized on its own through an XmlNodeReader. The as cast
                // yields null instead of throwing if the result does not implement
                // IFlowTemplateSchema.
                yield return serializer.Deserialize(new XmlNodeReader(template)) as IFlowTemplateSchema;
            }


            // Options Flow Schemas
            templates = doc.GetElementsByTagName("OptionsFlowTemplateSchema");

            _log.InfoFormat("Found {0} OptionsFlowTemplateSchemas in {1}", templates.Count, fileName);

            serializer = new XmlSerializer(typeof(OptionsFlowTemplateSchema));

            foreach (XmlNode template in templates)
            {
                yield return serializer.Deserialize(new XmlNodeReader(template)) as IFlowTemplateSchema;
            }
        }
    }
}
