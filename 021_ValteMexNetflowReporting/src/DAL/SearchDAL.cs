/*
 * Routes a search to one of two search data-access classes by its definition name: application
 * definitions go to the applications searcher and endpoint definitions go to the endpoints
 * searcher. ValidateSearch rejects empty or wildcard-only strings before it delegates, and it
 * returns false with a formatted message for an unknown definition. GetSearchResults throws for an
 * unknown definition instead, so a caller that validates first gets a message rather than an
 * exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Net.Mail;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;
using Resources = ValteMex.Netflow.Strings.Resources;

namespace ValteMex.Netflow.Reporting.DAL
{
    public class SearchDAL
    {
        /// <summary>
        /// Definition names are matched with List.Contains, so matching is exact and
        /// case-sensitive; a name in neither list counts as unknown.
        /// </summary>
        private readonly List<string> applicationDefs;
        private readonly List<string> endpointDefs;

        public SearchDAL()
        {
            applicationDefs = new List<string>() { "AppName", "Port" };
            endpointDefs = new List<string>() { "Country", "Domain", "Hostname", "IPAddress", "IPAddressGroupName" };
        }

        public bool ValidateSearch(string searchDef, string searchStr, out string errorMessage)
        {
            // Holds the primary locale for the whole block so the resource messages chosen below
            // come from it; the scope is disposed on every return path.
            using (LocaleThreadState.EnsurePrimaryLocale())
            {
                // Both null and "" fail here, while a string of only spaces goes on to the
                // wildcard check.
                if (String.IsNullOrEmpty(searchStr))
                {
                    errorMessage = Resources.NTALIBCODE_VB1_8;
                    return false;
                }

                // A search string made only of wildcards is not valid.
                if (ContainsOnlyWildcards(searchStr))
                {
                    errorMessage = Resources.NTALIBCODE_VB1_9;
                    return false;
                }

                // The delegated validator sets errorMessage itself on both outcomes.
                if (applicationDefs.Contains(searchDef))
                {
                    var dal = new SearchApplicationsActionDAL();
                    return dal.IsSearchQueryValid(searchDef, searchStr, out errorMessage);
                }

                if (endpointDefs.Contains(searchDef))
                {
                    var dal = new SearchEndpointsActionDAL();
                    return dal.IsSearchQueryValid(searchDef, searchStr, out errorMessage);
                }

                // For an unknown definition, its name is placed into the resource message.
                errorMessage = string.Format(Resources.NTALIBCODE_VB1_10, searchDef);
                return false;
            }
        }

        public IEnumerable<IDataRecord> GetSearchResults(string searchDef, string searchStr, int maxSearchResults,
            ITimePeriodFilter timePeriodFilter)
        {
            if (applicationDefs.Contains(searchDef))
            {
                // The cached global setting is read on each call and passed through as a flag.
                var searchByPortEnabled = GlobalSettingsDALCached.SearchByPortAccelerationEnabled;
                var dal = new SearchApplicationsActionDAL();
                return dal.GetSearchApplicationsDetails(searchDef, searchStr, maxSearchResults, timePeriodFilter, searchByPortEnabled);
            }

            if (endpointDefs.Contains(searchDef))
            {
                // The endpoint searcher takes an enabled flag, so the "disabled" setting is
                // inverted here.
                var ddnsSearchEnabled = !GlobalSettingsDALCached.SearchByAddressDisabled;
                var dal = new SearchEndpointsActionDAL();                
                return dal.GetSearchEndpointsDetails(searchDef, searchStr, maxSearchResults, timePeriodFilter, ddnsSearchEnabled);
            }
            throw new InvalidOperationException(string.Format("Invalid search definition Id - '{0}'", searchDef));
        }

        /// <summary>
        /// Trims first, then counts '%' against the remaining length. For example, " %% " trims to
        /// "%%" and gives 2 == 2, so true, while "%a%" gives false. A string of only spaces trims
        /// to "" and gives 0 == 0, so true.
        /// </summary>
        private bool ContainsOnlyWildcards(string searchString)
        {
            searchString = searchString.Trim();
            return searchString.Count(ch => ch == '%') == searchString.Length;
        }
    }
}
