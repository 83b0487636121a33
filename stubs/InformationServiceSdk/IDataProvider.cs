// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the data side of a provider.
using System.Collections.Generic;
using ValteMex.Data.Query;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data
{
    public interface IDataProvider
    {
        bool RequiresExpansion { get; }

        bool SupportPassThrough { get; }

        bool TableSupportPassThrough(string tableName);

        IEnumerable<Tuple> CreateRelation(EntityRef entityRef);

        IEnumerable<Tuple> CreateRelation(SelectStatement selectStatement, ICollection<FieldMetadata> fieldsMetadata);
    }
}
