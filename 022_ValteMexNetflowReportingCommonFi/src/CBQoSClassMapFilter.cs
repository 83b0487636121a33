using System;
using System.Globalization;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter on one CBQoS class map, for example "CM:17".
    /// </summary>
    public class CBQoSClassMapFilter : ListFilterBase, INetflowCBQoSClassMapFilter
    {
        private const string _REGEX_ID = @"^[cC][mM]:\d+$";

        public CBQoSClassMapFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
            : base(newFilterID, _REGEX_ID, filtersNameProvider)
        {
        }

        public long ClassID
        {
            get { return long.Parse(Items[0], CultureInfo.InvariantCulture); }
        }

        public override string Prefix
        {
            get { return "CM:"; }
        }

        /// <summary>
        /// Class maps have no name look-up; the ID is the name.
        /// </summary>
        public override string GetName(string id)
        {
            return id;
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_29;
            pluralTitle = Resources.NTALIBCODE_VB1_30;
        }
    }
}
