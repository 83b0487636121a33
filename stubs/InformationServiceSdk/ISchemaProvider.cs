// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the schema side of a provider.
using System.Collections.Generic;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data
{
    public interface ISchemaProvider
    {
        IEnumerable<Property> GetEntityColumns(string entityName);

        TypeInformation TranslateType(string type);
    }
}
