// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the base of the providers the service loads.
using System.Collections.Generic;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValteMex.InformationService.Addons;

namespace ValteMex.Data
{
    public abstract class DataProvider : IDataProvider, ISchemaProvider
    {
        /// <summary>
        /// Called by the service once, after it loaded the provider.
        /// </summary>
        public void Initialize(Schema schema, ISchemaElementLookup<SettingElement> settings)
        {
            InitializeInternal(schema, settings);
        }

        protected abstract void InitializeInternal(Schema schema, ISchemaElementLookup<SettingElement> settings);

        public abstract bool RequiresExpansion { get; }

        public abstract bool SupportPassThrough { get; }

        public abstract bool TableSupportPassThrough(string tableName);

        public abstract IEnumerable<Property> GetEntityColumns(string entityName);

        public abstract IEnumerable<Tuple> CreateRelation(EntityRef entityRef);

        public abstract IEnumerable<Tuple> CreateRelation(SelectStatement selectStatement, ICollection<FieldMetadata> fieldsMetadata);

        public abstract TypeInformation TranslateType(string type);
    }
}
