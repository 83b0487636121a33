/*
 * Holds a country filter parsed from an identifier such as L1:US,DE or L1:~US, keeping
 * two-character codes in a list along with the exclusive flag and the current identifier text. The
 * constructor parses through Utils.ParseFilterID. Include and Exclude change the list according to
 * the exclusive flag and then rebuild the identifier. Country names come from the injected
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public class CountryFilter : NetflowFilterWithNameBase
    {
        #region Private Members

        /// <summary>
        /// Accepts L1: or l1:, an optional ~, then comma-separated entries of exactly two
        /// characters, each taken from the bracketed character class.
        /// </summary>
        const string _REGEX_ID = @"^[Ll]1:~?[(\-)|(A-Z)|(0-9)]{2}(,[(\-)|(A-Z)|(0-9)]{2})*$";
        private string _filterID;
        private readonly bool _exclusive;
        private readonly List<string> _countries;

        #endregion
        public override IFiltersNameProvider FiltersNameProvider { get; protected set; }
        public CountryFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            FiltersNameProvider = filtersNameProvider;
            // Overwritten by the out argument of ParseFilterID below.
            _exclusive = false;

            string[] countries = Utils.ParseFilterID(ref newFilterID, _REGEX_ID, Prefix, out this._exclusive);

            this._filterID = newFilterID;

            this._countries = new List<string>();

            foreach (string country in countries)
                this._countries.Add(country);
        }

        /// <summary>
        /// Construct required for serialization
        /// </summary>
        private CountryFilter()
        {
        }
        /// <summary>
        /// Returns the live list; changes made through it are not reflected in FilterID until
        /// Include or Exclude rebuilds it.
        /// </summary>
        public List<string> Countries
        {
            get { return _countries; }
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
                string[] ret = new string[_countries.Count];
                for (int i = 0; i < _countries.Count; i++)
                {
                    ret[i] = FiltersNameProvider.GetCountryName(_countries[i]);
                }
                return ret;
            }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_33;
            pluralTitle = ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_34;
        }

        public override string[] FilterIDs
        {
            get
            {
                string[] res = new string[this._countries.Count];
                _countries.CopyTo(res, 0);

                return res;
            }
        }

        public override bool IsExclusive
        {
            get { return _exclusive; }
        }

        /// <summary>
        /// Unlike the application, protocol, conversation and flow-direction filters, this one
        /// reports that it needs a correlation join.
        /// </summary>
        public override bool RequiresCorrelationJoin
        {
            get { return true; }
        }
        public override string Prefix
        {
            get { return "L1:"; }
        }

        /// <summary>
        /// The exclusive check runs per id inside the loop. An exclusive filter takes the id out of
        /// its excluded list, and an inclusive one appends it if missing, e.g. L1:US with
        /// Include({"DE","US"}) gives L1:US,DE.
        /// </summary>
        public override void Include(string[] ids)
        {
            foreach (string id in ids)
            {
                if (_exclusive)
                {
                    if (_countries.Contains(id))
                        _countries.Remove(id);
                }
                else
                {
                    if (!_countries.Contains(id))
                        _countries.Add(id);
                }
            }

            // Rebuilt with the uppercase L1: prefix, a ~ when exclusive, and the codes joined by
            // commas in list order.
            System.Text.StringBuilder res = new System.Text.StringBuilder(Prefix);
            string delimiter = string.Empty;
            if (_exclusive)
                res.Append("~");
            foreach (string country in _countries)
            {
                res.Append(delimiter).Append(country);
                delimiter = ",";
            }
            _filterID = res.ToString();
        }

        /// <summary>
        /// Reverse of Include: an inclusive filter drops the ids, and an exclusive one adds them to
        /// its excluded list if missing.
        /// </summary>
        public override void Exclude(string[] ids)
        {
            foreach (string id in ids)
            {
                if (!_exclusive)
                {
                    if (_countries.Contains(id))
                        _countries.Remove(id);
                }
                else
                {
                    if (!_countries.Contains(id))
                        _countries.Add(id);
                }
            }

            System.Text.StringBuilder res = new System.Text.StringBuilder(Prefix);
            string delimiter = string.Empty;
            if (_exclusive)
                res.Append("~");
            foreach (string country in _countries)
            {
                res.Append(delimiter).Append(country);
                delimiter = ",";
            }
            _filterID = res.ToString();
        }

        /// <summary>
        /// Passes the id through untrimmed, unlike ApplicationFilter.GetName.
        /// </summary>
        public override string GetName(string id)
        {
            return FiltersNameProvider.GetCountryName(id);
        }
        #region INetflowFilter Members

        public override bool IsBidirectional
        {
            get { return false; }
        }

        #endregion
    }
}
