/*
 * Turns an endpoint filter into a parenthesised WHERE fragment over SourceIPSort and DestIPSort.
 * One builder serves three entry points: InternalGetSqlWhere checks both directions,
 * InternalGetSqlWhereTx checks only the source column and InternalGetSqlWhereRx checks only the
 * destination column. Single IPs are compared with "=" or "<>". Ranges use inclusive bounds
 * wrapped in NOT when the filter is exclusive, and host-name endpoints raise
 * NotImplementedException.
 */
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;
using System;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    /// <summary>
    /// Provides the EndpointFilter-specific WHERE clause to be used
    /// in the final SQL query.
    /// </summary>
    internal class EndpointFilterSqlProvider : FilterSqlProviderBase<EndpointFilter>
    {
        protected override String InternalGetSqlWhere(EndpointFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            return GetSqlWhereWithDirections(filter, true, true);
        }

        /// <summary>
        /// Each endpoint becomes one group. Groups, and the two sides within a group, are joined by
        /// OR when inclusive and by AND when exclusive, so an exclusive filter keeps a flow only if
        /// it avoids every endpoint on every checked side.
        /// </summary>
        private String GetSqlWhereWithDirections(EndpointFilter filter, bool source, bool destination)
        {
            var joinOperator = filter.IsExclusive ? " AND " : " OR ";
            var comparisonOperator = filter.IsExclusive ? " <> " : " = ";
            var joinOperatorNotRequired = String.Empty;

            var sqlWhere = new StringBuilder();

            foreach (var endpoint in filter.Endpoints)
            {
                // Checked before anything is appended, so a host name anywhere in the list aborts
                // the whole build.
                if (endpoint.EndpointType == EndpointFilter.EndpointType.HostName)
                {
                    throw new NotImplementedException("HostName filter isn't supported for MS SQL DALs");
                }

                sqlWhere.AppendFormat("{0}(", joinOperatorNotRequired);
                if (source)
                {
                    switch (endpoint.EndpointType)
                    {
                        case EndpointFilter.EndpointType.IP:
                            // The endpoint object itself is formatted into the SQL, so its string
                            // form must be a value comparable with SourceIPSort.
                            sqlWhere.AppendFormat("SourceIPSort {0} {1}", comparisonOperator, endpoint);
                            break;

                        case EndpointFilter.EndpointType.IPRange:
                            // A range from 10 to 20 gives "( (SourceIPSort >= 10 AND SourceIPSort
                            // <= 20))", with "NOT" before the inner test when exclusive; both
                            // bounds are included.
                            sqlWhere.AppendFormat("({0} (SourceIPSort >= {1} AND SourceIPSort <= {2}))",
                                                    filter.IsExclusive ? "NOT" : "",
                                                    endpoint.RangeFrom,
                                                    endpoint.RangeTo);
                            break;

                        case EndpointFilter.EndpointType.HostName:
                            throw new NotImplementedException(string.Format("Not supported endpoint type: {0}", endpoint.EndpointType));

                        default:
                            throw new NotImplementedException(string.Format("Not supported endpoint type: {0}", endpoint.EndpointType));
                    }
                }

                // With only one direction requested there is no second side, so no operator is
                // written inside the group.
                if (source && destination)
                {
                    sqlWhere.Append(joinOperator).Append(" ");
                }

                if (destination)
                {
                    switch (endpoint.EndpointType)
                    {
                        case EndpointFilter.EndpointType.IP:
                            sqlWhere.AppendFormat("DestIPSort {0} {1}", comparisonOperator, endpoint);
                            break;

                        case EndpointFilter.EndpointType.IPRange:
                            sqlWhere.AppendFormat("({0} (DestIPSort >= {1} AND DestIPSort <= {2}))",
                                                    filter.IsExclusive ? "NOT" : "",
                                                    endpoint.RangeFrom,
                                                    endpoint.RangeTo);
                            break;

                        case EndpointFilter.EndpointType.HostName:
                            throw new NotImplementedException(string.Format("Not supported endpoint type: {0}", endpoint.EndpointType));

                        default:
                            throw new NotImplementedException(string.Format("Not supported endpoint type: {0}", endpoint.EndpointType));
                    }
                }

                sqlWhere.Append(")");
                joinOperatorNotRequired = joinOperator;
            }

            sqlWhere.Insert(0, " ( ");
            sqlWhere.Append(" ) ");

            return sqlWhere.ToString();
        }

        protected override String InternalGetSqlWhereTx(EndpointFilter filter)
        {
            // Source side only; for example, inclusive IP e gives "( (SourceIPSort = e) )".
            return GetSqlWhereWithDirections(filter, true, false);
        }

        protected override String InternalGetSqlWhereRx(EndpointFilter filter)
        {
            return GetSqlWhereWithDirections(filter, false, true);
        }
    }
}
