// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the service's entity schema handed to providers.
namespace ValteMex.Data.Entity.SchemaModel
{
    public class Schema
    {
    }
}
