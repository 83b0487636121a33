// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a top node of a query.
namespace ValteMex.Data.SWQL.AST
{
    public class TopExpression : Expression
    {
        public int Count { get; set; }

        public override ExpressionKind ExpressionKind
        {
            get { return ExpressionKind.Top; }
        }

        public override void Accept(UniversalProvider.DefaultSwqlExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
