// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the ORDER BY clause.
namespace ValteMex.Data.SWQL.AST
{
    using System.Collections.Generic;

    public class OrderByClause
    {
        public OrderByClause()
        {
            Items = new List<Expression>();
        }

        public IList<Expression> Items { get; private set; }

        public bool IsDefined
        {
            get { return Items.Count > 0; }
        }
    }
}
