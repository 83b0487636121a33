/*
 * Wraps a list of items and serializes it to XML together with the names of the items' runtime
 * types, so that subclasses of T can be read back. WriteXml emits a knownTypes element holding the
 * type names, then a pluginItem element holding the serialized list. ReadXml resolves those names
 * through TypeResolverProxy, which caches them under a lock, and uses them to deserialize the
 * list, so knownTypes must come first. The string constructor strips characters outside the XML
 * range before parsing, and the IList members delegate to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValteMex.Common;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Models.Discovery
{
    public class DiscoveryPluginItems<T> : IXmlSerializable, IList<T>
    {
        private List<T> pluginItems { get; set; }

        /// <summary>
        /// Initializing DiscoveryPluginItems with empty List;
        /// </summary>
        public DiscoveryPluginItems()
        {
            pluginItems = new List<T>();
        }

        /// <summary>
        /// Initializing DiscoveryPluginItems with a provided List.
        /// </summary>
        public DiscoveryPluginItems(List<T> pluginItems)
        {
            // Keeps the caller's list itself rather than a copy, so changes through either
            // reference show in both. A null list makes every member throw.
            this.pluginItems = pluginItems;
        }

        /// <summary>
        /// Creating DiscoveryPluginItems object from XML passed as string.
        /// </summary>
        public DiscoveryPluginItems(string xml)
        {
            // The list is created before parsing, so a null or empty xml string leaves an empty
            // collection, because FromXml skips parsing in that case.
            pluginItems = new List<T>();
            FromXml(xml);
        }

        /// <summary>
        /// Returns each distinct runtime type in first-seen order; for example, items of types A,
        /// B, A give [A, B]. Each item must be non-null for GetType to succeed.
        /// </summary>
        public List<Type> KnownTypes
        {
            get
            {
                var types = new List<Type>();
                foreach (T item in pluginItems)
                {
                    Type itemType = item.GetType();
                    if (!types.Contains(itemType))
                    {
                        types.Add(itemType);
                    }
                }
                return types;
            }
        }

        public string ToXml()
        {
            // The PluginItems root gives ReadXml a single element whose depth bounds its loop over
            // the knownTypes and pluginItem children.
            using (var stringWriter = new StringWriter(new StringBuilder()))
            using (XmlWriter xw = XmlWriter.Create(stringWriter, GetXmlWriterSettings()))
            {
                xw.WriteStartElement("PluginItems");
                WriteXml(xw);
                xw.WriteEndElement();
                xw.Flush();
                return stringWriter.ToString();
            }
        }

        private void FromXml(string xml)
        {
            xml = RemoveTroublesomeCharacters(xml);

            if (!string.IsNullOrEmpty(xml))
            {
                using (var stringReader = new StringReader(xml))
                using (XmlReader xr = XmlReader.Create(stringReader, GetXmlReaderSettings()))
                {
                    ReadXml(xr);
                }
            }
        }

        /// <summary>
        /// Removing troublesome characters from the input xml.
        /// </summary>
        /// <param name="inString">xml</param>
        /// <returns>string</returns>
        private static string RemoveTroublesomeCharacters(string inString)
        {
            // The loop works on UTF-16 code units, so surrogate halves (0xD800–0xDFFF) fall inside
            // the kept range and survive.
            if (inString == null)
                return null;
            var newString = new StringBuilder();
            foreach (char currentChar in inString)
            {
                // Keeps only characters from 0x20 up to 0xFFFD plus tab, newline and carriage
                // return; everything else, including 0xFFFE and 0xFFFF, is dropped.
                if ((currentChar <= (char)0xFFFD && currentChar > 0x1F)
                    || currentChar == '\t'
                    || currentChar == '\n'
                    || currentChar == '\r')
                    newString.Append(currentChar);
            }
            return newString.ToString();
        }

        private static XmlReaderSettings GetXmlReaderSettings()
        {
            // Character checking is off on both the reader and the writer, so characters outside
            // the XML character range do not raise an exception.
            return new XmlReaderSettings { CheckCharacters = false };
        }

        private static XmlWriterSettings GetXmlWriterSettings()
        {
            return new XmlWriterSettings { CheckCharacters = false };
        }

        #region IXmlSerializable Members

        /// <summary>
        /// Implements the schema for custom types as expected by the XML deserializer.
        /// </summary>
        /// <returns>An XmlSchema describing the format of the XML for this object.</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Initializes the current object with the specified XML representation. 
        /// </summary>
        /// <param name="reader">The XmlReader containing the XML of the object.</param>
        public void ReadXml(XmlReader reader)
        {
            var knownTypes = new List<Type>();
            reader.MoveToContent();
            // The depth of the root element is recorded so the loop only visits its descendants
            // and stops at its end tag.
            int depth = reader.Depth;
            while (reader.Read() && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "knownTypes")
                {
                    string knownTypesXml = reader.ReadInnerXml();
                    // Each entry is a type name written by WriteXml. A type that equals or derives
                    // from T is kept; a name that fails to resolve is also kept, as null.
                    var serializedTypes = knownTypesXml.FromXmlString<List<string>>();

                    foreach (string s in serializedTypes)
                    {
                        Type knownType = TypeResolverProxy.GetTypeByAssemblyQualifiedName(s);
                        if (knownType == null || typeof(T).IsAssignableFrom(knownType))
                        {
                            knownTypes.Add(knownType);
                        }
                    }
                }
                // This is a separate if, not else-if. ReadInnerXml above leaves the reader on the
                // next sibling, which is pluginItem in WriteXml's output. The next Read would step
                // past it, so it must be caught in the same iteration.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "pluginItem")
                {
                    string pluginItemXml = reader.ReadInnerXml();
                    // Replaces the current items rather than appending. If pluginItem came before
                    // knownTypes, it would be deserialized with an empty known-type list.
                    pluginItems = pluginItemXml.FromXmlString<List<T>>(knownTypes);
                }
            }
            // The loop stops on this element's own end tag, or just past it when the last
            // ReadInnerXml left the reader there; the end tag is read so that the caller goes on
            // with the next sibling.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                reader.Read();
        }

        /// <summary>
        /// Converts the current object to its XML representation.
        /// </summary>
        /// <param name="writer">The XMLWriter to use.</param>
        public void WriteXml(XmlWriter writer)
        {
            // Each name is the full type name plus the assembly's simple name, with no version.
            // For example, a type Foo.Bar in assembly Foo becomes "Foo.Bar,Foo", which ReadXml
            // resolves through TypeResolverProxy.
            List<string> knownTypesNames = KnownTypes
                .Select(inputType => inputType.FullName + ',' + inputType.Assembly.GetName().Name)
                .ToList();

            writer.WriteStartElement("knownTypes");
            // A list of strings needs no extra known types. WriteNode copies the serialized
            // fragment from the reader into the open element.
            string serializedItems = knownTypesNames.ToXmlString(new List<Type> { });
            using (var stringReader = new StringReader(serializedItems))
            using (var xmlReader = XmlReader.Create(stringReader, GetXmlReaderSettings()))
            {
                writer.WriteNode(xmlReader, true);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("pluginItem");
            // KnownTypes is computed again from the same items, so the serializer uses the same
            // types whose names were just written.
            serializedItems = pluginItems.ToXmlString(KnownTypes);
            using (var stringReader = new StringReader(serializedItems))
            using (var xmlReader = XmlReader.Create(stringReader, GetXmlReaderSettings()))
            {
                writer.WriteNode(xmlReader, true);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region IList<T> Members

        public int IndexOf(T item)
        {
            return pluginItems.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            pluginItems.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            pluginItems.RemoveAt(index);
        }

        public T this[int index]
        {
            get { return pluginItems[index]; }
            set { pluginItems[index] = value; }
        }

        #endregion

        #region ICollection<T> Members

        public void Add(T item)
        {
            pluginItems.Add(item);
        }

        public void Clear()
        {
            pluginItems.Clear();
        }

        public bool Contains(T item)
        {
            return pluginItems.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            pluginItems.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return pluginItems.Count; }
        }

        public bool IsReadOnly
        {
            // List<T> reports false here, so the collection is always writable.
            get { return ((IList)pluginItems).IsReadOnly; }
        }

        public bool Remove(T item)
        {
            return pluginItems.Remove(item);
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            return pluginItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)pluginItems).GetEnumerator();
        }
        #endregion

        #region Delegates extensions

        public void ForEach(Action<T> action)
        {
            pluginItems.ForEach(action);
        }

        public int RemoveAll(Predicate<T> match)
        {
            return pluginItems.RemoveAll(match);
        }
        #endregion
    }

    internal static class TypeResolverProxy
    {
        private static Log log = new Log();

        /// <summary>
        /// Static and non-generic, so a single cache serves every DiscoveryPluginItems&lt;T&gt;
        /// instantiation. The lock guards the whole lookup, which means concurrent resolutions run
        /// one at a time.
        /// </summary>
        private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        private static readonly object cacheLock = new object();

        /// <summary>
        /// Gets System.Type instance representing the type object specified by string parameter.
        /// </summary>
        /// <param name="typeDescription">String describing a type in a AssemblyQualifiedName format.</param>
        /// <returns>Asked type.</returns>
        public static Type GetTypeByAssemblyQualifiedName(string typeDescription)
        {
            lock (cacheLock)
            {
                Type res;
                if (cache.TryGetValue(typeDescription, out res))
                    return res;

                Type type = TypeHelper.GetType(typeDescription, false, false);
                if (type != null)
                {
                    cache[typeDescription] = type;
                    return type;
                }

                // Failed lookups are not cached, so an unresolvable name is retried and logged
                // again on every call.
                log.ErrorFormat("Cannot load type {0}", typeDescription);

                return null;
            }
        }
    }
}
