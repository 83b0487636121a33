/*
 * Builds the culture-specific date picker settings and returns them as a JSON string.
 * GetDatePickerRegionalSettings tries cultures from most to least specific and uses the first one
 * that MakeDatePickerRegionalSettings can read without NotSupportedException. The settings take
 * month and day names, first weekday, time separator and the 24-hour flag from the culture's
 * DateTimeFormat. The .NET short date pattern is rewritten into the date picker's format tokens.
 * ToJSON then serializes the result with DataContractJsonSerializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.Serialization.Json;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Regional settings for DatePikcer javascript
    /// </summary>
    [Serializable]
    public class DatePickerRegionalSettings
    {
        /// <summary>
        /// For a [Serializable] type, DataContractJsonSerializer writes the fields under their own
        /// names, so these lowercase names become the JSON keys the client script reads.
        /// </summary>
        public IEnumerable<string> monthNames;
        public IEnumerable<string> monthNamesShort;
        public IEnumerable<string> dayNames;
        public IEnumerable<string> dayNamesShort;
        public IEnumerable<string> dayNamesMin;
        public string dateFormat;
        public int firstDay;
        public string nextText;
        public string prevText;
        public string timeSeparator;
        public bool show24Hours;

        public static string GetDatePickerRegionalSettings()
        {
            DatePickerRegionalSettings datePickerRegionalSettings = null;
            System.Globalization.CultureInfo[] cultureInfoCandidates = new System.Globalization.CultureInfo[]{
                System.Globalization.CultureInfo.CurrentUICulture,
                System.Globalization.CultureInfo.CurrentCulture,
                System.Globalization.CultureInfo.InstalledUICulture,
                System.Globalization.CultureInfo.InvariantCulture};
            // The candidate order is UI culture, then current culture, then installed UI culture,
            // then invariant. The loop stops at the first culture that does not throw
            // NotSupportedException.
            foreach (System.Globalization.CultureInfo culture in cultureInfoCandidates)
            {
                try
                {
                    datePickerRegionalSettings = MakeDatePickerRegionalSettings(culture);
                }
                catch (NotSupportedException)
                {
                    continue;
                }
                break;
            }
            // string[] is passed as a known type because the IEnumerable<string> fields actually
            // hold the string arrays returned by DateTimeFormat.
            return ToJSON(datePickerRegionalSettings, new Type[] {typeof (string[])});
        }

        private static DatePickerRegionalSettings MakeDatePickerRegionalSettings(System.Globalization.CultureInfo culture)
        {
            return new DatePickerRegionalSettings()
                       {
                           monthNames = culture.DateTimeFormat.MonthNames,
                           monthNamesShort = culture.DateTimeFormat.AbbreviatedMonthNames,
                           dayNames = culture.DateTimeFormat.DayNames,
                           dayNamesShort = culture.DateTimeFormat.AbbreviatedDayNames,
                           dayNamesMin = culture.DateTimeFormat.ShortestDayNames,
                           dateFormat = string.Join("",
                               Regex.Split(culture.DateTimeFormat.ShortDatePattern, @"\b").Select(s =>
                                                                                                      {
                                                                                                          // Only M, MM and yyyy are rewritten. Tokens such as
                                                                                                          // d, dd, yy or MMM pass through unchanged.
                                                                                                          switch (s)
                                                                                                          {
                                                                                                              case "M":
                                                                                                                  return "m";
                                                                                                              case "MM":
                                                                                                                  return "mm";
                                                                                                              case "yyyy":
                                                                                                                  return "yy";
                                                                                                          }
                                                                                                          return s;
                                                                                                      }).ToArray()),
                           firstDay = (int) culture.DateTimeFormat.FirstDayOfWeek,
                           timeSeparator = culture.DateTimeFormat.TimeSeparator,
                           show24Hours = culture.DateTimeFormat.ShortTimePattern.StartsWith("H"),
                           nextText = Resources.DATEPICKER_TM1_NEXT,
                           prevText = Resources.DATEPICKER_TM1_PREV
                       };
        }

        private static string ToJSON(object value, params Type[] types)
        {
            var serializer = new DataContractJsonSerializer(value.GetType(), types);
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // The serializer writes UTF-8 bytes, so they are decoded back with UTF-8 to
                // produce the returned string.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
