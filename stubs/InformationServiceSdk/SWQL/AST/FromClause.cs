// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the FROM clause.
namespace ValteMex.Data.SWQL.AST
{
    using System.Collections.Generic;

    public class FromClause
    {
        public FromClause(params SourceExpression[] sources)
        {
            Sources = new List<SourceExpression>(sources);
            Joins = new List<SourceExpression>();
        }

        public IList<SourceExpression> Sources { get; private set; }

        public IList<SourceExpression> Joins { get; private set; }
    }
}
