/*
 * Provides static helpers for filter IDs and IP strings. ParseFilterID checks a filter string
 * against a type's pattern, adds the prefix when it is missing, reads the "~" exclusion mark and
 * splits the values. The IP helpers convert between dotted addresses and a digit-only sort form
 * made of twelve zero-padded digits with the leading zeros removed. IsInterface scans a
 * URL-encoded path for interface filter markers.
 */
using System;
using System.Text.RegularExpressions;
using ValteMex.Netflow.Strings;
using System.Web;
using ValteMex.Netflow.Common.LocalizedExceptions;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public class Utils
    {
        #region internal
        internal static string[] ParseFilterID(ref string filterID, string regex, string prefix)
        {
            // An overload for callers that do not need the exclusion flag, which is discarded.
            bool exclusive = false;
            string[] retStr;
            retStr = ParseFilterID(ref filterID, regex, prefix, out exclusive);
            return retStr;
        }

        internal static string[] ParseFilterID(ref string filterID, string regex, string prefix, out bool exclusive)
        {
            try
            {
                // A bare list such as "100,200" fails the pattern, so the prefix is prepended and
                // the string is tested again.
                if (!new System.Text.RegularExpressions.Regex(regex).IsMatch(filterID))
                {
                    string newFilterPrefix = prefix + filterID;
                    string exceptionMessage = string.Format(Resources.NTALIBCODE_VB1_47, filterID);

                    if (!new System.Text.RegularExpressions.Regex(regex).IsMatch(newFilterPrefix))
                    {
                        // This is thrown inside the try, so the catch below wraps it again;
                        // callers see the outer localized exception with this one as its inner
                        // exception.
                        throw new ArgumentExceptionLocalized(() => exceptionMessage);
                    }
                    filterID = newFilterPrefix;
                }

                // Everything after the first colon is the value list; a leading "~" marks an
                // exclusive filter and is stripped before the split on commas.
                string tempIdString = filterID.Substring(filterID.IndexOf(':') + 1);
                if (('~') == tempIdString[0])
                {
                    exclusive = true;
                    tempIdString = tempIdString.Substring(1);
                }
                else
                {
                    exclusive = false;
                }
                return tempIdString.Split(",".ToCharArray());

            }
            catch (Exception ex)
            {

                throw new ArgumentExceptionLocalized(()=>Resources.NTALIBCODE_VB1_48, ex);

            }
        }

        public static string ParseIPString(string IPstring)
        {
            // A dotted string is converted directly; anything else is treated as a sort value and
            // normalized by converting it to dotted form and back.
            if (IPstring.Contains("."))
            {
                IPstring = IPSortFromIP(IPstring);
            }
            else
            {
                IPstring = IPSortFromIP(IPFromIPSort(IPstring));
            }
            return IPstring;
        }

        public static string IPSortFromIP(string IP)
        {
            // Only the digit counts are checked, one to three per group.
            if(!new Regex("^\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}$").IsMatch(IP))
            {
                throw new ArgumentExceptionLocalized(()=>Resources.NTALIBCODE_VB1_49);
            }

            string[] trio = IP.Split(".".ToCharArray());
            string result = String.Empty;
            foreach (string spot in trio)
            {
                result += spot.PadLeft(3, '0');
            }

            while (result.StartsWith("0"))
            {
                result = result.Substring(1);
            }

            // An all-zero address strips to an empty string and is returned as "0".
            return String.IsNullOrEmpty(result)
                       ? "0"
                       : result;
        }

        public static string IPFromIPSort(string IPSort)
        {
            // Requires 4 to 12 digits, so the sort values of addresses 0.0.0.x, which strip to
            // three digits or fewer, are rejected here.
            if(!new Regex("^\\d{4,12}$").IsMatch(IPSort))
            {
                throw new ArgumentExceptionLocalized(()=>Resources.NTALIBCODE_VB1_50);
            }

            // Left-padding restores the stripped zeros so that each group is read as three digits;
            // "10000000001" yields 10.0.0.1.
            string strIP = IPSort.PadLeft(12, '0');
            int intFirst = (Convert.ToInt32(strIP.Substring(0, 3)));
            strIP = strIP.Substring(3);
            int intSecond = (Convert.ToInt32(strIP.Substring(0, 3)));
            strIP = strIP.Substring(3);
            int intThird = (Convert.ToInt32(strIP.Substring(0, 3)));
            strIP = strIP.Substring(3);
            int intFourth = (Convert.ToInt32(strIP.Substring(0, 3)));

            return String.Format("{0}.{1}.{2}.{3}", intFirst, intSecond, intThird, intFourth);
        }
        public static bool IsInterface(string pPath)
        {
            // Decoding first lets encoded separators match; the markers are found anywhere in the
            // string, ignoring case.
            string unescapedpPath = HttpUtility.UrlDecode(pPath);
            return ((unescapedpPath.IndexOf("NI:", System.StringComparison.InvariantCultureIgnoreCase)) > -1) || ((unescapedpPath.IndexOf(";I:", System.StringComparison.InvariantCultureIgnoreCase)) > -1) ||
                ((unescapedpPath.IndexOf("=I:", System.StringComparison.InvariantCultureIgnoreCase)) > -1);
        }

        #endregion
    }
}
