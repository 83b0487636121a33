/*
 * Defines the named chart time periods and turns a period string into a begin time, an end time
 * and a sampling interval. The static constructor fills a name-keyed table of Period objects.
 * Lookup, GetPeriod and GenerateSelectionList read that table. Parse does not use the table: it
 * upper-cases the input and matches fixed phrases, then "LAST/PAST n UNIT" phrases, then
 * "start~end" ranges or a single timestamp. Period2DateTime and DateAdd resolve absolute and
 * relative time strings for Parse and for ConvertIntervalToMinutes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.Charting
{
    public static class Periods
    {
        /// <summary>
        /// Parse falls back to this when it receives an empty name; it is also the alias of the
        /// Today entry and one of Parse's case labels.
        /// </summary>
        public const string DEFAULT_PERIOD_VALUE = "TODAY";
        public const string DEFAULT_SAMPLE_SIZE = "60M";

        /// <summary>
        /// Keyed by display name, so each name appears once. Only the static constructor writes to
        /// it.
        /// </summary>
        private static Dictionary<string, Period> _periods = new Dictionary<string, Period>();
        private const string DEF_SAMPLE_NAME = "60M";
        private const int DEF_SAMPLE_SIZE = 60;
        private static Log log = new Log();

        /// <summary>
        /// Each sample name is a count followed by M, H or D, which ConvertIntervalToMinutes can
        /// turn into minutes. For example, "12H" becomes 720.
        /// </summary>
        static Periods()
        {
            Add("Last Hour", "LAST HOUR,LASTHOUR,PAST HOUR,PASTHOUR", "10M");
            Add("Last 2 Hours", "LAST2HOURS,LAST 2 HOURS,PAST2HOURS,PAST 2 HOURS", "15M");
            Add("Last 24 Hours", "LAST24HOURS,LAST 24 HOURS,PAST24HOURS,PAST 24 HOURS", "60M");
            Add("Today", DEFAULT_PERIOD_VALUE, "60M");
            Add("Yesterday", "YESTERDAY", "60M");
            Add("Last 7 Days", "LAST 7 DAYS,LAST7DAYS", "12H");
            Add("This Month", "THIS MONTH,THISMONTH", "1D");
            Add("Last Month", "LAST MONTH,LASTMONTH", "1D");
            Add("Last 30 Days", "LAST 30 DAYS,LAST30DAYS", "1D");
            Add("Last 3 Months", "LAST 3 MONTHS,LAST3MONTHS", "1D");
            Add("This Year", "THIS YEAR,THISYEAR", "1D");
            Add("Last 12 Months", "LAST 12 MONTHS,LAST12MONTHS", "1D");
        }

        /// <summary>
        /// Adding a name that is already present replaces its Period instead of throwing, as
        /// Dictionary.Add alone would.
        /// </summary>
        private static void Add(string name, string aliases, string sampleSize)
        {
            Period s = new Period(name, aliases, sampleSize);
            if (_periods.ContainsKey(name))
            {
                _periods[name] = s;
                return;
            }
            _periods.Add(name, s);
        }

        /// <summary>
        /// Uses the dictionary's default case-sensitive match on the display name. A missing name
        /// yields a new default Period, whereas GetPeriod yields null.
        /// </summary>
        public static Period Lookup(String key)
        {
            if (_periods.ContainsKey(key))
            {
                return _periods[key];
            }

            return new Period();
        }

        /// <summary>
        /// This method will take a period name and return a Period object. This method searches for the given periodName
        /// in the _periods list by comparing the passed in periodName to the PeriodAliases list for each period.
        /// </summary>
        /// <param name="periodName">Name of the period of interest</param>
        /// <returns></returns>
        public static Period GetPeriod(string periodName)
        {
            // Returns null when no registered period accepts the name as an alias, so callers must
            // check the result.
            foreach (KeyValuePair<string, Period> kvp in _periods)
            {
                Period p = kvp.Value;
                if (p.IsAlias(periodName))
                {
                    return p;
                }
            }
            return null;
        }

        public static DateTime Period2DateTime(string periodName, DateTime defaultTime)
        {
            return Period2DateTime(periodName, defaultTime, null);
        }
        /// <summary>
        /// A null periodName throws at Trim. The culture only affects absolute dates; offsets are
        /// always parsed with the invariant culture.
        /// </summary>
        public static DateTime Period2DateTime(string periodName, DateTime defaultTime, CultureInfo culture)
        {
            DateTime now = DateTime.Now;
            periodName = periodName.Trim();
            // The match is exact and case-sensitive. Parse upper-cases its input before calling
            // here, so "now" works through Parse.
            if (periodName.Equals("NOW"))
            {
                return DateTime.Now;
            }

            // A leading minus sign means an offset back from the current time, such as "-7" or
            // "-30 min".
            if (periodName.StartsWith("-"))
            {
                if (periodName.Contains(" "))
                {
                    // Only the first letter after the first space selects the unit. For "-30 min",
                    // temp is "M" and the number is "-30".
                    string temp = periodName.Substring(periodName.IndexOf(" ") + 1, 1).ToUpperInvariant();
                    periodName = periodName.Substring(0, periodName.IndexOf(" "));
                    //Added to adjust how we are converting minutes to the correct char (converting: min->m, ns )
                    if (temp.Equals("M"))
                    {
                        // DateAdd uses "m" for months, so an "M" from the user is mapped to
                        // minutes. For example, "-30 min" gives 30 minutes before now.
                        temp = "n";
                    }
                    return DateAdd(temp, Single.Parse(periodName, CultureInfo.InvariantCulture), DateTime.Now);
                }
                else
                {
                    // Without a unit the offset is in days, so "-7" gives seven days before now.
                    return DateAdd("d", Single.Parse(periodName, CultureInfo.InvariantCulture), DateTime.Now);
                }
            }

            DateTime result;
            // With no culture, TryParse uses the current thread culture.
            if (culture == null)
            {
                if (DateTime.TryParse(periodName, out result))
                    return result;
            }
            else
            {
                if (DateTime.TryParse(periodName, culture, DateTimeStyles.None, out result))
                {
                    return result;
                }
            }
            // An unparsable string falls back to the caller's default instead of throwing.
            return defaultTime;
        }

        /// <summary>
        /// Reads the leading digits as the count and everything after them as the unit. "10M" gives
        /// 10, "12H" gives 720 and "1D" gives 1440. A string with no unit letter, such as "60",
        /// falls through the loop and returns 0.
        /// </summary>
        public static int ConvertIntervalToMinutes(string interval)
        {
            for (int i = 0; i < interval.Length; i++)
            {
                if (!Char.IsNumber(interval[i]))
                {
                    string temp = interval.Substring(i);
                    //Added to adjust how we are converting minutes to the correct char (converting: min->m, ns )
                    if (temp.Equals("M"))
                    {
                        // "D" is mapped to "y", which DateAdd handles as days, the same as "d".
                        temp = "n";
                    }
                    if (temp.Equals("H"))
                    {
                        temp = "h";
                    }
                    if (temp.Equals("D"))
                    {
                        temp = "y";
                    }
                    // The count is parsed with the current culture. An interval that starts with a
                    // letter gives an empty string here, which throws.
                    double number = double.Parse(interval.Substring(0,i));
                    DateTime n = DateTime.Now;
                    DateTime dt = DateAdd(temp, number, n);
                    // Both ends use the same instant n, so the difference is exactly the added
                    // span.
                    return (int)(dt - n).TotalMinutes;
                }
            }
            return 0;
        }

        /// <summary>
        /// The interval codes are single letters plus "yyyy". An unknown code returns the value
        /// unchanged, so the caller sees a zero shift.
        /// </summary>
        private static DateTime DateAdd(string interval, double number, DateTime value)
        {
            switch (interval)
            {
                case "d": //day
                case "y":
                    value = value.AddDays(number);
                    break;
                case "h": //hour
                    value = value.AddHours(number);
                    break;
                case "n": //minute
                    value = value.AddMinutes(number);
                    break;
                case "m": //month
                    // Months and years accept only whole numbers, so any fraction is dropped by
                    // the cast.
                    value = value.AddMonths((int)number);
                    break;
                case "s": //second
                    value = value.AddSeconds(number);
                    break;
                case "yyyy": //year
                    value = value.AddYears((int)number);
                    break;
            }
            return value;
        }

        public static void Parse(ref string periodName, ref DateTime periodBegin, ref DateTime periodEnd, ref int sampleSize, ref string sampleName, ref bool isCustom)
        {
            Parse(ref periodName, ref periodBegin, ref periodEnd, ref sampleSize, ref sampleName, ref isCustom, null);
        }

        /// <summary>
        /// Fills all outputs from the period string. Sample sizes are in minutes and match the
        /// sample name: "1M" is 1, "60M" is 60 and "1D" is 1440. isCustom becomes true only when
        /// the string is not one of the fixed phrases below.
        /// </summary>
        public static void Parse(ref string periodName, ref DateTime periodBegin, ref DateTime periodEnd, ref int sampleSize, ref string sampleName, ref bool isCustom, CultureInfo culture)
        {
            string tStart;
            string tEnd;
            DateTime now = DateTime.Now;
            // The result is written back through the ref parameter, so callers also receive the
            // normalized name. Every case label below relies on this upper-casing.
            periodName = periodName.Trim().ToUpperInvariant();
            isCustom = false;
            if (periodName.Length == 0)
            {
                periodName = DEFAULT_PERIOD_VALUE;
            }
            switch (periodName)
            {
                case "LAST MINUTE":
                case "LASTMINUTE":
                case "PAST MINUTE":
                case "PASTMINUTE":
                    periodBegin = now - TimeSpan.FromMinutes(1);
                    periodEnd = now;
                    sampleSize = 1;
                    sampleName = "1M";
                    break;
                case "LAST 5 MINUTES":
                case "LAST5MINUTES":
                case "PAST 5 MINUTES":
                case "PAST5MINUTES":
                    periodBegin = now - TimeSpan.FromMinutes(5);
                    periodEnd = now;
                    sampleSize = 1;
                    sampleName = "1M";
                    break;
                case "LAST 15 MINUTES":
                case "LAST15MINUTES":
                case "PAST 15 MINUTES":
                case "PAST15MINUTES":
                case "CURRENT":
                    periodBegin = now - TimeSpan.FromMinutes(15);
                    periodEnd = now;
                    sampleSize = 3;
                    sampleName = "3M";
                    break;
                case "LASTHOUR":
                case "LAST HOUR":
                case "PASTHOUR":
                case "PAST HOUR":
                    periodBegin = now - TimeSpan.FromHours(1);
                    periodEnd = now;
                    sampleSize = 10;
                    sampleName = "10M";
                    break;
                case "LAST 4 HOURS":
                case "LAST4HOURS":
                case "PAST 4 HOURS":
                case "PAST4HOURS":
                    periodBegin = now - TimeSpan.FromHours(4);
                    periodEnd = now;
                    sampleSize = 30;
                    sampleName = "30M";
                    break;
                case "LAST8HOURS":
                case "LAST 8 HOURS":
                case "PAST8HOURS":
                case "PAST 8 HOURS":
                    periodBegin = now - TimeSpan.FromHours(8);
                    periodEnd = now;
                    sampleSize = DEF_SAMPLE_SIZE;
                    sampleName = DEF_SAMPLE_NAME;
                    break;
                case "LAST12HOURS":
                case "LAST 12 HOURS":
                case "PAST12HOURS":
                case "PAST 12 HOURS":
                    periodBegin = now - TimeSpan.FromHours(12);
                    periodEnd = now;
                    sampleSize = DEF_SAMPLE_SIZE;
                    sampleName = DEF_SAMPLE_NAME;
                    break;
                case "LAST24HOURS":
                case "LAST 24 HOURS":
                case "PAST24HOURS":
                case "PAST 24 HOURS":
                    periodBegin = now - TimeSpan.FromHours(24);
                    periodEnd = now;
                    sampleSize = DEF_SAMPLE_SIZE;
                    sampleName = DEF_SAMPLE_NAME;
                    break;
                case DEFAULT_PERIOD_VALUE:
                    periodBegin = DateTime.Today;
                    periodEnd = now;
                    sampleSize = DEF_SAMPLE_SIZE;
                    sampleName = DEF_SAMPLE_NAME;
                    break;
                case "YESTERDAY":
                    periodBegin = DateTime.Today - TimeSpan.FromDays(1);
                    // Ending one millisecond before midnight keeps the range inside yesterday.
                    periodEnd = DateTime.Today.AddMilliseconds(-1);
                    sampleSize = DEF_SAMPLE_SIZE;
                    sampleName = DEF_SAMPLE_NAME;
                    break;
                case "THIS MONTH":
                    periodBegin = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                    periodEnd = now;
                    sampleSize = 60 * 24;
                    sampleName = "1D";
                    break;
                case "LAST MONTH":
                    //if this is january then we need to set it back 1 year and to december
                    if (DateTime.Today.Month == 1)
                    {
                        periodBegin = new DateTime(DateTime.Today.Year - 1, 12, 1);
                    }
                    else
                    {
                        periodBegin = new DateTime(DateTime.Today.Year, DateTime.Today.Month - 1, 1);
                    }
                    // The end is one millisecond before the first day of the current month, which
                    // is the last instant of the previous month.
                    periodEnd = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMilliseconds(-1);
                    sampleSize = 60 * 24;
                    sampleName = "1D";
                    break;
                case "LAST 30 DAYS":
                    // Counts back from midnight today, so the range covers the 30 whole days
                    // before today plus today so far.
                    periodBegin = DateTime.Today - TimeSpan.FromDays(30);
                    periodEnd = now;
                    sampleSize = 60 * 24;
                    sampleName = "1D";
                    break;
                case "LAST 3 MONTHS":
                    periodBegin = DateTime.Today - TimeSpan.FromDays(90);
                    periodEnd = now;
                    sampleSize = 60 * 24;
                    sampleName = "1D";
                    break;
                case "THIS YEAR":
                    periodBegin = new DateTime(DateTime.Today.Year, 1, 1);
                    periodEnd = now;
                    sampleSize = 60 * 24;
                    sampleName = "1D";
                    break;
                case "LAST 12 MONTHS":
                    periodBegin = DateTime.Today - TimeSpan.FromDays(365);
                    periodEnd = now;
                    sampleSize = 60 * 24;
                    sampleName = "1D";
                    break;
                default:
                    // A "start~end" string, such as one built by GetCustomPeriodString, gives an
                    // explicit range.
                    if (periodName.Contains("~"))
                    {
                        string[] temp = periodName.Split('~');
                        if (temp.Length < 2)
                        {
                            periodBegin = DateTime.Today;
                            periodEnd = now;
                            sampleSize = DEF_SAMPLE_SIZE;
                            sampleName = DEF_SAMPLE_NAME;
                        }
                        else
                        {
                            tStart = temp[0];
                            tEnd = temp[1];
                            // An unparsable start falls back to midnight today, and an unparsable
                            // end falls back to now.
                            periodBegin = Period2DateTime(tStart, DateTime.Today, culture);
                            periodEnd = Period2DateTime(tEnd, DateTime.Now, culture);
                            sampleSize = DEF_SAMPLE_SIZE;
                            sampleName = DEF_SAMPLE_NAME;
                        }
                    }
                    else
                    {
                        string iName = periodName.ToUpperInvariant();
                        // Handles phrases such as "LAST 7 DAYS" that have no case of their own.
                        if (iName.Contains("LAST") || iName.Contains("PAST"))
                        {
                            string[] parts = iName.Split(' ');
                            // The split is on single spaces, so the count must be the second word
                            // and the unit the third. For example, "LAST 7 DAYS" begins seven days
                            // before midnight today with a 1440-minute sample. Any other shape
                            // falls to the default case and covers today.
                            switch (parts.Length > 2 ? parts[2] : string.Empty)
                            {
                                case "MINUTES":
                                    // A count that is not a number throws here rather than falling
                                    // back.
                                    periodBegin = now - TimeSpan.FromMinutes(double.Parse(parts[1]));
                                    periodEnd = now;
                                    sampleSize = 1;
                                    sampleName = "1M";
                                    break;
                                case "HOURS":
                                    periodBegin = now - TimeSpan.FromHours(double.Parse(parts[1]));
                                    periodEnd = now;
                                    sampleSize = 10;
                                    sampleName = "10M";
                                    break;
                                case "DAYS":
                                    //by default we do not count today
                                    periodBegin = DateTime.Today - TimeSpan.FromDays(double.Parse(parts[1]));
                                    periodEnd = now;
                                    sampleSize = DEF_SAMPLE_SIZE * 24;
                                    sampleName = "1D";
                                    break;
                                default:
                                    periodBegin = DateTime.Today;
                                    periodEnd = now;
                                    sampleSize = DEF_SAMPLE_SIZE;
                                    sampleName = DEF_SAMPLE_NAME;
                                    break;
                            }
                        }
                        else
                        {
                            // A lone timestamp yields a one-hour window. For example, a start at
                            // 14:00 ends at 14:59:59.
                            tStart = periodName;
                            periodBegin = Period2DateTime(tStart, DateTime.Today, culture);
                            // The end is formatted with the current culture and then parsed again
                            // with the given culture. If that parse fails, the end becomes now.
                            tEnd = DateAdd("s", -1, periodBegin.AddHours(1)).ToString();
                            periodEnd = Period2DateTime(tEnd, now, culture);
                            sampleSize = DEF_SAMPLE_SIZE;
                            sampleName = DEF_SAMPLE_NAME;
                        }
                    }
                    // Set for every default-branch result, including the fallbacks to today.
                    isCustom = true;
                    break;
            }
        }
        /// <summary>
        /// Computes only the range: the sample size, sample name and isCustom flag are discarded,
        /// and parsing uses the current culture.
        /// </summary>
        public static void Parse(ref string periodName, ref DateTime periodBegin, ref DateTime periodEnd)
        {
            int sampleSize = 0;
            string sampleName = string.Empty;
            bool isCustom = false;
            Parse(ref periodName, ref periodBegin, ref periodEnd, ref sampleSize, ref sampleName, ref isCustom);
        }
        /// <summary>
        /// Lists the display names of the registered periods, not their aliases.
        /// </summary>
        public static List<string> GenerateSelectionList()
        {
            List<string> periods = new List<string>();
            Period periodObj = new Period();
            foreach (KeyValuePair<string, Period> kvp in _periods)
            {
                periodObj = kvp.Value;
                periods.Add(periodObj.Name);
            }
            return periods;
        }

        /// <summary>
        /// The sortable "s" format with the invariant culture produces text that Parse's "~" branch
        /// can read back.
        /// </summary>
        public static string GetCustomPeriodString(DateTime periodStart, DateTime periodEnd)
        {
            return string.Format("{0}~{1}", periodStart.ToString("s", CultureInfo.InvariantCulture), periodEnd.ToString("s", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Builds a resource key from the display name. For example, "Last 7 Days" becomes
        /// "Last_7_Days", then loses any non-word characters and is lower-cased into
        /// "Period_last_7_days".
        /// </summary>
        public static string GetLocalizedPeriod(string period)
        {
            if (string.IsNullOrEmpty(period))
                return String.Empty;

            var sb = new StringBuilder(period.Trim().Replace(" ", "_"));
            // Underscores count as word characters, so the ones added above survive this removal.
            sb = new StringBuilder(Regex.Replace(sb.ToString(), @"[^\w\ ]", string.Empty));

            var localized = Resources.ResourceManager.GetString(string.Format("Period_{0}", sb.ToString().ToLower()));

            // When no resource string exists, the text passed in is returned unchanged.
            return (!String.IsNullOrEmpty(localized)) ? localized : period;
        }
    }
}
