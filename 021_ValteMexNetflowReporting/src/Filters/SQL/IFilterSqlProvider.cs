/*
 * Each kind of filter contributes these pieces of SQL: its WHERE condition, and one per transmit
 * and receive side. It also contributes its correlation join and the declaration and drop of its
 * temp tables. Several pieces take the native filter of the queried entity.
 */
namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    /// <summary>
    /// The SQL of one kind of filter.
    /// </summary>
    internal interface IFilterSqlProvider
    {
        string GetSqlWhere(ValteMex.Netflow.Reporting.Common.Filters.INetflowFilter filter, NativeFilterInfo nativeFilterInfo);

        string GetSqlWhereTx(ValteMex.Netflow.Reporting.Common.Filters.INetflowFilter filter);

        string GetSqlWhereRx(ValteMex.Netflow.Reporting.Common.Filters.INetflowFilter filter);

        string GetSqlJoin();

        string GetSqlTempTableDeclaration(ValteMex.Netflow.Reporting.Common.Filters.INetflowFilter filter, NativeFilterInfo nativeFilterInfo);

        string GetSqlTempTableDrop(NativeFilterInfo nativeFilterInfo);
    }
}
