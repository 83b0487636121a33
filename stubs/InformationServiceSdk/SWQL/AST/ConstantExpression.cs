// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a literal in a query.
namespace ValteMex.Data.SWQL.AST
{
    public class ConstantExpression : Expression
    {
        public ConstantExpression(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }

        public override ExpressionKind ExpressionKind
        {
            get { return ExpressionKind.Constant; }
        }
    }
}
