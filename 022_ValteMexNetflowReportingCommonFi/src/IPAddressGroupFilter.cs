/*
 * Keeps a list of IP address group IDs and names each one through the name provider. Parsing, the
 * exclusive flag and changes to the list come from the base class.
 */
using System;
using System.Collections.Generic;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter on IP address groups by ID, for example "G:3,7" or "G:~3".
    /// </summary>
    public class IPAddressGroupFilter : ListFilterBase
    {
        private const string _REGEX_ID = @"^[gG]:~?\d+(,\d+)*$";

        public IPAddressGroupFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
            : base(newFilterID, _REGEX_ID, filtersNameProvider)
        {
        }

        public List<string> Groups
        {
            // Returns the live item list of the base class, not a copy.
            get { return Items; }
        }

        public override string Prefix
        {
            get { return "G:"; }
        }

        public override string GetName(string id)
        {
            // The ID pattern allows only digits, so a parsed ID converts unless it is too large
            // for an int, in which case Convert.ToInt32 throws.
            return FiltersNameProvider.GetIPAddressGroupName(Convert.ToInt32(id));
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_39;
            pluralTitle = Resources.NTALIBCODE_VB1_40;
        }
    }
}
