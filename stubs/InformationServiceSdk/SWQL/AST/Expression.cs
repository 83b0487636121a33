// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): a node of a parsed SWQL query.
namespace ValteMex.Data.SWQL.AST
{
    public abstract class Expression
    {
        public abstract ExpressionKind ExpressionKind { get; }

        /// <summary>
        /// Hands the node to the visitor's overload for its kind; kinds without one are leaves.
        /// </summary>
        public virtual void Accept(UniversalProvider.DefaultSwqlExpressionVisitor visitor)
        {
        }
    }
}
