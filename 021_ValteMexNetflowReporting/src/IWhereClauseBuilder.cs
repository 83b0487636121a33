/*
 * Turns a filter collection into WHERE conditions chosen by WhichFilterApply flags. When
 * bidirectional filtering is possible, it also gives separate transmitted and received conditions.
 */
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.Filters;

namespace ValteMex.Netflow.Reporting
{
    public interface IWhereClauseBuilder
    {
        string BuildWhereClause(IFilterCollection filters, NativeFilterInfo nativeFilterInfo, WhichFilterApply whichFilterApply);

        bool CanProvideBidirectionalFiltering(IFilterCollection filters);

        string GetTransmittedFilterSQL(IFilterCollection filters);

        string GetReceivedFilterSQL(IFilterCollection filters);
    }
}
