// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a binary node of a query.
namespace ValteMex.Data.SWQL.AST
{
    public class BinaryExpression : Expression
    {
        public string Operator { get; set; }

        public Expression Left { get; set; }

        public Expression Right { get; set; }

        public override ExpressionKind ExpressionKind
        {
            get { return ExpressionKind.Binary; }
        }

        public override void Accept(UniversalProvider.DefaultSwqlExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
