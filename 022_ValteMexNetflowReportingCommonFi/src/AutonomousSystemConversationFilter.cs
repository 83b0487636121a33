/*
 * Holds a filter on conversations between pairs of autonomous system numbers, parsed from an
 * identifier such as SC:100-200,300-400, with an optional ~ after the prefix for exclusion. Each
 * entry is split on '-' and kept as a key/value pair of strings. Include and Exclude both go
 * through RedefineFilter, which edits the pair list and rebuilds the identifier. Display names
 * come from looking up both AS numbers of a pair in the provider and combining them with a
 * resource format string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public class AutonomousSystemConversationFilter : NetflowFilterWithNameBase
    {
        #region Private Members

        /// <summary>
        /// Only the uppercase SC: prefix matches; each entry is two unsigned integers joined by
        /// '-'.
        /// </summary>
        const string _REGEX_ID = @"^SC:~?((\d+)-(\d+))(,(\d+)-(\d+))*$";
        private string _filterID;
        private readonly bool _exclusive;
        private readonly List<KeyValuePair<string, string>> _conversations;

        #endregion
        public override IFiltersNameProvider FiltersNameProvider { get; protected set; }
        public AutonomousSystemConversationFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            FiltersNameProvider = filtersNameProvider;
            // Overwritten by the out argument of ParseFilterID below.
            _exclusive = false;

            string[] conversations = Utils.ParseFilterID(ref newFilterID, _REGEX_ID, Prefix, out this._exclusive);

            _filterID = newFilterID;

            _conversations = new List<KeyValuePair<string, string>>();
            string[] quot;
            foreach (string conversation in conversations)
            {
                // For an entry such as 100-200, quot[0] is "100" and quot[1] is "200".
                quot = conversation.Split(new char[] { '-' });
                _conversations.Add(new KeyValuePair<string, string>(quot[0], (quot[1])));
            }
        }
        /// <summary>
        /// Construct required for serialization
        /// </summary>
        private AutonomousSystemConversationFilter()
        {
        }

        /// <summary>
        /// Returns the live list; edits made through it do not update FilterID until RedefineFilter
        /// runs.
        /// </summary>
        public List<KeyValuePair<string, string>> Conversations
        {
            get { return _conversations; }
        }

        public override bool IsViewDefinition
        {
            get { return true; }
        }

        public override string FilterID
        {
            get
            {
                return _filterID;
            }
        }
        public override string[] FilterNames
        {
            get
            {
                string[] ret = new string[_conversations.Count];
                // Each pair becomes one formatted name built from both AS names; Convert.ToInt32
                // throws on a key or value that is not numeric.
                for (int i = 0; i < _conversations.Count; i++)
                    ret[i] = string.Format(ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_23, FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(_conversations[i].Key)), FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(_conversations[i].Value)));
                return ret;
            }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_25;
            pluralTitle = ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_26;
        }
        public override string GetName(string id)
        {
            // Same lookup as FilterNames, but for one id in a-b form and formatted with a
            // different resource string.
            string[] pair = id.Split(new char[] { '-' });
            return string.Format(ValteMex.Netflow.Strings.Resources.NTALIBCODE_MM0_48, FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(pair[0])), FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(pair[1])));

        }

        public override string[] FilterIDs
        {
            get
            {
                string[] res = new string[_conversations.Count];

                int i = 0;

                foreach (KeyValuePair<string, string> pair in _conversations)
                {
                    // Rejoins each pair with '-', giving the same a-b text the identifier uses.
                    res[i] = pair.Key + "-" + pair.Value;
                    i++;
                }

                return res;
            }
        }

        public override bool IsExclusive
        {
            get { return _exclusive; }
        }

        public override bool RequiresCorrelationJoin
        {
            get { return false; }
        }

        public override string Prefix
        {
            get { return "SC:"; }
        }

        public override void Include(string[] ids)
        {
            RedefineFilter(ids, false);
        }
        public override void Exclude(string[] ids)
        {
            RedefineFilter(ids, true);
        }

        /// <summary>
        /// exclude is true for Exclude and false for Include. When it differs from _exclusive the
        /// pair is removed, otherwise it is added if absent: Exclude on an inclusive filter and
        /// Include on an exclusive filter remove, and the other two cases add.
        /// </summary>
        private void RedefineFilter(string[] ids, bool exclude)
        {
            string[] array;

            foreach (string id in ids)
            {
                // An id with no '-' makes array[1] throw IndexOutOfRangeException.
                array = id.Split(new char[] { '-' });

                KeyValuePair<string, string> pair = new KeyValuePair<string, string>(array[0], array[1]);

                if (exclude != _exclusive)
                {
                    // KeyValuePair compares both key and value, so 100-200 and 200-100 are
                    // different pairs.
                    _conversations.Remove(pair);
                }
                else
                {
                    if (!_conversations.Contains(pair))
                        _conversations.Add(pair);
                }
            }

            // Rebuilt as SC:, then ~ when exclusive, then the pairs in list order, e.g.
            // SC:~100-200,300-400.
            System.Text.StringBuilder res = new System.Text.StringBuilder(Prefix);
            string delimiter = string.Empty;
            if (_exclusive)
                res.Append("~");
            foreach (KeyValuePair<string, string> conversation in _conversations)
            {
                res.Append(delimiter).Append(conversation.Key).Append("-").Append(conversation.Value);
                delimiter = ",";
            }

            _filterID = res.ToString();

        }
        #region INetflowFilter Members

        public override bool IsBidirectional
        {
            get { return false; }
        }

        #endregion
    }
}
