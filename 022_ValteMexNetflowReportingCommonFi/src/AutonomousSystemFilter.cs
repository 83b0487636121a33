/*
 * Represents a filter on autonomous system numbers. It keeps a list of numeric strings and an ID
 * made of "S:", an optional "~" for exclusion and comma-separated numbers. The constructor hands
 * the ID to Utils.ParseFilterID, which validates it, adds the prefix when it is missing and
 * reports exclusivity. Include and Exclude then edit the list and rebuild the ID from it. Display
 * names come from the injected IFiltersNameProvider, with one lookup per number.
 */
using ValteMex.Netflow.Strings;
using System;
using System.Collections.Generic;
using System.Text;
using ValteMex.Netflow.Common.LocalizedExceptions;

namespace ValteMex.Netflow.Reporting.Common.Filters
{

    public class AutonomousSystemFilter : NetflowFilterWithNameBase
    {
        /// <summary>
        /// Accepts an upper- or lower-case "S:", an optional "~", then one or more digit runs
        /// separated by commas; for example "S:~100,200" parses as exclusive with 100 and 200.
        /// </summary>
        private const string _REGEX_ID = "^[Ss]:~?\\d+(,\\d+)*$";
        private string _filterID;
        private readonly bool _exclusive;
        private readonly List<string> _asList;

        public AutonomousSystemFilter(string newFilterID, IFiltersNameProvider filtersNameProvider)
        {
            FiltersNameProvider = filtersNameProvider;
            _exclusive = false;
            // The out argument overwrites the false set above; a bare list such as "100,200" comes
            // back in newFilterID as "S:100,200", and a string matching neither form throws
            // ArgumentExceptionLocalized.
            string[] arr = Utils.ParseFilterID(ref newFilterID, _REGEX_ID, Prefix, out _exclusive);
            _filterID = newFilterID;


            this._asList = new List<string>();
            foreach (string s in arr)
            {
                _asList.Add(s);
            }
        }

        private AutonomousSystemFilter()
        {
        }

        /// <summary>
        /// Returns the live list, so changes made through it do not show in FilterID until Include
        /// or Exclude rebuilds the ID.
        /// </summary>
        public List<string> AutonomousSystems
        {
            get
            {
                return _asList;
            }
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
            get { 
                string[] result = new string[_asList.Count];
                for (int i = 0; i < _asList.Count; i++)
                {
                    // Convert.ToInt32 throws for an entry that is not a number or does not fit in
                    // an int, so one such entry fails the whole array.
                    result[i] = FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(_asList[i]));
                }
                return result;
            }
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_27;
            pluralTitle = Resources.NTALIBCODE_VB1_28;
        }

        public override string[] FilterIDs
        {
            get
            {
                String[] astrTemp = new String[_asList.Count];
                // Returns a copy, so callers cannot alter the filter's list through the returned
                // array.
                _asList.CopyTo(astrTemp, 0);
                return astrTemp;
            }
        }

        public override bool IsExclusive
        {
            get { return this._exclusive; }
        }

        public override bool RequiresCorrelationJoin
        {
            get { return true ; }
        }

        public override string Prefix
        {
            get { return "S:"; }
        }

        public override void Include(string[] ids)
        {
            foreach (string addObj in ids)
            {
                // In exclusive mode the list holds the excluded numbers, so including one means
                // removing it; in either mode duplicates are not added. Example: "S:~100,200" with
                // Include(["100"]) leaves "S:~200".
                if (_exclusive)
                {
                    if (_asList.Contains(addObj))
                    {
                        _asList.Remove(addObj);
                    }
                }
                else
                {
                    if (!_asList.Contains(addObj))
                    {
                        _asList.Add(addObj);
                    }

                }
            }
            // Rebuilds the ID from the list with the upper-case prefix; when the list is empty the
            // ID is just "S:" or "S:~".
            StringBuilder sbFilterFormated = new StringBuilder(this.Prefix);
            string strSeparator = String.Empty;
            if (_exclusive)
            {
                sbFilterFormated.Append("~");
            }
            foreach (string s in _asList)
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
                // The mirror of Include: in inclusive mode an excluded number is dropped from the
                // list, and in exclusive mode it is added to the exclusion list.
                if (!_exclusive)
                {
                    if (_asList.Contains(removeObj))
                    {
                        _asList.Remove(removeObj);
                    }
                }
                else
                {
                    if (!_asList.Contains(removeObj))
                    {
                        _asList.Add(removeObj);
                    }

                }

            }
            StringBuilder sbFilterFormated = new StringBuilder(this.Prefix);
            string strSeparator = String.Empty;
            if (_exclusive)
            {
                sbFilterFormated.Append("~");
            }
            foreach (string s in _asList)
            {
                sbFilterFormated.Append(strSeparator).Append(s);
                strSeparator = ",";
            }
            this._filterID = sbFilterFormated.ToString();
        }

        public override string GetName(string id)
        {
            return FiltersNameProvider.GetAutonomousSystemName(Convert.ToInt32(id));
        }

        public override bool IsBidirectional
        {
            get { return false; }
        }
    }
}
