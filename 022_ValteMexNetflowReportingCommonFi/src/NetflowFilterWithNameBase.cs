/*
 * Abstract base for filters that hold a list of IDs with display names. Derived classes supply the
 * IDs, names, prefix and editing, and the base turns their singular and plural title words into
 * FilterTitle.
 */
namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public abstract class NetflowFilterWithNameBase : INetflowFilter
    {
        #region INetflowFilter Members

        public abstract bool IsViewDefinition { get; }

        public abstract string FilterID { get; }

        public abstract string[] FilterNames { get; }
        protected abstract void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle);
        /// <summary>
        /// Asks the derived class for its two title words, then formats them.
        /// </summary>
        public string FilterTitle
        {
            get
            {
                string filterTitleSingle, filterTitlePlural;
                GetFilterTitleSingleAndPlural(out filterTitleSingle, out filterTitlePlural);

                return GetFullFilterTitle(filterTitleSingle, filterTitlePlural);
            }
        }

        private string GetFullFilterTitle(string filterTitleSingle, string filterTitlePlural)
        {
            // The singular word is used for zero or one ID and the plural for more. Exclusive and
            // inclusive filters use different resource formats, and a trailing space is appended
            // to the result.
            string res = IsExclusive
                ? string.Format(
                    ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_45,
                    FilterIDs.Length <= 1 ? filterTitleSingle : filterTitlePlural)
                : string.Format(
                    ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_46,
                    FilterIDs.Length <= 1 ? filterTitleSingle : filterTitlePlural);

            return res + " ";
        }


        public abstract string GetName(string id);

        public abstract string[] FilterIDs { get; }

        public abstract bool IsExclusive { get; }

        public abstract bool RequiresCorrelationJoin { get; }
        public abstract string Prefix { get; }
        public abstract void Include(string[] ids);

        public abstract void Exclude(string[] ids);
        #endregion
        public abstract bool IsBidirectional { get; }
        public abstract IFiltersNameProvider FiltersNameProvider { get; protected set; }
    }
}
