// Stands in for the information service's provider SDK (host's assembly ValteMex.Data): the kinds of SWQL syntax nodes.
namespace ValteMex.Data.SWQL.AST
{
    public enum ExpressionKind
    {
        Table,
        EntityRef,
        Constant,
        Parameter,
        Binary,
        Aggregate,
        Top
    }
}
