// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): one source of FROM.
namespace ValteMex.Data.SWQL.AST
{
    public class SourceExpression : Expression
    {
        public SourceExpression(Expression expression)
        {
            Expression = expression;
        }

        public Expression Expression { get; private set; }

        public EntityRef EntityRef
        {
            get { return Expression as EntityRef; }
        }

        public override ExpressionKind ExpressionKind
        {
            get { return ExpressionKind.Table; }
        }
    }
}
