/*
 * Holds a protocol filter parsed from identifiers such as P:6,17 or P:~1, keeping numeric protocol
 * IDs as strings in a list along with the exclusive flag and the identifier text. The constructor
 * parses through Utils.ParseFilterID. Include and Exclude edit the list according to the exclusive
 * flag and then rebuild the identifier. Names are looked up by converting each ID to int for the
 * provider.
 */
using System.Text;
using System.Collections.Generic;
using System;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public class ProtocolFilter : NetflowFilterWithNameBase
    {
        #region Private Members

        /// <summary>
        /// Accepts P: or p:, an optional ~, then comma-separated unsigned integers; unlike the
        /// application pattern, negative values are not accepted.
        /// </summary>
        const string _REGEX_ID = @"^[pP]:~?\d+(,\d+)*$";
        private string _filterID;
        private readonly List<string> _protocols;
         private readonly bool  _exclusive;

        #endregion
        public override IFiltersNameProvider FiltersNameProvider { get; protected set; }
        public ProtocolFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            FiltersNameProvider = filtersNameProvider;

            string[] protocols = Utils.ParseFilterID(ref newFilterID, _REGEX_ID, Prefix, out _exclusive);

            _filterID = newFilterID;

            _protocols = new List<string>();

            foreach (string protocol in protocols)
                _protocols.Add(protocol);
        }

        /// <summary>
        /// Returns the live list; edits made through it leave FilterID unchanged until Include or
        /// Exclude runs.
        /// </summary>
        public List<string> Protocols
        {
            get { return _protocols; }
        }

        private ProtocolFilter()
        {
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
                string[] ret = new string[_protocols.Count];

                for (int i = 0; i < _protocols.Count; i++)
                {
                    // Convert.ToInt32 throws FormatException on a non-numeric entry.
                    ret[i] = FiltersNameProvider.GetProtocolName(Convert.ToInt32(_protocols[i]));
                }
                return ret;
            }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_41;
            pluralTitle = ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_42;
        }

        public override string[] FilterIDs
        {
            get
            {
                string[] res = new string[_protocols.Count];
                _protocols.CopyTo(res, 0);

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
            get { return "P:"; }
        }

        /// <summary>
        /// Remove needs no Contains check because it returns false for a missing id. Exclusive
        /// P:~1,6 with Include({"6"}) gives P:~1, and inclusive P:6 with Include({"17"}) gives
        /// P:6,17.
        /// </summary>
        public override void Include(string[] ids)
        {
            foreach (string id in ids)
            {
                if (_exclusive)
                    _protocols.Remove(id);
                else if (!_protocols.Contains(id))
                    _protocols.Add(id);
            }
            // Rebuilt from the list with the uppercase P: prefix and a ~ when exclusive.
            StringBuilder res = new StringBuilder(Prefix);
            string delimiter = string.Empty;
            if (_exclusive)
                res.Append("~");
            foreach (string protocol in _protocols)
            {
                res.Append(delimiter).Append(protocol);
                delimiter = ",";
            }

            _filterID = res.ToString();
        }

        /// <summary>
        /// Reverse of Include: an inclusive filter drops the ids, and an exclusive one adds them to
        /// its excluded list if absent, e.g. P:6,17 with Exclude({"6"}) gives P:17.
        /// </summary>
        public override void Exclude(string[] ids)
        {
            foreach (string id in ids)
            {
                if (!_exclusive)
                    _protocols.Remove(id);
                else if (!_protocols.Contains(id))
                    _protocols.Add(id);
            }
            StringBuilder res = new StringBuilder(Prefix);
            string delimiter = string.Empty;
            if (_exclusive)
                res.Append("~");
            foreach (string protocol in _protocols)
            {
                res.Append(delimiter).Append(protocol);
                delimiter = ",";
            }

            _filterID = res.ToString();
        }

        public override string GetName(string id)
        {
            // Same int conversion as FilterNames, applied to a single id, so a non-numeric id
            // throws FormatException.
            return FiltersNameProvider.GetProtocolName(Convert.ToInt32(id));
        }
        #region INetflowFilter Members

        public override bool IsBidirectional
        {
            get { return false; }
        }

        #endregion
    }
}
