/*
 * Holds an application filter parsed from an identifier such as A:80,443 or A:~80, keeping the
 * application IDs in a list along with the exclusive flag and the current identifier text. The
 * constructor passes the string to Utils.ParseFilterID with the pattern and prefix, stores the
 * resulting text and copies the parsed IDs into the list. Include and Exclude edit the list
 * according to the exclusive flag and then rebuild the identifier from it, so FilterID, FilterIDs
 * and FilterNames stay in step. Display names come from the injected name provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public class ApplicationFilter : NetflowFilterWithNameBase, INetflowApplicationFilter
    {
        #region Private Members

        /// <summary>
        /// Accepts A: or a:, an optional ~, then comma-separated integers that may be negative and
        /// may end in .T or .U, e.g. A:~-5,80.T,443.
        /// </summary>
        private const string _REGEX_ID = @"^[aA]:~?-?\d+(\.(T|U))?(,-?\d+(\.(T|U))?)*$";


        private string _filterID;
        private readonly bool _exclusive;
        private readonly List<string> _applications;

        #endregion

        #region INetflowFilter Members
        public override IFiltersNameProvider FiltersNameProvider { get; protected set; }
        public ApplicationFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            FiltersNameProvider = filtersNameProvider;

            // newFilterID is passed by ref, so _filterID below gets whatever the parser leaves in
            // it; _exclusive is set only through this out argument.
            string[] applications = Utils.ParseFilterID(ref newFilterID, _REGEX_ID, this.Prefix, out _exclusive);

            _filterID = newFilterID;

            _applications = new List<string>();

            foreach (string app in applications)
                _applications.Add(app);
        }

        // construct required for serialization
        private ApplicationFilter()
        {
        }
        /// <summary>
        /// Returns the live list, so edits made through it change FilterIDs and FilterNames but
        /// leave FilterID unchanged until Include or Exclude rebuilds it.
        /// </summary>
        public List<string> Applications
        {
            get { return _applications; }
        }

        public bool ExistUnknownApplication
        {
            get
            {
                // Builds an ApplicationID for each entry and returns true as soon as one has Port
                // -1; an empty list gives false.
                return _applications.Any(n => new ApplicationID(n).Port == -1);
            }
        }

        public override bool IsViewDefinition
        {
            get { return true; }
        }

        /// <summary>
        /// The string takes form of A:applicationID,applicationID,applicationID
        /// </summary>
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
                // One name per entry, in list order, so index i matches FilterIDs[i].
                string[] ret = new string[_applications.Count];
                for (int i = 0; i < _applications.Count; i++)
                    ret[i] = FiltersNameProvider.GetApplicationName(_applications[i]);
                return ret;
            }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_21;
            pluralTitle = ValteMex.Netflow.Strings.Resources.NTALIBCODE_VB1_22;
        }


        public override string[] FilterIDs
        {
            get
            {
                string[] res = new string[_applications.Count];
                // A copy, so callers can change the returned array without affecting the filter.
                _applications.CopyTo(res, 0);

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
            get { return "A:"; }
        }

        /// <summary>
        /// On an exclusive filter, including means dropping IDs from the excluded list; on an
        /// inclusive one, it means adding missing IDs. E.g. inclusive A:80 with Include({"443"})
        /// gives A:80,443, and exclusive A:~80,443 with Include({"80"}) gives A:~443.
        /// </summary>
        public override void Include(string[] ids)
        {
            if (this._exclusive)
            {
                foreach (string id in ids)
                {
                    if (_applications.Contains(id))
                        _applications.Remove(id);
                }
            }
            else
            {
                foreach (string id in ids)
                {
                    if (!_applications.Contains(id))
                        _applications.Add(id);
                }
            }

            // Rebuilds the identifier from scratch with the uppercase prefix, a ~ when exclusive,
            // and the entries joined by commas in list order.
            StringBuilder res = new StringBuilder(Prefix);
            if (_exclusive)
                res.Append("~");
            string delimiter = string.Empty;
            foreach (string app in this._applications)
            {
                res.Append(delimiter).Append(app);
                delimiter = ",";
            }

            this._filterID = res.ToString();
        }

        /// <summary>
        /// Mirror of Include: an inclusive filter removes the IDs, while an exclusive one adds them
        /// to its excluded list if absent, e.g. A:~80 with Exclude({"22"}) gives A:~80,22.
        /// </summary>
        public override void Exclude(string[] ids)
        {
            if (!this._exclusive)
            {
                foreach (string id in ids)
                {
                    if (_applications.Contains(id))
                        _applications.Remove(id);
                }
            }
            else
            {
                foreach (string id in ids)
                {
                    if (!_applications.Contains(id))
                        _applications.Add(id);
                }
            }

            StringBuilder res = new StringBuilder(Prefix);
            if (_exclusive)
                res.Append("~");
            string delimiter = string.Empty;
            foreach (string app in this._applications)
            {
                res.Append(delimiter).Append(app);
                delimiter = ",";
            }

            this._filterID = res.ToString();

        }
        #endregion

        #region INetflowFilter Members


        /// <summary>
        /// Trims the id before lookup, unlike FilterNames, which passes stored entries as they are.
        /// </summary>
        public override string GetName(string id)
        {
            return FiltersNameProvider.GetApplicationName(id.Trim());
        }

        #endregion

        #region INetflowFilter Members

        public override bool IsBidirectional
        {
            get { return false; }
        }

        #endregion
    }
}
