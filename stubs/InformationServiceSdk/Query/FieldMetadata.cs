// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a column the query asks for.
namespace ValteMex.Data.Query
{
    public class FieldMetadata
    {
        public FieldMetadata(string name)
        {
            Name = name;
        }

        /// <summary>The column, possibly with its path, e.g. "P.TotalBytes".</summary>
        public string Name { get; private set; }
    }
}
