/*
 * Holds the process-wide set of flow template schemas, which are loaded once from the DAL when
 * InitializeInstance builds the single instance. Instance throws until that has happened.
 * TryGetTemplateSchema returns the first loaded schema that supports the template's version and
 * whose mandatory elements are all present. The IsKnown methods map element IDs using the first
 * matching schema of the relevant concrete type. The schema list is read-only after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.NetFlow.Packet_Parsers;

namespace ValteMex.Orion.NetFlow
{
    internal class TemplateSchemaManager
    {
        private static readonly Log _log = new Log();
        private ITemplateSchemaDAL _dal;
        /// <summary>
        /// Guards only initialization; the Instance getter reads _instance without taking the lock.
        /// </summary>
        private static object _sync = new object();

        #region instance handling

        private static TemplateSchemaManager _instance;

        public static TemplateSchemaManager Instance
        {
            get
            {
                if (_instance == null)
                    throw new InvalidOperationException("You need to InitilizeInstance first");

                return _instance;
            }
        }

        /// <summary>
        /// A second call throws, so the instance is created at most once; if the constructor
        /// throws, _instance stays null and a later call can retry.
        /// </summary>
        public static void InitializeInstance(ITemplateSchemaDAL schemaDAL)
        {

            lock (_sync)
            {
                if (_instance != null)
                    throw new InvalidOperationException("Object was already initialized");

                _instance = new TemplateSchemaManager(schemaDAL);
            }
        }

        #endregion

        /// <summary>
        /// Filled only in the constructor, in the order the DAL returns them; that order decides
        /// which schema wins in every lookup.
        /// </summary>
        private List<IFlowTemplateSchema> _schemas = new List<IFlowTemplateSchema>();

        protected TemplateSchemaManager(ITemplateSchemaDAL schemaDAL)
        {
            if (schemaDAL == null)
            {
                throw new ArgumentNullException("schemaDAL");
            }

            _dal = schemaDAL;

            foreach (var item in _dal.GetTemplateSchemas())
            {
                _schemas.Add(item);
            }

            _log.InfoFormat("{0} active template schemas", _schemas.Count);
        }

        /// <summary>
        /// A schema that does not support the template's version is skipped. Mandatory elements are
        /// matched by their mapped ID, so a schema needing 8 and 12 is passed over for a template
        /// that only has 8.
        /// </summary>
        public bool TryGetTemplateSchema(IFlowTemplate input, out IFlowTemplateSchema schema)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            schema = null;

            foreach (var item in _schemas)
            {
                bool support = true;

                if (item.SupportVersion(input.Version))
                {
                    foreach (var element in item.Elements.Values)
                    {
                        if (element.CheckType == ElementCheckType.Mandatory
                            && !input.Elements.Contains(element.MapToID))
                        {
                            support = false;
                            // One missing mandatory element is enough to reject the schema, so the
                            // rest are not checked.
                            break;
                        }
                    }

                    if (support)
                    {
                        schema = item;
                        break;

                    }
                }
            }

            // Returns false, with schema left null, when no loaded schema fits.
            return schema != null;

        }

        /// <summary>
        /// elementID is a local copy here, so the mapping written through ref is discarded and only
        /// the found flag is returned.
        /// </summary>
        public bool IsKnownElement(int version, int elementID)
        {
            return this.IsKnownElement(version, elementID, ref elementID);
        }

        /// <summary>
        /// Only FlowTemplateSchema instances are searched. On a hit, the schema's MapToID is
        /// returned, for example 8 mapped to 1 gives 1 and true. On a miss, the original ID is
        /// written back and false is returned.
        /// </summary>
        public bool IsKnownElement(int version, int elementID, ref int mappedElementID)
        {
            foreach (var item in _schemas.OfType<FlowTemplateSchema>())
            {
                if (item.SupportVersion(version))
                {
                    IFlowSchemaElement element;
                    if (item.Elements.TryGetValue(elementID, out element))
                    {
                        mappedElementID = element.MapToID;
                        return true;
                    }
                }
            }

            mappedElementID = elementID;
            return false;
        }

        /// <summary>
        /// Same lookup as IsKnownElement, but only OptionsFlowTemplateSchema instances are
        /// searched.
        /// </summary>
        public bool IsKnownOptionsElement(int version, int elementId, ref int mappedElementId)
        {
            foreach (var item in _schemas.OfType<OptionsFlowTemplateSchema>())
            {
                if (item.SupportVersion(version))
                {
                    IFlowSchemaElement element;
                    if (item.Elements.TryGetValue(elementId, out element))
                    {
                        mappedElementId = element.MapToID;
                        return true;
                    }
                }
            }

            mappedElementId = elementId;
            return false;
        }
    }
}
