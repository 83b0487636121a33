// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the walk over a parsed query that providers refine.
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.UniversalProvider
{
    /// <summary>
    /// Visits a statement's TOP, FROM sources, WHERE and ORDER BY in that order.
    /// </summary>
    public class DefaultSwqlExpressionVisitor
    {
        public virtual void Visit(SelectStatement statement)
        {
            if (statement.Top != null)
                statement.Top.Accept(this);
            Visit(statement.From);
            Visit(statement.Where);
            Visit(statement.OrderBy);
        }

        public virtual void Visit(TopExpression topExpression)
        {
        }

        public virtual void Visit(FromClause from)
        {
            foreach (SourceExpression source in from.Sources)
                Visit(source);
        }

        public virtual void Visit(SourceExpression source)
        {
            source.Expression.Accept(this);
        }

        public virtual void Visit(WhereClause where)
        {
            if (where.IsDefined)
                where.Condition.Accept(this);
        }

        public virtual void Visit(BinaryExpression binary)
        {
            binary.Left.Accept(this);
            binary.Right.Accept(this);
        }

        public virtual void Visit(AggregateExpression aggregateExpression)
        {
            aggregateExpression.Argument.Accept(this);
        }

        public virtual void Visit(OrderByClause orderBy)
        {
            foreach (Expression item in orderBy.Items)
                item.Accept(this);
        }
    }
}
