/*
 * Turns a filter collection into SQL WHERE fragments, sorting filters by the requested
 * WhichFilterApply mode. BuildWhereClause starts with the period filter for flow use, then
 * AppendFilters adds each matching filter with " AND " in front. The Tx and Rx helpers return
 * direction-specific SQL from the view-defining filter, and throw unless that filter is
 * bidirectional.
 */
using System.Text;
using ValteMex.Netflow.Reporting.Filters;
using ValteMex.Netflow.Reporting.Filters.SQL;

namespace ValteMex.Netflow.Reporting
{
    using Common;
    using Common.Filters;

    public class WhereClauseBuilder : IWhereClauseBuilder
    {
        public string BuildWhereClause(IFilterCollection filters, NativeFilterInfo nativeFilterInfo, WhichFilterApply whichFilterApply)
        {
            var whereClause = new StringBuilder();

            // The period condition goes first, so the clause starts with a condition and later
            // fragments can be prefixed with AND.
            if (whichFilterApply.Contains(WhichFilterApply.Flow))
            {
                whereClause.Append(FilterSqlBuilder.GetSqlWhere(filters.PeriodFilter));
            }

            return AppendFilters(whereClause, filters, nativeFilterInfo, whichFilterApply).ToString();
        }

        public bool CanProvideBidirectionalFiltering(IFilterCollection filters)
        {
            return filters.ViewDefinitionFilter.IsBidirectional;
        }

        public string GetTransmittedFilterSQL(IFilterCollection filters)
        {
            if (!filters.ViewDefinitionFilter.IsBidirectional)
            {
                throw new System.Exception("View defining filter is not directional. Cannot return directional query");
            }

            return FilterSqlBuilder.GetSqlWhereTx(filters.ViewDefinitionFilter);
        }

        public string GetReceivedFilterSQL(IFilterCollection filters)
        {
            if (!filters.ViewDefinitionFilter.IsBidirectional)
            {
                throw new System.Exception("View defining filter is not directional. Cannot return directional query");
            }

            return FilterSqlBuilder.GetSqlWhereRx(filters.ViewDefinitionFilter);
        }

        #region Private methods

        /// <summary>
        /// A filter counts as native only when its runtime type equals NativeFilterType exactly.
        /// Subclasses are not native.
        /// </summary>
        private StringBuilder AppendFilters(StringBuilder filtersStringBuilder, IFilterCollection filters, NativeFilterInfo nativeFilterInfo, WhichFilterApply filterApply)
        {
            const string sqlAnd = " AND ";

            // append netflow source filter
            #region handle NetFlowSource filter, backward compatibility
            if (filters.NetflowSource != null && filterApply != WhichFilterApply.Native && filterApply.Contains(WhichFilterApply.Flow))
            {
                var additionalWhereClause = FilterSqlBuilder.GetSqlWhere(filters.NetflowSource);

                if (!string.IsNullOrEmpty(additionalWhereClause))
                {
                    filtersStringBuilder.Append(sqlAnd).Append(additionalWhereClause);
                }
            }
            #endregion  // handle NetFlowSource filter, backward compatibility

            // foreach filter in filter collection
            foreach (var filter in filters)
            {
                var filterIsNative = nativeFilterInfo != null && filter.GetType() == nativeFilterInfo.NativeFilterType;

                // do not append native filters unless they are requested
                // (Native filters are applied separately and joined to final query in outer select)
                if (filterIsNative && !filterApply.Contains(WhichFilterApply.Native))
                {
                    continue;
                }

                // A native-only request adds native filters alone.
                if (!filterIsNative && filterApply == WhichFilterApply.Native)
                {
                    continue;
                }
                //filters for flow and join have to be separated for filtering across consolidation policies
                //native filters are always added
                //if both options are selected, then every filter will be added
                //there is either neither of them, or there is a single option present
                if (filterIsNative || (filterApply.Contains(WhichFilterApply.Join) && filterApply.Contains(WhichFilterApply.Flow) || (!filterApply.Contains(WhichFilterApply.Join) || filter.RequiresCorrelationJoin) && (!filterApply.Contains(WhichFilterApply.Flow) || !filter.RequiresCorrelationJoin)))
                {
                    var additionalWhereClause = FilterSqlBuilder.GetSqlWhere(filter, filterIsNative ? nativeFilterInfo : null);
                    if (!string.IsNullOrEmpty(additionalWhereClause))
                    {
                        // In native-only mode the fragment is appended without the AND prefix,
                        // since there is no period condition in front of it.
                        filtersStringBuilder.Append(filterApply == WhichFilterApply.Native ? "" : sqlAnd).Append(additionalWhereClause);
                    }
                }
            }

            return filtersStringBuilder;
        }
        #endregion
    }
}
