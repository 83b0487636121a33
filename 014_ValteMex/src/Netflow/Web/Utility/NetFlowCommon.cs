using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Orion.NetFlow;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;

namespace ValteMex.Netflow.Web.Utility
{
    /// <summary>
    /// This class gathers together some utility functions that are shared across
    /// the web layer of NTA.
    /// </summary>
    public class NetFlowCommon
    {
        /// <summary>
        /// VerifyIPGroupRanges verifies if a given list of ranges are correct (IPend is larger then IPstart)
        /// if wrong then swap. Returns a list of corrected Ranges. 
        /// </summary>
        /// <param name="ipag"></param>
        /// <returns></returns>
        public static IPAddressGroup VerifyIPGroupRanges(IPAddressGroup ipag)
        {
            // Ranges with start above end are rebuilt with the ends swapped and put after the
            // ordered ones, so the list order can change.
            List<Range> n = new List<Range>();
            List<Range> s = new List<Range>();
            List<Range> f;

            foreach (Range rng in ipag.Ranges)
            {
                NetflowIPAddress rS = rng.Start;
                if (rS.IP > rng.End.IP)
                {
                    s.Add(rng);
                }
                else
                {
                    n.Add(rng);
                }
            }
            if (s.Count == 0)
            {
                // When nothing needs swapping, the same object is returned unchanged.
                return ipag;
            }
            else
            {
                f = new List<Range>();
                foreach (Range sCur in s)
                {
                    Range rCur = new Range(sCur.End, sCur.Start);
                    f.Add(rCur);
                }
                // The input group is changed in place and also returned.
                ipag.Ranges.Clear();
                ipag.Ranges.AddRange(n);
                ipag.Ranges.AddRange(f);
                return ipag;
            }
        }

        /// <summary>
        /// Gets the string representation of a ApplicationPort list.
        /// </summary>
        /// <param name="rows">List of ApplicationPort</param>
        /// <returns>Colletion of strings</returns>
        public static IEnumerable<string> GetRanges(List<ApplicationPort> rows)
        {
            // Sorts the caller's list in place, then merges consecutive ports, for example 80, 81,
            // 82, 443 gives "80-82" and "443".
            rows.Sort();
            List<string> ranges = new List<string>();
            if (rows.Count == 0)
            {
                return ranges;
            }
            int start;
            int end;
            int last;

            start = rows[0].Port;
            end = rows[0].Port;
            // last is the port that would continue the current run.
            last = start + 1;
            for (int i = 1; i < rows.Count; i++)
            {
                // A duplicate port also breaks the run, for example 80, 80 gives "80" twice.
                if (rows[i].Port != last)
                {
                    if (start == end)
                    {
                        ranges.Add(start.ToString());
                    }
                    else
                    {
                        ranges.Add(start + "-" + end.ToString());
                    }
                    start = rows[i].Port;
                    end = start;
                    last = start;
                }
                else
                {
                    // A contiguous port extends the current run.
                    end = last;
                }
                last++;
            }
            // Emits the run still open when the loop ends.
            if (start == end)
            {
                ranges.Add(start.ToString());
            }
            else
            {
                ranges.Add(start + "-" + end.ToString());
            }
            return ranges;
        }

        /// <summary>
        /// Pretty prints the ranges.
        /// </summary>
        /// <param name="portList">The port list</param>
        /// <returns></returns>
        public static string GetPortRangesString(List<ApplicationPort> portList)
        {
            return PortCollectionToString(GetRanges(portList));
        }

        /// <summary>
        /// Throws when the list is empty, because LastIndexOf returns -1 and Remove(-1) fails.
        /// </summary>
        private static string PortCollectionToString(List<ApplicationPort> portList)
        {
            string _str = string.Empty;

            foreach (ApplicationPort p in portList)
            {
                _str += p.Port.ToString() + ", ";
            }
            _str = _str.Remove(_str.LastIndexOf(", "));
            return _str;
        }

        private static string PortCollectionToString(IEnumerable<string> portList)
        {
            string _str = string.Empty;

            foreach (string p in portList)
            {
                _str += p + ", ";
            }
            // An empty list gives an empty string instead of throwing.
            int idx = _str.LastIndexOf(", ");
            if (idx > -1)
            {
                _str = _str.Remove(idx);
            }
            return _str;
        }

        /// <summary>
        /// Converts a protocol number into an ApplicationProtocol
        /// enum.
        /// </summary>
        /// <param name="prot">The protocol to convert</param>
        /// <returns>The converted protocol</returns>
        public static ApplicationProtocol ResolveProtocols(int prot)
        {
            // Numbers other than 0, 6 and 17 map to None; 0 means TCP and UDP both.
            ApplicationProtocol _prot = ApplicationProtocol.None;

            if (prot == 6)
            {
                _prot = ApplicationProtocol.TCP;
            }
            if (prot == 17)
            {
                _prot = ApplicationProtocol.UDP;
            }
            if (prot == 0)
            {
                _prot = ApplicationProtocol.Both;
            }
            return _prot;
        }

        /// <summary>
        /// Converts an ApplicationProtocol into its numeric value
        /// </summary>
        /// <param name="prot">The protocol to convert</param>
        /// <returns>The converted protocol</returns>
        public static int GetProtocolNumber(ApplicationProtocol prot)
        {
            if (prot == ApplicationProtocol.Both)
            {
                return 0;
            }
            if (prot == ApplicationProtocol.TCP)
            {
                return 6;
            }
            if (prot == ApplicationProtocol.UDP)
            {
                return 17;
            }
            // -1 marks a value other than Both, TCP or UDP.
            return -1;
        }

        /// <summary>
        /// Gets the protocol number from its string representation.
        /// </summary>
        /// <param name="pProt">The protocol number as a string.</param>
        /// <returns>The protocol number.</returns>
        public static int GetProtocolNumber(string pProt)
        {
            // Null gives -1, while any other string except "6" or "17" gives 0, meaning both.
            if (pProt == null)
            {
                return -1;
            }
            if (pProt == "6")
            {
                return 6;
            }
            if (pProt == "17")
            {
                return 17;
            }
            return 0;
        }

        /// <summary>
        /// Converts an ApplicationProtocol enum into its string
        /// equivalent.
        /// </summary>
        /// <param name="prot"></param>
        /// <returns></returns>
        public static string GetApplicationSuffix(ApplicationProtocol prot)
        {
            if (prot == ApplicationProtocol.TCP)
            {
                return ".T";
            }
            if (prot == ApplicationProtocol.UDP)
            {
                return ".U";
            }
            return string.Empty;
        }

        public static string GetApplicationSuffix(ApplicationID appID)
        {
            // Return empty when
            // * appID is not specified
            // * both tcp and udp are defined (both tcp and udp are specific case anyway)
            if (appID == null || (appID.TCP && appID.UDP))
                return string.Empty;

            if (appID.TCP)
                return ".T";

            if (appID.UDP)
                return ".U";
            
            return string.Empty;
        }

        /// <summary>
        /// Gets the protocol string equivalent to the
        /// given protocol boolean values.
        /// </summary>
        /// <param name="pTCP">if set to <c>true</c> [p TCP].</param>
        /// <param name="pUDP">if set to <c>true</c> [p UDP].</param>
        /// <param name="pSquareBrackets">if set to <c>true</c> [p square brackets].</param>
        /// <returns>String equivalent</returns>
        public static string GetProtocolStr(bool pTCP, bool pUDP, bool pSquareBrackets)
        {
            // TCP and UDP together need no label, so the result is empty, the same as with
            // neither.
            if (pTCP && pUDP)
            {
                return string.Empty;
            }
            if (pTCP)
            {
                if (pSquareBrackets)
                {
                    return "[TCP]";
                }
                return "(TCP)";
            }
            if (pUDP)
            {
                if (pSquareBrackets)
                {
                    return "[UDP]";
                }
                return "(UDP)";
            }
            return string.Empty;
        }

        internal static string GetProtocolStr(ApplicationProtocol applicationProtocol)
        {
            if (applicationProtocol == ApplicationProtocol.TCP) return "(TCP)";
            if (applicationProtocol == ApplicationProtocol.UDP) return "(UDP)";
            return string.Empty;
        }

        /// <summary>
        /// Gets the protocol boolean values equivalent to the
        /// given protocol string representation.
        /// </summary>
        /// <param name="pProtocolString">The TCP/UDP protocol string.</param>
        /// <param name="tcp">if set to <c>true</c> [PTCP].</param>
        /// <param name="udp">if set to <c>true</c> [p UDP].</param>
        public static void GetProtocols(string pProtocolString, out bool tcp, out bool udp)
        {
            tcp = false;
            udp = false;
            // Only the exact forms "TCP", "UDP" and "TCP,UDP" match, in any case; anything else
            // leaves both false.
            if (string.Compare(pProtocolString, "TCP", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                tcp = true;
            }
            if (string.Compare(pProtocolString, "UDP", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                udp = true;
            }
            if (string.Compare(pProtocolString, "TCP,UDP", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                tcp = true;
                udp = true;
            }
        }

        /// <summary>
        /// Gets the protocol boolean values equivalent to the
        /// given protocol int representation.
        /// </summary>
        /// <param name="pProtocolInt">The protocol int.</param>
        /// <param name="tcp">if set to <c>true</c> [PTCP].</param>
        /// <param name="udp">if set to <c>true</c> [p UDP].</param>
        public static void GetProtocols(int pProtocolInt, out bool tcp, out bool udp)
        {
            // Both are true by default, so values other than 6 or 17 count as TCP and UDP.
            tcp = true;
            udp = true;
            if (pProtocolInt == 0)
            {
                return;
            }
            if (pProtocolInt == 6)
            {
                udp = false;
                return;
            }
            if (pProtocolInt == 17)
            {
                tcp = false;
            }
        }

        /// <summary>
        /// Gets the protocols from application ID string suffix.
        /// </summary>
        /// <param name="pAppID">The protocol App ID string suffix.</param>
        /// <param name="tcp">if set to <c>true</c> [tcp].</param>
        /// <param name="udp">if set to <c>true</c> [udp].</param>
        public static void GetProtocolsFromSuffix(object pAppID, out bool tcp, out bool udp)
        {
            tcp = true;
            udp = true;
            if (pAppID == null)
            {
                return;
            }
            // An id without a suffix, such as "80", means both protocols; "80.T" means TCP only
            // and "80.U" UDP only.
            if (!pAppID.ToString().Contains("."))
            {
                return;
            }
            string p = pAppID.ToString().Split('.')[1];
            if (string.Compare("T", p, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                udp = false;
                return;
            }
            if (string.Compare("U", p, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                tcp = false;
            }
        }

        /// <summary>
        /// Parse the application string to a number.
        /// </summary>
        /// <param name="pAppID">The AppID string.</param>
        /// <param name="appID">The app ID. 0 on error</param>
        /// <returns><c>true</c> if the string could be parsed; <c>false</c> otherwise</returns>
        public static bool GetAppIDFromStr(object pAppID, out int appID)
        {
            if (pAppID == null)
            {
                appID = 0;
                return false;
            }
            // Only the part before the first dot is parsed, so "80.T" gives 80.
            return int.TryParse(pAppID.ToString().Split('.')[0], out appID);
        }

        #region DataAndTime

        public string GetDatePickerRegionalSettings()
        {
            // The array type is passed as a known type for the serializer, which is built for the
            // runtime type of the settings object.
            string JsonString = ToJSON(GetDatePickerRegionalSettingsPrivate, typeof(string[]));
            return JsonString;
        }

        private DatePickerRegionalSettings GetDatePickerRegionalSettingsPrivate
        {
            get
            {
                DatePickerRegionalSettings result = null;
                // Cultures are tried in order, from the UI culture down to the invariant culture;
                // the first that builds settings wins.
                CultureInfo[] culturesToTest = {
                                            CultureInfo.CurrentUICulture,
                                            CultureInfo.CurrentCulture,
                                            CultureInfo.InstalledUICulture,
                                            CultureInfo.InvariantCulture
                                        };

                for (int i = 0; i < culturesToTest.Length; i++)
                {
                    CultureInfo culture = culturesToTest[i];
                    try
                    {
                        result = MakeDatePickerRegionalSettings(culture);
                    }
                    catch (NotSupportedException)
                    {
                        // Move on to the next culture in the list.
                        continue;
                    }
                    break;
                }

                return result;
            }
        }

        public string DateFormat
        {
            // Each of these properties builds the settings again on every read.
            get { return GetDatePickerRegionalSettingsPrivate.dateFormat; }
        }

        public string TimeSeparator
        {
            get { return GetDatePickerRegionalSettingsPrivate.timeSeparator; }
        }

        public bool TimeFormatIs24
        {
            get { return GetDatePickerRegionalSettingsPrivate.show24Hours; }
        }

        private DatePickerRegionalSettings MakeDatePickerRegionalSettings(CultureInfo culture)
        {
            return new DatePickerRegionalSettings
            {
                monthNames = culture.DateTimeFormat.MonthNames,
                monthNamesShort = culture.DateTimeFormat.AbbreviatedMonthNames,
                dayNames = culture.DateTimeFormat.DayNames,
                dayNamesShort = culture.DateTimeFormat.AbbreviatedDayNames,
                dayNamesMin = culture.DateTimeFormat.ShortestDayNames,
                dateFormat = string.Join("",Regex.Split(culture.DateTimeFormat.ShortDatePattern, @"\b").Select(s => {
                                                                                                // Splits the .NET short date pattern on word
                                                                                                // boundaries and maps month and year tokens to date
                                                                                                // picker tokens, for example "MM/dd/yyyy" gives
                                                                                                // "mm/dd/yy".
                                                                                                switch (s) {
                                                                                                    case "M": return "m";
                                                                                                    case "MM": return "mm";
                                                                                                    case "yyyy": return "yy";
                                                                                                    case "YYYY": return "yy";
                                                                                                }
                                                                                                return s;
                                                                                            }).ToArray()),
                firstDay = (int)culture.DateTimeFormat.FirstDayOfWeek,
                timeSeparator = culture.DateTimeFormat.TimeSeparator,
                show24Hours= culture.DateTimeFormat.ShortTimePattern.StartsWith("H"),
            };
        }

        [Serializable]
        public class DatePickerRegionalSettings
        {
            public IEnumerable<string> monthNames;

            public IEnumerable<string> monthNamesShort;

            public IEnumerable<string> dayNames;

            public IEnumerable<string> dayNamesShort;

            public IEnumerable<string> dayNamesMin;

            public string dateFormat;

            public int firstDay;

            public string timeSeparator;

            public bool show24Hours;
        }

        #endregion DataAndTime

        #region JSON serialization

        private static string ToJSON(object value, params Type[] types)
        {
            DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(value.GetType(), types);

            using (MemoryStream stream = new MemoryStream())
            {
                dataContractJsonSerializer.WriteObject(stream, value);
                // The JSON is decoded from the serializer's UTF-8 bytes.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
        #endregion JSON serialization
        /// <summary>
        /// Creates the conflict data table for the application traffic analysis resource.
        /// </summary>
        /// <param name="pApplicationCollision">The application modelException string.</param>
        /// <returns>Datatable with the conflicting aplications</returns>
        public static DataTable CreateConflictDataTable(string pApplicationCollision)
        {
            // Entries are separated by "*****\n"; each one holds "Application: <id>" followed by
            // "\nPort:".
            string[] _applications = pApplicationCollision.Split(new string[] { "*****\n" }, StringSplitOptions.None);
            string _element = string.Empty;
            int _first;
            int _second;
            int _appID;
            Application _appl;

            ApplicationsDAL _dAL = new ApplicationsDAL();
            DataSet _data = new DataSet();
            DataTable _tbl = _data.Tables.Add("PortConflicts");
            _tbl.Columns.Add("Port", typeof(string));
            _tbl.Columns.Add("Description", typeof(string));
            _tbl.Columns.Add("TCP", typeof(string));
            _tbl.Columns.Add("UDP", typeof(string));
            _tbl.Columns.Add("Multi", typeof(string));
            DataRow _row;

            int prevAppID = 0;
            foreach (string n in _applications)
            {
                _first = n.IndexOf("Application: ");
                if (_first >= 0)
                {
                    _second = n.IndexOf("\nPort:");
                    if (_second >= 0)
                    {
                        _element = n.Remove(_second);
                        // Removes 12 characters, leaving the space after the colon; int.TryParse
                        // accepts that leading space.
                        _element = _element.Remove(_first, 12);
                        if (int.TryParse(_element, out _appID))
                        {
                            // the collision list may contain several rows for one application;
                            // every application gets only one row, listing all of its port ranges
                            if (prevAppID != _appID)  
                            {
                                prevAppID = _appID;

                                _dAL.GetApplication(_appID, out _appl);
                                _row = _tbl.NewRow();
                                _row["Port"] = Web.Utility.NetFlowCommon.GetPortRangesString(_appl.Ports);
                                _row["Description"] = _appl.Name;
                                // TCP and UDP hold booleans in string columns, so they are stored
                                // as "True" or "False".
                                _row["TCP"] = (_appl.Protocols & ApplicationProtocol.TCP) == ApplicationProtocol.TCP;
                                _row["UDP"] = (_appl.Protocols & ApplicationProtocol.UDP) == ApplicationProtocol.UDP;
                                _row["Multi"] = false;
                                _tbl.Rows.Add(_row);
                            }

                        }
                    }
                }
            }
            return _tbl;
        }

    }

    /// <summary>
    /// Collection of chart properties
    /// </summary>
    public static class ChartFD
    {
        #region Chart tags

        private const string NOTSET = "NotSet";
        private const string BOTH = "Both";
        private const string EGRESS = "Egress";
        private const string INGRESS = "Ingress";

        /// <summary>
        /// Returns a localized string associated with the flow direction enumeration.
        /// </summary>
        /// <param name="direction">A flow direction value.</param>
        /// <returns>The string associated with the supplied flow direction.</returns>
        public static string GetText(ChartFlowDirection direction)
        {
            ChartFlowDirection e = direction;
            switch (e)
            {
                case ChartFlowDirection.Both:
                    return FlowDirectionFilter.GetFlowDirectionTitle(true, true);
                case ChartFlowDirection.Egress:
                    return FlowDirectionFilter.GetFlowDirectionTitle(false, true);
                case ChartFlowDirection.Ingress:
                    return FlowDirectionFilter.GetFlowDirectionTitle(true, false);
                case ChartFlowDirection.NotSet:
                default:
                    // NotSet and any unknown value both use the generic resource text.
                    return Netflow.Strings.Resources.NTALIBCODE_MM0_44;
            }
        }

        public static ChartFlowDirection GetFlowDirectionFromFilter(bool ingress, bool egress)
        {
            // Ingress together with egress gives Both; when neither is set the result is NotSet.
            if (ingress)
            {
                if (egress)
                {
                    return ChartFlowDirection.Both;
                }
            }
            if (ingress)
            {
                return ChartFlowDirection.Ingress;
            }
            if (egress)
            {
                return ChartFlowDirection.Egress;
            }
            return ChartFlowDirection.NotSet;
        }

        public static ChartFlowDirection Parse(string fd)
        {
            // Matching is case-sensitive and must use the exact enum name; anything else, null
            // included, gives NotSet.
            if (Enum.GetNames(typeof (ChartFlowDirection)).Contains(fd))
                return (ChartFlowDirection)Enum.Parse(typeof(ChartFlowDirection), fd);
            return ChartFlowDirection.NotSet; 
        }

        /// <summary>
        /// fill filter parameter for NetObject
        /// </summary>
        /// <param name="chartFlowDirection"></param>
        /// <param name="Ingress"></param>
        /// <param name="Egress"></param>
        /// <returns></returns>
        public static bool SetNetObjectFilter(ChartFlowDirection chartFlowDirection, out bool Ingress, out bool Egress)
        {
            Ingress = true;
            Egress = true;

            // Both flags start true; the result is false only for NotSet, and the flags then stay
            // true.
            if (chartFlowDirection == ChartFlowDirection.Both)
                return true;
            else if (chartFlowDirection == ChartFlowDirection.Ingress)
            {
                Egress = false;
                return true;
            }
            else if (chartFlowDirection == ChartFlowDirection.Egress)
            {
                Ingress = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enumeration of possible flow directions. 
        /// </summary>
        public enum ChartFlowDirection
        {
            /// <summary>
            /// Flow direction is not set - means both, but must re-resolved during the chart lifecycle
            /// </summary>
            NotSet,
            /// <summary>
            /// Chart represents Ingress as well as Egress traffic
            /// </summary>
            Both,
            /// <summary>
            /// Chart represents Ingress traffic only
            /// </summary>
            Ingress,
            /// <summary>
            /// Chart represents Egress traffic only
            /// </summary>
            Egress
        }

        /// <summary>
        /// returns ChartFlowDirection from supplied string
        /// </summary>
        /// <param name="flowDirectionShortText">Short text identifying ChartFlowDirection</param>
        /// <returns>ChartFlowDirection value</returns>
        public static ChartFlowDirection ParseShortText(string flowDirectionShortText)
        {
            if (flowDirectionShortText == null)
                return ChartFlowDirection.NotSet;

            // Case-insensitive, unlike Parse; null or an unknown tag gives NotSet.
            if (flowDirectionShortText.Equals(ChartFD.BOTH, StringComparison.InvariantCultureIgnoreCase))
                return ChartFlowDirection.Both;
            if (flowDirectionShortText.Equals(ChartFD.EGRESS, StringComparison.InvariantCultureIgnoreCase))
                return ChartFlowDirection.Egress;
            if (flowDirectionShortText.Equals(ChartFD.INGRESS, StringComparison.InvariantCultureIgnoreCase))
                return ChartFlowDirection.Ingress;

            return ChartFlowDirection.NotSet;
        }

        /// <summary>
        /// Returns string tag associated with the enumeration of possible flow directions.
        /// </summary>
        /// <param name="flowDirection"></param>
        /// <returns></returns>
        public static string GetShortText(ChartFlowDirection flowDirection)
        {
            if (flowDirection == ChartFlowDirection.Both)
                return BOTH;
            if (flowDirection == ChartFlowDirection.Egress)
                return EGRESS;
            if (flowDirection == ChartFlowDirection.Ingress)
                return INGRESS;
            return ChartFD.NOTSET;
        }

        #endregion Chart tags
    }

}
