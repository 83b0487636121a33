/*
 * Exposes the NetFlow custom entities as a data provider. At initialization it finds every
 * concrete CustomEntityBase subclass in that class's assembly and keeps one instance per entity
 * name. Column requests and select statements are then routed by entity name to that instance,
 * which produces the columns or rows. Initialization and each routed call run inside the scope
 * returned by LocaleThreadState.EnsurePrimaryLocale.
 */
namespace ValteMex.Data.Providers.NetFlow
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
    using ValteMex.Data.Query;
    using ValteMex.Data.SWQL.AST;
    using ValteMex.Data.Utility;
    using ValteMex.InformationService.Addons;
    using ValteMex.Orion.Core.Common.i18n;
    using Tuple = ValteMex.Data.Query.Tuple;

    public class NetFlowCustomEntitiesProvider : DataProvider, IDataProvider, ISchemaProvider
    {
        /// <summary>
        /// Keyed by each instance's EntityName with the default case-sensitive comparer; it stays
        /// null until InitializeInternal runs, so every lookup requires initialization first.
        /// </summary>
        private Dictionary<string, CustomEntityBase> customEntities;

        protected override void InitializeInternal(Schema schema, ISchemaElementLookup<SettingElement> settings)
        {
            using (LocaleThreadState.EnsurePrimaryLocale())
            {
                this.customEntities = new Dictionary<string, CustomEntityBase>();

                var currentAssembly = Assembly.GetAssembly(typeof(CustomEntityBase));
                foreach (var type in currentAssembly.GetTypes())
                {
                    // Abstract bases are skipped, and each matching class needs a public
                    // parameterless constructor for Activator.CreateInstance to succeed.
                    if (!type.IsAbstract && typeof(CustomEntityBase).IsAssignableFrom(type))
                    {
                        var customEntityInstance = (CustomEntityBase)Activator.CreateInstance(type);
                        // Add throws ArgumentException if two classes report the same EntityName,
                        // which fails the whole initialization.
                        this.customEntities.Add(customEntityInstance.EntityName, customEntityInstance);
                    }
                }
            }
        }

        public override bool RequiresExpansion
        {
            get { return true; }
        }

        public override bool SupportPassThrough
        {
            get { return true; }
        }

        public override IEnumerable<Property> GetEntityColumns(string entityName)
        {
            using (LocaleThreadState.EnsurePrimaryLocale())
            {
                var customEntity = this.GetCustomEntity(entityName);
                return customEntity.GetColumns();
            }
        }

        public override bool TableSupportPassThrough(string tableName)
        {
            return true;
        }

        public override IEnumerable<Tuple> CreateRelation(EntityRef entityRef)
        {
            // Only the select-statement overload returns data; this overload always throws.
            throw new NotImplementedException("Create relation only with EntityRef isn't supported.");
        }

        public override IEnumerable<Tuple> CreateRelation(SelectStatement selectStatement, ICollection<FieldMetadata> fieldsMetadata)
        {
            using (LocaleThreadState.EnsurePrimaryLocale())
            {
                // The statement is parsed into a CustomEntityInfo, the field metadata is attached
                // as an array, and the table's full name selects the entity; for example, a query
                // on NTA.CountriesTop goes to the CountriesTop instance.
                var customEntityInfo = SwqlToCustomEntityInfoGenerator.Inspect(selectStatement);
                customEntityInfo.FieldsMetadata = fieldsMetadata.ToArray();

                var customEntity = this.GetCustomEntity(customEntityInfo.Entity.Table.FullName);
                return customEntity.GetData(customEntityInfo);
            }
        }

        private CustomEntityBase GetCustomEntity(string entityName)
        {
            CustomEntityBase entity;
            if (this.customEntities.TryGetValue(entityName, out entity))
            {
                return entity;
            }

            // An unknown name ends in InvalidOperationException, which reaches callers of both
            // GetEntityColumns and CreateRelation.
            throw new InvalidOperationException(string.Format("Class for custom entity: '{0}' doesn't exists.", entityName));
        }

        public override TypeInformation TranslateType(string type)
        {
            throw new NotImplementedException();
        }
    }
}
