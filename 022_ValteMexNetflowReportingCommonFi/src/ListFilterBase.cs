/*
 * Parses a list filter ID into its items and exclusive flag, and keeps the ID text in step with
 * the items when they change. Derived classes supply the pattern, the prefix and a name for each
 * item. Include and Exclude both go through Redefine, which edits the list and then rebuilds the
 * ID from the prefix, the flag and the items.
 */
using System.Collections.Generic;
using System.Text;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Shared body of the filters coded as "prefix", an optional "~" for exclusive, then a comma
    /// list, as the older filters of this assembly write them.
    /// </summary>
    public abstract class ListFilterBase : NetflowFilterWithNameBase
    {
        private string _filterID;
        /// <summary>
        /// Set once from the parsed ID. Include and Exclude change the items but never the flag.
        /// </summary>
        private readonly bool _exclusive;
        private readonly List<string> _items = new List<string>();

        protected ListFilterBase(string newFilterID, string regex, IFiltersNameProvider filtersNameProvider)
        {
            FiltersNameProvider = filtersNameProvider;
            // Prefix is read here, before the derived constructor runs, so each override must
            // return a constant that needs no derived state.
            _items.AddRange(Utils.ParseFilterID(ref newFilterID, regex, Prefix, out _exclusive));
            _filterID = newFilterID;
        }

        protected List<string> Items
        {
            get { return _items; }
        }

        public override IFiltersNameProvider FiltersNameProvider { get; protected set; }

        public override bool IsViewDefinition
        {
            get { return true; }
        }

        public override string FilterID
        {
            get { return _filterID; }
        }

        public override string[] FilterNames
        {
            // Calls GetName once per item, so the names follow the item order.
            get { return _items.ConvertAll(GetName).ToArray(); }
        }

        public override string[] FilterIDs
        {
            get { return _items.ToArray(); }
        }

        public override bool IsExclusive
        {
            get { return _exclusive; }
        }

        public override bool RequiresCorrelationJoin
        {
            get { return false; }
        }

        public override bool IsBidirectional
        {
            get { return false; }
        }

        /// <summary>
        /// An exclusive filter lists the excluded IDs, so Include removes from it and Exclude adds.
        /// </summary>
        public override void Include(string[] ids)
        {
            Redefine(ids, !_exclusive);
        }

        public override void Exclude(string[] ids)
        {
            Redefine(ids, _exclusive);
        }

        private void Redefine(string[] ids, bool add)
        {
            foreach (string id in ids)
            {
                // When add is false, the ID is removed if it is listed. When add is true, it is
                // appended only if missing, so duplicates are skipped. For the exclusive 'G:~3,7',
                // Include of '3' removes it and gives 'G:~7', and a following Exclude of '5' gives
                // 'G:~7,5'.
                if (!add)
                    _items.Remove(id);
                else if (!_items.Contains(id))
                    _items.Add(id);
            }

            // Removing every item leaves just the prefix and any '~', for example 'G:'.
            StringBuilder res = new StringBuilder(Prefix);
            if (_exclusive)
                res.Append("~");
            res.Append(string.Join(",", _items));
            _filterID = res.ToString();
        }
    }
}
