/*
 * Round-trips objects through XML strings with XmlSerializer. ToXmlString builds its serializer
 * from obj.GetType(), so a derived instance is written as its own type. FromXmlString uses
 * typeof(T), so the caller must name a type that matches the root element.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Writes objects to XML strings and reads them back with the XML serializer.
    /// </summary>
    public static class Serializer
    {
        public static string ToXmlString(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            using (var writer = new StringWriter())
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
                // Because the target is a StringWriter, the XML declaration names utf-16 as its
                // encoding.
                return writer.ToString();
            }
        }

        public static T FromXmlString<T>(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            using (var reader = new StringReader(xml))
            {
                // Deserialize throws InvalidOperationException on malformed XML or on a root
                // element that does not fit T.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
