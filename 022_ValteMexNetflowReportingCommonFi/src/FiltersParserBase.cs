/*
 * Turns a semicolon-separated filter string into filter objects by dispatching each segment on its
 * first two characters. ParseFilterString splits the string and calls CreateFilter for each
 * segment, skipping segments that produce null. CreateFilter builds the known filter types itself
 * and hands any other prefix to the derived class through GetFilterInstance, throwing
 * ArgumentException when that also returns null.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public abstract class FiltersParserBase : IFiltersParser
    {
        #region IFiltersParser Members

        public IEnumerable<INetflowFilter> ParseFilterString(string filterString, IFiltersNameProvider filtersNameProvider)
        {
            // An iterator, so nothing is parsed until enumeration and any exception from
            // CreateFilter surfaces then; an empty segment, such as one after a trailing ';',
            // reaches Substring with fewer than two characters.
            foreach (string filterInstance in filterString.Split((";").ToCharArray()))
            {
                INetflowFilter filter = this.CreateFilter(filterInstance, filtersNameProvider);

                if (filter == null)
                    continue;

                yield return filter;
            }
        }

        protected abstract INetflowFilter GetFilterInstance(string prefix, String filterString);

        /// <summary>
        /// Appends ':' only to one-character prefixes, e.g. "A" becomes "A:" while "L1" stays as it
        /// is.
        /// </summary>
        public string AddColon(string prefix)
        {
            if (prefix.Length == 1)
            {
                return String.Format("{0}:", prefix);
            }

            return prefix;
        }

        public INetflowFilter CreateFilter(string filterString, IFiltersNameProvider filtersNameProvider)
        {
            INetflowFilter filter;

            // The first two characters are uppercased, so a:80 selects ApplicationFilter, and
            // two-letter prefixes such as L1, TS, FD, CM, SF and SC are matched without their
            // colon. A string shorter than two characters throws ArgumentOutOfRangeException here.
            string prefix = filterString.Substring(0, 2).ToUpper();

            switch (prefix)
            {
                case "A:":
                    return new ApplicationFilter(filterString, filtersNameProvider);
                case "D:":
                    return new DomainFilter(filterString, filtersNameProvider);
                case "P:":
                    return new ProtocolFilter(filterString, filtersNameProvider);
                case "E:":
                    return new EndpointFilter(filterString, filtersNameProvider);
                case "G:":
                    return new IPAddressGroupFilter(filterString, filtersNameProvider);
                case "L1":
                    return new CountryFilter(filterString, filtersNameProvider);
                case "N:":
                    return new NodeFilter(filterString, filtersNameProvider);
                case "TS":
                    return new TypeOfServiceFilter(filterString, filtersNameProvider);
                case "I:":
                    return new InterfaceFilter(filterString, filtersNameProvider);
                case "FD":
                    return new FlowDirectionFilter(filterString);
                case "CM":
                    return new CBQoSClassMapFilter(filterString, filtersNameProvider);
                case "C:":
                    return new ConversationFilter(filterString, filtersNameProvider);
                case "SF":
                    // SF segments produce no filter, and ParseFilterString skips the null.
                    return null;
                case "S:":
                    return new AutonomousSystemFilter(filterString, filtersNameProvider);
                case "SC":
                    return new AutonomousSystemConversationFilter(filterString, filtersNameProvider);
                default:
                    // Derived parsers supply any further prefixes; a null from them falls through
                    // to the exception below.
                    filter = GetFilterInstance(prefix, filterString);
                    if (filter != null) return filter;
                    break;
            }
            throw new ArgumentException("Unknown NetFlowFilter " + filterString, "filterString");
        }
        #endregion
    }
}
