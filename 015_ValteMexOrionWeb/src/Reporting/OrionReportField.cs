using System;
using System.Globalization;
using System.Xml.Linq;
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.Reporting
{
    /// <summary>
    /// A column of a report (a &lt;Field&gt; of &lt;Fields&gt;): its header, layout and how its
    /// values are shown. Each setting is an attribute or a child element of that name.
    /// </summary>
    public class OrionReportField
    {
        public OrionReportField(XElement element)
        {
            Name = Read(element, "Name");
            Header = Read(element, "Header") ?? Name;
            Parser = ReadEnum(element, "Parser", OrionReportFieldParser.None);
            Alignment = ReadEnum(element, "Alignment", OrionReportFieldAlignment.Left);
            int width;
            Width = int.TryParse(Read(element, "Width"), out width) ? width : 0;
        }

        public string Name { get; private set; }
        public string Header { get; private set; }
        public OrionReportFieldParser Parser { get; set; }
        public OrionReportFieldAlignment Alignment { get; private set; }

        /// <summary>
        /// The column width in twips; 0 when not given.
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// The value as text, formatted as the field's parser says.
        /// </summary>
        public string ParseValue(object value)
        {
            if (value == null || value is DBNull)
                return string.Empty;
            switch (Parser)
            {
                case OrionReportFieldParser.Bytes:
                    return new Bytes(value).ToString();
                case OrionReportFieldParser.Bandwidth:
                    return new BitsPerSecond(value).ToString();
                case OrionReportFieldParser.Status:
                    return ((Status)Convert.ToInt32(value)).ToString();
                case OrionReportFieldParser.ResponseTime:
                    return new ResponseTime(TimeSpan.FromMilliseconds(Convert.ToDouble(value))).ToString();
                case OrionReportFieldParser.Numeric:
                    return Convert.ToDouble(value).ToString("N", CultureInfo.CurrentCulture);
                case OrionReportFieldParser.Date:
                    return Convert.ToDateTime(value).ToShortDateString();
                case OrionReportFieldParser.Time:
                    return Convert.ToDateTime(value).ToShortTimeString();
                case OrionReportFieldParser.DateTime:
                    return Convert.ToDateTime(value).ToString(CultureInfo.CurrentCulture);
                case OrionReportFieldParser.YesNo:
                    return Convert.ToBoolean(value) ? "Yes" : "No";
                case OrionReportFieldParser.Month:
                    return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(Convert.ToInt32(value));
                case OrionReportFieldParser.DOW:
                    // SQL Server numbers the days of the week from 1, Sunday.
                    return CultureInfo.CurrentCulture.DateTimeFormat.GetDayName((DayOfWeek)((Convert.ToInt32(value) + 6) % 7));
                case OrionReportFieldParser.MACAddress:
                    return FormatMac(value.ToString().Trim());
                default:
                    return value.ToString().Trim();
            }
        }

        internal static string Read(XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute != null)
                return attribute.Value;
            XElement child = element.Element(name);
            return child == null ? null : child.Value;
        }

        private static T ReadEnum<T>(XElement element, string name, T defaultValue) where T : struct
        {
            T value;
            return Enum.TryParse(Read(element, name), true, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Twelve hex digits as six pairs joined by ':'; anything else as it is.
        /// </summary>
        private static string FormatMac(string mac)
        {
            if (mac.Length != 12)
                return mac;
            var parts = new string[6];
            for (int i = 0; i < 6; i++)
                parts[i] = mac.Substring(i * 2, 2);
            return string.Join(":", parts);
        }
    }
}
