/*
 * Turns an object into data contract XML without a declaration, and back, using a serializer built
 * for the declared type T.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Data contract XML of an object and back; the known types let derived classes travel as their base.
    /// </summary>
    public static class SerializationHelper
    {
        public static string ToXmlString<T>(this T obj, IEnumerable<Type> knownTypes, bool preserveObjectReferences = false)
        {
            // A derived runtime type of T is rejected unless it is among the known types; null
            // known types means none. The item limit is int.MaxValue.
            var serializer = new DataContractSerializer(typeof(T), knownTypes ?? new Type[0], int.MaxValue, false, preserveObjectReferences, null);
            var builder = new StringBuilder();
            // The writer is disposed before the builder is read, so all buffered output is flushed
            // into it.
            using (XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                serializer.WriteObject(writer, obj);
            }
            return builder.ToString();
        }

        public static T FromXmlString<T>(this string xml, IEnumerable<Type> knownTypes = null)
        {
            // Reading always has object reference preservation turned on.
            var serializer = new DataContractSerializer(typeof(T), knownTypes ?? new Type[0], int.MaxValue, false, true, null);
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)serializer.ReadObject(reader);
            }
        }
    }
}
