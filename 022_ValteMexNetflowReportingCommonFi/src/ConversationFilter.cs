/*
 * Splits each conversation item at its dash into two addresses, both for the sortable pairs and
 * for display names from the name provider. The base class keeps the items, the ID text and the
 * exclusive flag.
 */
using System.Collections.Generic;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter on conversations between two addresses, each pair "a-b" in dotted or sortable
    /// form, for example "C:10.0.0.1-10.0.0.2" or "C:10000000001-10000000002".
    /// </summary>
    public class ConversationFilter : ListFilterBase
    {
        /// <summary>
        /// Each pair is digits and dots on both sides of one dash, so an item from a parsed ID
        /// splits into exactly two parts. The optional '~' makes the filter exclusive.
        /// </summary>
        private const string _REGEX_ID = @"^[cC]:~?[\d.]+-[\d.]+(,[\d.]+-[\d.]+)*$";

        public ConversationFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
            : base(newFilterID, _REGEX_ID, filtersNameProvider)
        {
        }

        /// <summary>
        /// The pairs in sortable form (Utils.ParseIPString), built on every read.
        /// </summary>
        public List<KeyValuePair<string, string>> Conversations
        {
            get
            {
                return Items.ConvertAll(item =>
                {
                    string[] pair = item.Split('-');
                    return new KeyValuePair<string, string>(Utils.ParseIPString(pair[0]), Utils.ParseIPString(pair[1]));
                });
            }
        }

        public override string Prefix
        {
            get { return "C:"; }
        }

        public override string GetName(string id)
        {
            string[] pair = id.Split('-');
            // The resource serves as a format with two places, filled with the host names the
            // provider gives for the two ends in sortable form.
            return string.Format(Resources.NTALIBCODE_VB1_23,
                FiltersNameProvider.GetHostname(Utils.ParseIPString(pair[0])),
                FiltersNameProvider.GetHostname(Utils.ParseIPString(pair[1])));
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_31;
            pluralTitle = Resources.NTALIBCODE_VB1_32;
        }
    }
}
