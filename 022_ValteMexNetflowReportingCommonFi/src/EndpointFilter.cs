/*
 * Classifies each endpoint entry as an address, an address range or a host name, and gives names
 * for display. The Endpoint class does the classifying and keeps addresses in sortable form.
 * Endpoints and GetName both build fresh Endpoint objects from the items the base class keeps, so
 * no parsed entry is cached.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    /// <summary>
    /// Filter on endpoints: addresses (dotted or sortable form), ranges "from-to" of addresses, or
    /// host names, for example "E:10.0.0.1,10.0.1.0-10.0.1.255,host.local" or "E:~10.0.0.1".
    /// </summary>
    public class EndpointFilter : ListFilterBase
    {
        /// <summary>
        /// Entries may hold any character except comma, tilde and semicolon. Comma separates
        /// entries, tilde marks exclusion and semicolon separates filters in a collection ID.
        /// </summary>
        private const string _REGEX_ID = @"^[eE]:~?[^,~;]+(,[^,~;]+)*$";
        /// <summary>
        /// Matches either a dotted address of four groups of one to three digits, or a run of four
        /// to twelve digits as in the sortable form. It does not check that a group stays below
        /// 256.
        /// </summary>
        private static readonly Regex _ipRegex = new Regex(@"^(\d{1,3}(\.\d{1,3}){3}|\d{4,12})$");

        public enum EndpointType
        {
            IP,
            IPRange,
            HostName
        }

        /// <summary>
        /// One entry of the filter; addresses are held in sortable form.
        /// </summary>
        public class Endpoint
        {
            internal Endpoint(string entry)
            {
                string[] range = entry.Split('-');
                if (range.Length == 2 && _ipRegex.IsMatch(range[0]) && _ipRegex.IsMatch(range[1]))
                {
                    EndpointType = EndpointType.IPRange;
                    RangeFrom = Utils.ParseIPString(range[0]);
                    RangeTo = Utils.ParseIPString(range[1]);
                    // Value joins both ends in sortable form, so ToString of a range gives
                    // 'from-to' rather than one address.
                    Value = RangeFrom + "-" + RangeTo;
                }
                else if (_ipRegex.IsMatch(entry))
                {
                    EndpointType = EndpointType.IP;
                    Value = Utils.ParseIPString(entry);
                }
                else
                {
                    EndpointType = EndpointType.HostName;
                    Value = entry;
                }
            }

            public EndpointType EndpointType { get; private set; }

            public string RangeFrom { get; private set; }

            public string RangeTo { get; private set; }

            public string Value { get; private set; }

            /// <summary>
            /// The sortable address of an IP entry, as the SQL conditions compare it.
            /// </summary>
            public override string ToString()
            {
                return Value;
            }
        }

        public EndpointFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
            : base(newFilterID, _REGEX_ID, filtersNameProvider)
        {
        }

        public List<Endpoint> Endpoints
        {
            // Builds a new list of new Endpoint objects on every read, so changing the list does
            // not change the filter.
            get { return Items.ConvertAll(item => new Endpoint(item)); }
        }

        public override string Prefix
        {
            get { return "E:"; }
        }

        /// <summary>
        /// The traffic of an endpoint splits into transmitted (source) and received (destination).
        /// </summary>
        public override bool IsBidirectional
        {
            get { return true; }
        }

        public override string GetName(string id)
        {
            // Trims the ID so that spaces around an entry do not break the address test.
            Endpoint endpoint = new Endpoint(id.Trim());
            switch (endpoint.EndpointType)
            {
                case EndpointType.IP:
                    return FiltersNameProvider.GetHostname(endpoint.Value);
                case EndpointType.IPRange:
                    // A range is shown as both ends passed through Utils.IPFromIPSort and joined
                    // by ' - '. A host name is shown as written.
                    return Utils.IPFromIPSort(endpoint.RangeFrom) + " - " + Utils.IPFromIPSort(endpoint.RangeTo);
                default:
                    return endpoint.Value;
            }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_37;
            pluralTitle = Resources.NTALIBCODE_VB1_38;
        }
    }
}
