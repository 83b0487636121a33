// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the WHERE clause.
namespace ValteMex.Data.SWQL.AST
{
    public class WhereClause
    {
        public Expression Condition { get; set; }

        public bool IsDefined
        {
            get { return Condition != null; }
        }
    }
}
