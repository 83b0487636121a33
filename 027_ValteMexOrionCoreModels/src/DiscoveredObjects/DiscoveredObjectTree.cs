/*
 * Turns a flat set of discovered objects into a tree and serializes that tree to XML. Objects not
 * listed as resources go straight to UnassignableObjects, and root objects form the first level.
 * IterateObjects then attaches the remaining objects level by level, putting a child inside a
 * per-parent copy of a matching group when one exists. Whatever no parent claims also ends up
 * unassignable. WriteXml writes out the runtime types collected from both lists, so that ReadXml
 * can resolve them before it rebuilds the object lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
    [Serializable]
    public class DiscoveredObjectTree : IXmlSerializable
    {
        [DataMember]
        public List<IDiscoveredObject> RootObjects { get; private set; }

        [DataMember]
        public List<IDiscoveredObject> UnassignableObjects { get; private set; }

        [DataMember]
        public List<ISelectionType> SelectionTypes { get; private set; }

        /// <summary>
        /// Builds the tree from the discovered objects of every plugin result, taken in plugin
        /// order.
        /// </summary>
        public DiscoveredObjectTree(Discovery.DiscoveryResultBase result, IEnumerable<IDiscoveredObjectGroup> groups, IEnumerable<ISelectionType> selectionTypes)
            : this()
        {
            if (groups == null)
            {
                throw new ArgumentNullException("groups");
            }
            if (result == null)
            {
                throw new ArgumentNullException("result");
            }
            if (selectionTypes == null)
            {
                throw new ArgumentNullException("selectionTypes");
            }

            var all = new List<IEnumerable<IDiscoveredObject>>();
            foreach (var pluginResult in result.PluginResults)
            {
                all.Add(pluginResult.GetDiscoveredObjects());
            }

            // Count() walks each plugin's sequence once to size the list, and AddRange walks it
            // again, so each sequence is enumerated twice.
            var objects = new List<IDiscoveredObject>(all.Sum(c => c.Count()));

            all.ForEach(c => objects.AddRange(c));
            CreateTree(objects, groups,  selectionTypes);
        }

        public DiscoveredObjectTree(IEnumerable<IDiscoveredObject> discoveredObjects, IEnumerable<IDiscoveredObjectGroup> groups, IEnumerable<ISelectionType> selectionTypes)
            : this()
        {
            if (discoveredObjects == null)
            {
                throw new ArgumentNullException("discoveredObjects");
            }
            if (groups == null)
            {
                throw new ArgumentNullException("groups");
            }
            if (selectionTypes == null)
            {
                throw new ArgumentNullException("selectionTypes");
            }

            CreateTree(discoveredObjects, groups, selectionTypes);
        }


        /// <summary>
        /// Every public constructor chains here, so the three lists are non-null before CreateTree
        /// appends to them.
        /// </summary>
        private DiscoveredObjectTree()
        {
            RootObjects = new List<IDiscoveredObject>();
            UnassignableObjects = new List<IDiscoveredObject>();
            SelectionTypes = new List<ISelectionType>();
        }

        internal void CreateTree(IEnumerable<IDiscoveredObject> discoveredObjects, IEnumerable<IDiscoveredObjectGroup> groups, IEnumerable<ISelectionType> selectionTypes)
        {
            if (discoveredObjects == null)
            {
                throw new ArgumentNullException("discoveredObjects");
            }
            // An empty input returns before groups and selectionTypes are checked, leaving all
            // three lists as they were, selection types included.
            if(discoveredObjects.Count() == 0)
            {
                // silent exit
                return;
            }
            if (groups == null)
            {
                throw new ArgumentNullException("groups");
            }
            if (selectionTypes == null)
            {
                throw new ArgumentNullException("selectionTypes");
            }

            SelectionTypes.AddRange(selectionTypes);
            // Anything not listed as a resource is unassignable whatever its IsRootObject value,
            // and it takes no part in tree building.
            UnassignableObjects.AddRange(discoveredObjects.Where(o => o.IsListedAsResource == false).ToList());
            RootObjects = discoveredObjects.Where(o => o.IsRootObject == true && o.IsListedAsResource == true).ToList();
            // Listed non-root objects are the candidates for placement under the roots and, on
            // later levels, under each other.
            IterateObjects(RootObjects, discoveredObjects.Where(o => o.IsRootObject == false && o.IsListedAsResource == true).ToList(), groups);
        }

        /// <summary>
        /// Each call treats leafs as the current parent level and objectsToProcess as the objects
        /// not yet placed. It attaches what it can, then recurses with a wider set of parents.
        /// </summary>
        internal void IterateObjects(IEnumerable<IDiscoveredObject> leafs, IEnumerable<IDiscoveredObject> objectsToProcess, IEnumerable<IDiscoveredObjectGroup> groups)
        {
            // nextLeafs starts with every object still to process and also receives each child
            // placed on this level, so any of them can serve as a parent next time. Meanwhile rest
            // shrinks as children are placed.
            var nextLeafs = new List<IDiscoveredObject>(objectsToProcess);
            var rest = new List<IDiscoveredObject>(objectsToProcess);

            foreach (var discoveredObject in leafs)
            {
                //Process nodes
                var children = rest.Where(o => o.IsChildOf(discoveredObject)).ToList();

                //Set groups
                var copiedGroups = new List<IDiscoveredObjectGroup>();
                // Each parent gets its own copies of the groups that accept it as parent, so the
                // group children found under one parent never mix with those of another.
                foreach (var discoveredObjectGroup in groups)
                {
                    if (discoveredObjectGroup.IsChildOf(discoveredObject))
                    {
                        var group = discoveredObjectGroup.CopyGroup();
                        group.Parent = discoveredObject;
                        copiedGroups.Add(group);
                    }
                }

                // The loop casts each child to DiscoveredObjectBase, so every child must derive
                // from it or the cast throws.
                foreach (DiscoveredObjectBase child in children)
                {
                    bool assigned = false;
                    // A child goes into the first copied group, in groups order, that takes its
                    // type. Only when none does is it attached directly to the parent.
                    foreach (var copiedGroup in copiedGroups)
                    {
                        if (copiedGroup.IsMyGroupedObjectType(child))
                        {
                            (copiedGroup as DiscoveredObjectBase)?.InitChildren();
                            copiedGroup.Children.Add(child);
                            child.Parent = copiedGroup as DiscoveredObjectBase;
                            nextLeafs.Add(child);
                            assigned = true;
                            break;
                        }
                    }
                    if (!assigned)
                    {
                        (discoveredObject as DiscoveredObjectBase)?.InitChildren();
                        discoveredObject.Children.Add(child);
                        child.Parent = discoveredObject;
                        nextLeafs.Add(child);
                    }
                    // Once a child is removed from rest, a later parent in leafs cannot claim it
                    // again, so the first parent in leafs order wins.
                    rest.Remove(child);
                }

                //Non empty groups
                foreach (var discoveredObjectGroup in copiedGroups.Where(gr => gr.Children != null && gr.Children.Count() > 0))
                {
                    (discoveredObject as DiscoveredObjectBase)?.InitChildren();
                    discoveredObject.Children.Add(discoveredObjectGroup);
                }
            }


            //Process next level
            // Only objects not yet tried as parents can attach anything more; without them the
            // next level would repeat this one forever.
            if (nextLeafs.Except(leafs).Any())
            {
                // Example: root R, A a child of R, and B a child of A. The first call attaches A
                // under R. The recursive call, with A now among the parents, attaches B under A,
                // empties rest and then stops. Recursion depth follows the depth of the tree.
                IterateObjects(nextLeafs, rest, groups);
            }
            else
            {
                // Reached when no new parent is left, so the objects still unplaced stay
                // unassignable, together with anything attached under them.
                foreach (var discoveredObject in rest)
                {
                    UnassignableObjects.Add(discoveredObject);
                }
            }
        }

        #region Tree traversal and access

        /// <summary>
        /// Roots are walked first, then unassignable objects, each depth first with a parent before
        /// its children. An object reachable along two paths is listed twice.
        /// </summary>
        public IList<T> GetAllTreeObjectsOfType<T>() where T : IDiscoveredObject
        {
            var result = new List<T>();

            RootObjects.ForEach(o => result.AddRange(GetObjectOfType<T>(o)));
            UnassignableObjects.ForEach(o => result.AddRange(GetObjectOfType<T>(o)));

            return result;
        }


        /// <summary>
        /// Adds obj if it is a T, then the results for each child in Children order. A null or
        /// empty Children ends the branch.
        /// </summary>
        private IEnumerable<T> GetObjectOfType<T>(IDiscoveredObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            var result = new List<T>();
            if (obj is T)
            {
                result.Add((T)obj);
            }

            if (obj.Children != null && obj.Children.Count > 0)
            {
                foreach (var child in obj.Children)
                {
                    result.AddRange(GetObjectOfType<T>(child));
                }
            }

            return result;
        }

        #endregion

        #region Serialization stuff

        /// <summary>
        /// Returns the distinct runtime types of every object in the tree, then of every selection
        /// type, in first-seen order. The tree is walked again on each access, and WriteXml reads
        /// this property several times.
        /// </summary>
        public List<Type> KnownTypes
        {
            get
            {
                var result = new List<Type>();

                foreach (IDiscoveredObject obj in GetAllTreeObjectsOfType<IDiscoveredObject>())
                {
                    Type type = obj.GetType();
                    if (!result.Contains(type))
                    {
                        result.Add(type);
                    }
                }

                foreach (ISelectionType st in SelectionTypes)
                {
                    Type type = st.GetType();
                    if (!result.Contains(type))
                    {
                        result.Add(type);
                    }
                }

                return result;
            }
        }


        #endregion

        #region Serialization stuff

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Types are gathered from knownTypes first, and each object list is deserialized with the
        /// types gathered so far. knownTypes must therefore come before the lists, which is the
        /// order WriteXml writes.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var knownTypes = new List<Type>();
            reader.MoveToContent();
            int depth = reader.Depth;

            // The checks are separate ifs rather than else-if because ReadInnerXml leaves the
            // reader on the node after the element. When WriteXml produced the input, that node is
            // the next sibling, so the sibling is handled in the same pass.
            while (reader.Read() && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "knownTypes")
                {
                    var xmlKnownTypes = reader.ReadInnerXml();
                    List<string> xmlKnownTypeList;
                    // The knownTypes content is a serialized list of strings in the form WriteXml
                    // writes, and ResolveKnownType resolves and checks each one.
                    xmlKnownTypeList = SerializationHelper.FromXmlString<List<string>>(xmlKnownTypes);
                    xmlKnownTypeList.ForEach(s => knownTypes.Add(ResolveKnownType(s)));
                }
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "rootObjects")
                {
                    var rootObjects = reader.ReadInnerXml();
                    RootObjects = SerializationHelper.FromXmlString<List<IDiscoveredObject>>(rootObjects, knownTypes);
                }
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "unassignedObjects")
                {
                    var unassignedObjects = reader.ReadInnerXml();
                    UnassignableObjects = SerializationHelper.FromXmlString<List<IDiscoveredObject>>(unassignedObjects, knownTypes);
                }
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "selectionTypes")
                {
                    var selectionTypes = reader.ReadInnerXml();
                    SelectionTypes = SerializationHelper.FromXmlString<List<ISelectionType>>(selectionTypes, knownTypes);
                }
            }
            // The loop stops on this element's own end tag, or just past it when the last
            // ReadInnerXml left the reader there; the end tag is read so that the caller goes on
            // with the next sibling.
            if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                reader.Read();
        }

        /// <summary>
        /// Writes the four child elements in the order ReadXml needs, knownTypes first.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            //KnownTypes
            var types = KnownTypes.Select(inputType => inputType.FullName + "," + inputType.Assembly.GetName().Name).ToList();
            writer.WriteStartElement("knownTypes");
            var knownTypes = SerializationHelper.ToXmlString(types, new List<Type>());
            // The serialized string is parsed again and copied node by node with WriteNode, so it
            // is embedded as XML elements rather than as escaped text.
            using (var textreader = new StringReader(knownTypes))
            using (var xmlreader = XmlReader.Create(textreader, GetXmlReaderSettings()))
                writer.WriteNode(xmlreader, true);
            writer.WriteEndElement();

            //RootObjects
            writer.WriteStartElement("rootObjects");
            var rootObjects = SerializationHelper.ToXmlString(RootObjects, KnownTypes, true);
            using (var textreader = new StringReader(rootObjects))
            using (var xmlreader = XmlReader.Create(textreader, GetXmlReaderSettings()))
                writer.WriteNode(xmlreader, true);
            writer.WriteEndElement();

            //UnassignedObjects
            writer.WriteStartElement("unassignedObjects");
            var unassignedObjects = SerializationHelper.ToXmlString(UnassignableObjects, KnownTypes, true);
            using (var textreader = new StringReader(unassignedObjects))
            using (var xmlreader = XmlReader.Create(textreader, GetXmlReaderSettings()))
                writer.WriteNode(xmlreader, true);
            writer.WriteEndElement();

            //SelectionTypes
            writer.WriteStartElement("selectionTypes");
            var selectionTypes = SerializationHelper.ToXmlString(SelectionTypes, KnownTypes);
            using (var textreader = new StringReader(selectionTypes))
            using (var xmlreader = XmlReader.Create(textreader, GetXmlReaderSettings()))
                writer.WriteNode(xmlreader, true);
            writer.WriteEndElement();
        }
        
        /// <summary>
        /// Returns null as is when the resolver finds nothing. A found type is rejected only if it
        /// implements neither IDiscoveredObject nor ISelectionType.
        /// </summary>
        private static Type ResolveKnownType(string typeName)
        {
            Type type = Discovery.TypeResolverProxy.GetTypeByAssemblyQualifiedName(typeName);
            if (type != null
                && !typeof(IDiscoveredObject).IsAssignableFrom(type)
                && !typeof(ISelectionType).IsAssignableFrom(type))
            {
                throw new SerializationException("Type '" + typeName + "' is not a discovered object or selection type.");
            }
            return type;
        }

        private static XmlReaderSettings GetXmlReaderSettings()
        {
            // With CheckCharacters off, characters not allowed in XML are not rejected while the
            // serialized strings are re-read.
            return new XmlReaderSettings() { CheckCharacters = false };
        } 

        #endregion
    }
}
