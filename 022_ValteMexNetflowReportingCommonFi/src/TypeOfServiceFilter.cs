/*
 * Keeps a list of type-of-service values and names each one through the name provider. Parsing,
 * the exclusive flag and list changes come from the base class.
 */
using System;
using System.Collections.Generic;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter on type-of-service values, for example "TS:0,184" or "TS:~0".
    /// </summary>
    public class TypeOfServiceFilter : ListFilterBase
    {
        private const string _REGEX_ID = @"^[tT][sS]:~?\d+(,\d+)*$";

        public TypeOfServiceFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
            : base(newFilterID, _REGEX_ID, filtersNameProvider)
        {
        }

        public List<string> TypesOfService
        {
            // Returns the live item list of the base class, not a copy; editing it does not
            // rebuild FilterID.
            get { return Items; }
        }

        public override string Prefix
        {
            get { return "TS:"; }
        }

        public override string GetName(string id)
        {
            // Only digits pass the ID pattern, so for a parsed item Convert.ToInt32 fails only on
            // a value too large for an int.
            return FiltersNameProvider.GetTypeOfServiceName(Convert.ToInt32(id));
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_43;
            pluralTitle = Resources.NTALIBCODE_VB1_44;
        }
    }
}
