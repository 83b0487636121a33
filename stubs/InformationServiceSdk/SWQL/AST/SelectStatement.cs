// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a parsed SELECT.
namespace ValteMex.Data.SWQL.AST
{
    public class SelectStatement
    {
        public SelectStatement(FromClause from)
        {
            From = from;
            Where = new WhereClause();
            OrderBy = new OrderByClause();
        }

        public TopExpression Top { get; set; }

        public FromClause From { get; private set; }

        public WhereClause Where { get; private set; }

        public OrderByClause OrderBy { get; private set; }

        public void Accept(UniversalProvider.DefaultSwqlExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
