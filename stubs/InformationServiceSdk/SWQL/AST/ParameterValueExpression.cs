// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a named argument of an entity reference.
namespace ValteMex.Data.SWQL.AST
{
    public class ParameterValueExpression : Expression
    {
        public ParameterValueExpression(string name, Expression value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public Expression Value { get; private set; }

        public override ExpressionKind ExpressionKind
        {
            get { return ExpressionKind.Parameter; }
        }
    }
}
