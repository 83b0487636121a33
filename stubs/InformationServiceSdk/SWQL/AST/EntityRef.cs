// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): an entity in FROM with its arguments, Entity(Name=value, ...).
namespace ValteMex.Data.SWQL.AST
{
    using System.Collections.Generic;

    public class EntityRef : Expression
    {
        public EntityRef(Table table, IList<ParameterValueExpression> arguments)
        {
            Table = table;
            Arguments = arguments;
        }

        public Table Table { get; private set; }

        public IList<ParameterValueExpression> Arguments { get; private set; }

        public override ExpressionKind ExpressionKind
        {
            get { return ExpressionKind.EntityRef; }
        }
    }
}
