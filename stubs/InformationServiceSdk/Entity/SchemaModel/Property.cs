// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a column of an entity.
namespace ValteMex.Data.Entity.SchemaModel
{
    public class Property
    {
        public string Name { get; set; }
    }
}
