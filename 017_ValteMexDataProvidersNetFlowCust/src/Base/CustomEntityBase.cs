/*
 * Turns a parsed custom-entity query into a stream of tuples: GetData asks the subclass for raw
 * data records through GetDataInternal, then maps each record's columns onto the requested fields
 * by name. Subclasses decide where the records come from, and GetFilterCollection is the shared
 * helper that turns the Filter argument into a filter collection. The only field is a static
 * logger shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Logging;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities.Base
{
    public abstract class CustomEntityBase
    {
        private static Log log = new Log();

        public abstract string EntityName { get; }

        /// <summary>
        /// The mapping is deferred: EnumerableReaderToTuples is an iterator, so no record is read
        /// until the caller enumerates the result.
        /// </summary>
        public IEnumerable<ValteMex.Data.Query.Tuple> GetData(CustomEntityInfo ent)
        { 
            IEnumerable<IDataRecord> ar = GetDataInternal(ent);

            return EnumerableReaderToTuples(ar, ent);            
        }

        public virtual IEnumerable<Property> GetColumns()
        {
            throw new InvalidOperationException("Not expecting to retrieve properties");
        }

        protected abstract IEnumerable<IDataRecord> GetDataInternal(CustomEntityInfo entity);

        /// <summary>
        /// Loads data into Tuple class
        /// </summary>
        protected IEnumerable<ValteMex.Data.Query.Tuple> EnumerableReaderToTuples(IEnumerable<IDataRecord> records, CustomEntityInfo ent)
        {
            // One Tuple instance is reused for every row, so each yielded value is the same object
            // refilled; a caller that keeps rows must copy them before advancing.
            ValteMex.Data.Query.Tuple result = new ValteMex.Data.Query.Tuple(ent.FieldsMetadata);
            // For each requested field, this holds the record's column ordinal, or -1 when the
            // record has no such column.
            int[] fieldsToReaderMapping = new int[ent.FieldsMetadata.Length];
            bool firstLoop = true;
            foreach (var record in records)
            {
                // Ordinals are resolved from the first record only, so later records must share
                // its column layout; an empty sequence yields nothing and never builds the map.
                if (firstLoop)
                {
                    // Mapping fields in tuple to record's columns
                    for (int i = 0; i < ent.FieldsMetadata.Length; i++)
                    {
                        string fullName = ent.FieldsMetadata[i].Name;
                        // Columns doesn't contain path, so I take only the last value
                        string name = fullName.Split('.').Last();
                        try
                        {
                            fieldsToReaderMapping[i] = record.GetOrdinal(name);
                        }
                        catch (IndexOutOfRangeException)
                        {
                            // IDataRecord.GetOrdinal throws IndexOutOfRangeException for an
                            // unknown name; that field gets -1 and is never written from any
                            // record.
                            fieldsToReaderMapping[i] = -1;
                        }
                    }
                    firstLoop = false;
                }

                result.ResetValues();
                for (int i = 0; i < fieldsToReaderMapping.Length; i++)
                {
                    if (fieldsToReaderMapping[i] > -1)
                    {
                        result[i] = record[fieldsToReaderMapping[i]];
                    }
                }
                yield return result;
            }
        }

        /// <summary>
        /// Prepares filter collection.
        /// Retrieving only NSF type now.
        /// Throws exception if anything unexpected is met.
        /// </summary>
        protected IFilterCollection GetFilterCollection(CustomEntityInfo entity)
        {
            // A query that never set FILTER reaches here with null and fails before any filter is
            // built.
            if (entity.Arguments.Filter == null)
            {
                throw new InvalidOperationException("Filters has to be specified for Custom Reporting Entity!");
            }

            log.Debug("Creating filter collection for ID: " + entity.Arguments.Filter);
            // Only IDs written as "NSF:<id>" are accepted, and the check is case-sensitive. The
            // four-character prefix is stripped, so "NSF:abc" becomes "abc", and the remainder is
            // parsed with the shared name provider and parser.
            if (entity.Arguments.Filter.StartsWith("NSF:"))
            {
                IFilterCollection filterCollection = new UniversalFilterCollection(entity.Arguments.Filter.Substring(4), FiltersNameProvider.Instance, FiltersParser.Instance);
                return filterCollection;
            }
            else
            {
                throw new InvalidOperationException("Only NSF filter ID is supported.");
            }
        }
    }
}
