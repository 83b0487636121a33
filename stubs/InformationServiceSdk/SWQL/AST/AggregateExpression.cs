// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a aggregate node of a query.
namespace ValteMex.Data.SWQL.AST
{
    public class AggregateExpression : Expression
    {
        public string Function { get; set; }

        public Expression Argument { get; set; }

        public override ExpressionKind ExpressionKind
        {
            get { return ExpressionKind.Aggregate; }
        }

        public override void Accept(UniversalProvider.DefaultSwqlExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
