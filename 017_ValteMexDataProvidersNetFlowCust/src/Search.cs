/*
 * Runs a search for NTA.Search entirely from custom arguments, outside the NSF filter flow: each
 * optional key falls back to a default, then a single SearchDAL call returns the records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.DAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class Search : CustomEntityBase
    {
        public override string EntityName
        {
            get { return "NTA.Search"; }
        }

        protected override IEnumerable<IDataRecord> GetDataInternal(CustomEntityInfo entity)
        {
            var opts = entity.Arguments.CustomArguments;
            string searchDef = string.Empty;
            string searchStr = string.Empty;
            // Used when MaxSearchResults is absent; a present value such as "250" becomes 250,
            // while non-numeric text makes Convert.ToInt32 throw FormatException.
            int maxResults = 5000;
            TimePeriodDbFilter timePeriodDbFilter;
            // Keys must match in exact case, because CustomArguments uses the default string
            // comparer.
            if (opts.ContainsKey("SearchDef"))
            {
                searchDef = opts["SearchDef"];
            }
            if (opts.ContainsKey("SearchStr"))
            {
                searchStr = opts["SearchStr"];
            }
            if (opts.ContainsKey("MaxSearchResults"))
            {
                maxResults = Convert.ToInt32(opts["MaxSearchResults"]);
            }
            if (opts.ContainsKey("TimePeriodFilter"))
            {
                timePeriodDbFilter = new TimePeriodDbFilter(opts["TimePeriodFilter"]);
            }
            else
            {
                // Use last hour by default.
                timePeriodDbFilter = new TimePeriodDbFilter(DateTime.UtcNow.Subtract(TimeSpan.FromHours(1)), DateTime.UtcNow, 1, true, false);
            }

            var searchDal = new SearchDAL();
            return searchDal.GetSearchResults(searchDef, searchStr, maxResults, timePeriodDbFilter);
        }
    }
}
