/*
 * Represents a filter on domain names. It keeps a list of domain strings and an ID made of "D:",
 * an optional "~" for exclusion and comma-separated domains. Parsing goes through
 * Utils.ParseFilterID, and Include and Exclude edit the list and rebuild the ID. Every name shown
 * is the domain string itself, so the name provider is stored but not consulted for names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Common.LocalizedExceptions;

namespace ValteMex.Netflow.Reporting.Common.Filters
{

    public class DomainFilter : NetflowFilterWithNameBase
    {
        /// <summary>
        /// Each entry needs at least two dot-separated labels of word characters or hyphens, so
        /// "D:example.com,mail.example.org" matches while a single label such as "localhost" is
        /// rejected.
        /// </summary>
        private const string _REGEX_ID = "^[dD]:~?[\\w-]+(\\.[\\w-]+)+(,[\\w-]+(\\.[\\w-]+)+)*$";
        private string _filterID;
        private readonly bool _exclusive;
        private readonly List<string> _domains;

        public DomainFilter(string newFilterID, IFiltersNameProvider filterNameProvider)
        {
            FiltersNameProvider = filterNameProvider;
            // _exclusive is set through the out parameter here, and the ID gets "D:" added when only the bare
            // list was given.
            string[] arr = Utils.ParseFilterID(ref newFilterID, _REGEX_ID, Prefix, out _exclusive);
            _filterID = newFilterID;

            this._domains = new List<string>();
            foreach (string s in arr)
            {
                _domains.Add(s);
            }
        }

        private DomainFilter()
        {
        }

        /// <summary>
        /// This is the same live list that Include and Exclude edit, so changes made through it do
        /// not update FilterID.
        /// </summary>
        public List<string> Domains
        {
            get
            {
                return this._domains;
            }
        }

        public override IFiltersNameProvider FiltersNameProvider { get; protected set; }

        public override bool IsViewDefinition
        {
            get { return true; }
        }

        public override string FilterID
        {
            get
            {
                return this._filterID;
            }
        }

        public override string[] FilterNames
        {
            get 
            {
                // Copies rather than returns the list, so callers cannot alter the filter; names
                // and IDs are the same strings.
                string[] result = new string[_domains.Count];
                for (int i = 0; i < _domains.Count; i++)
                {
                    result[i] = _domains[i];
                }
                return result;
            }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_35;
            pluralTitle = Resources.NTALIBCODE_VB1_36;
        }

        public override string[] FilterIDs
        {
            get
            {
                string[] result;
                result = new string[_domains.Count];
                _domains.CopyTo(result, 0);
                return result;
            }
        }

        public override bool IsExclusive
        {
            get { return this._exclusive; }
        }

        public override bool RequiresCorrelationJoin
        {
            get { return true; }
        }

        public override string Prefix
        {
            get { return "D:"; }
        }

        public override void Include(string[] ids)
        {
            foreach (string addObj in ids)
            {
                // In exclusive mode the list holds the excluded domains, so including one removes
                // it; otherwise it is added once. Matching is case-sensitive, so "Example.com" and
                // "example.com" count as different entries.
                if (this._exclusive)
                {
                    if (this._domains.Contains(addObj))
                    {
                        this._domains.Remove(addObj);
                    }
                }
                else
                {
                    if (!this._domains.Contains(addObj))
                    {
                        this._domains.Add(addObj);
                    }

                }
            }
            // The ID is rebuilt with "D:" even when the parsed input used "d:"; an empty list
            // yields "D:" or "D:~".
            StringBuilder sbFilterFormated = new StringBuilder(this.Prefix);
            string strSeparator = String.Empty;
            if (this._exclusive)
            {
                sbFilterFormated.Append("~");
            }
            foreach (string s in this._domains)
            {
                sbFilterFormated.Append(strSeparator).Append(s);
                strSeparator = ",";
            }
            this._filterID = sbFilterFormated.ToString();
        }

        public override void Exclude(string[] ids)
        {

            foreach (string removeObj in ids)
            {
                // The inverse of Include: an inclusive filter drops the domain and an exclusive
                // one adds it to the excluded set. Example: "D:example.com,example.org" with
                // Exclude(["example.org"]) becomes "D:example.com".
                if (!this._exclusive)
                {
                    if (this._domains.Contains(removeObj))
                    {
                        this._domains.Remove(removeObj);
                    }
                }
                else
                {
                    if (!this._domains.Contains(removeObj))
                    {
                        this._domains.Add(removeObj);
                    }

                }

            }
            StringBuilder sbFilterFormated = new StringBuilder(this.Prefix);
            string strSeparator = String.Empty;
            if (this._exclusive)
            {
                sbFilterFormated.Append("~");
            }
            foreach (string s in this._domains)
            {
                sbFilterFormated.Append(strSeparator).Append(s);
                strSeparator = ",";
            }
            this._filterID = sbFilterFormated.ToString();
        }

        public override string GetName(string id)
        {
            // The domain string doubles as its display name, which matches FilterNames.
            return id;
        }

        public override bool IsBidirectional
        {
            get { return false; }
        }
    }
}
