// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the table an entity reference names.
namespace ValteMex.Data.SWQL.AST
{
    public class Table
    {
        public Table(string fullName)
        {
            FullName = fullName;
        }

        /// <summary>The entity name, e.g. "NTA.ProtocolsTop".</summary>
        public string FullName { get; private set; }
    }
}
