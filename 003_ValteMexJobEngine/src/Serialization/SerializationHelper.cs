/*
 * Converts objects of type T to and from XML through DataContractSerializer, always going through
 * a string; the XmlElement overloads wrap the string ones by re-parsing the output or reading
 * OuterXml.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine.Serialization
{
    public static class SerializationHelper<T>
    {
        public static XmlElement ToXmlDocument(T obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("description");
            }

            string xml = ToXmlString(obj);

            XmlDocument doc = new XmlDocument();
            // The writer below never writes an XML declaration, so the parsed document's first
            // child is the serializer's root element, which is returned.
            doc.InnerXml = xml;

            return (XmlElement)doc.FirstChild;
        }

        public static string ToXmlString(T obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // The capacity is only a starting size; the builder grows for larger objects.
            StringBuilder sb = new StringBuilder(4 * 1024);

            using (XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb)))
            {
                // No indentation is added, so the string holds only what the serializer writes.
                writer.Formatting = Formatting.None;

                DataContractSerializer ser = new DataContractSerializer(typeof(T));

                ser.WriteObject(writer, obj);

                writer.Flush();
            }

            return sb.ToString();
        }

        public static T FromXml(XmlElement xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            return FromXml(xml.OuterXml);
        }

        public static T FromXml(string xml)
        {
            if(xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            StringReader sr = new StringReader(xml);
            XmlTextReader reader = new XmlTextReader(sr);
            // Whitespace and line endings are kept as written, DTDs are rejected, and no external
            // resources are resolved while reading.
            reader.Normalization = false;
            reader.DtdProcessing = DtdProcessing.Prohibit;
            reader.XmlResolver = null;

            DataContractSerializer dser = new DataContractSerializer(typeof(T));
            T description = (T)dser.ReadObject(reader);

            return description;
        }
    }
}
