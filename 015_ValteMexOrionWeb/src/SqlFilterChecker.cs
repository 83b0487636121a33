/*
 * Throws MaliciousFilterException when the filter contains "--"; otherwise returns the filter
 * unchanged.
 */
using System;
using System.Data.SqlClient;

namespace ValteMex.Orion.Web
{
    public class SqlFilterChecker
    {
        public static string CleanFilter(string filter)
        {
            if (filter.Contains("--")) throw new MaliciousFilterException("SQL Comments (\"--\") are not allowed.", filter);
            return filter;
        }        
    }
}
