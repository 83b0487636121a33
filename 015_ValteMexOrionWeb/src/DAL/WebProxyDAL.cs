/*
 * Loads URL patterns and handler names from the WebProxy table into a static map that
 * ProxyHandlers exposes. ProxyHandlers returns null until FetchProxyHandlers has run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Web.DAL
{
    public static class WebProxyDAL
    {
        public static Dictionary<Regex, string> ProxyHandlers
        {
            get
            {
                return _proxyHandlers;
            }
        }

        public static void FetchProxyHandlers()
        {
            // The map is replaced before the query runs. If reading fails partway, the property
            // exposes only the rows added before the error, and the error is logged, not rethrown.
            _proxyHandlers = new Dictionary<Regex, string>();
            string sql = @"SELECT UrlFormat, Handler FROM WebProxy";
            try
            {
                using (SqlCommand comm = SqlHelper.GetTextCommand(sql))
                {
                    using (var reader = SqlHelper.ExecuteReader(comm))
                    {
                        while (reader.Read())
                        {
                            string urlFormat = Convert.ToString(reader["UrlFormat"]);
                            string handler = Convert.ToString(reader["Handler"]);
                            // Patterns match case-insensitively. Regex keys compare by reference,
                            // so two rows with the same UrlFormat both get entries.
                            _proxyHandlers.Add(new Regex(urlFormat, RegexOptions.Compiled | RegexOptions.IgnoreCase), handler);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                _log.ErrorFormat("Failed to Fetch WebProxy Handlers: {0}", ex);
            }
        }

        private static readonly Log _log = new Log();
        private static Dictionary<Regex,string> _proxyHandlers;
    }
}
