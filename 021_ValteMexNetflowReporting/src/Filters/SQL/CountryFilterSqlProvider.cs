/*
 * Supplies the country filter's join and WHERE fragments. The join attaches an IP2Country row to
 * both the source and destination addresses. The WHERE fragment compares each listed country code
 * against those two rows, or against columns named by nativeFilterInfo when one is given.
 */
using System;
using System.Text;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class CountryFilterSqlProvider : FilterSqlProviderBase<CountryFilter>
    {
        protected override string InternalGetSqlJoin()
        {
            // For each address, the join picks the IP2Country row with the greatest Low that is
            // not above the address's sort value. That row's range start is the nearest one at or
            // below the address.
            return @"
    --joining with country information, without direction(source/destination) information
    JOIN IP2Country AS CountryCorrelationSource WITH(NOLOCK) ON (CountryCorrelationSource.Low = ( SELECT Top 1 c.Low FROM dbo.IP2Country c WITH(NOLOCK) 
                                                                          WHERE c.Low  <= SourceIPSort ORDER BY c.Low DESC))    
    JOIN IP2Country AS CountryCorrelationDest WITH(NOLOCK) ON (CountryCorrelationDest.Low = ( SELECT Top 1 c.Low FROM dbo.IP2Country c WITH(NOLOCK) 
                                                                          WHERE c.Low  <= DestIPSort ORDER BY c.Low DESC))    
";
        }

        protected override string InternalGetSqlWhere(CountryFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            string unionOperator = filter.IsExclusive ? " AND " : " OR ";
            string operatorType = filter.IsExclusive ? " <> " : " = ";

            string prefix = string.Empty;

            StringBuilder countryWhereClause = new StringBuilder();

            // A non-null nativeFilterInfo replaces the join aliases with its own two column names.
            string sourceColumnName = nativeFilterInfo == null ? @"CountryCorrelationSource.CountryCode" : nativeFilterInfo.NativeFilterColumn1FullName;
            string destColumnName = nativeFilterInfo == null ? @"CountryCorrelationDest.CountryCode" : nativeFilterInfo.NativeFilterColumn2FullName;

            foreach (string country in filter.Countries)
            {
                // Doubling single quotes keeps a code inside its SQL literal. A null entry stays
                // null and formats as an empty string.
                string escapedCountry = country == null ? null : country.Replace("'", "''");
                countryWhereClause.AppendFormat("{0} ", prefix);
                // For inclusive "US" this gives "(src = 'US' OR dst = 'US')". The exclusive form
                // gives "(src <> 'US' AND dst <> 'US')", so both sides must differ.
                countryWhereClause.AppendFormat(@"({2} {0} '{1}' {4} {3} {0} '{1}')", operatorType, escapedCountry, sourceColumnName, destColumnName, filter.IsExclusive ? "AND" : "OR");
                prefix = unionOperator;                
            }
            // Wrapping happens after the loop, so an empty list returns only " (  ) ".
            countryWhereClause.Insert(0, " ( ");
            countryWhereClause.Append(" ) ");

            return countryWhereClause.ToString();
        }
    }
}
