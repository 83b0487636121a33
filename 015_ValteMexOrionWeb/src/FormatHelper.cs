using System.Globalization;
using System.Web;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// The HTML of the values of top-XX resources: a value at or over its error threshold is
    /// marked "sw-error", at or over its warning threshold "sw-warning".
    /// </summary>
    public static class FormatHelper
    {
        public static string GetPercentFormat(double value, double error, double warning)
        {
            return Mark(string.Format(CultureInfo.CurrentCulture, "{0:0} %", value), value, error, warning);
        }

        /// <summary>
        /// A bar as wide as the percentage (0 to 100), coloured by the thresholds.
        /// </summary>
        public static string GetPercentBarFormat(double value, double error, double warning)
        {
            double width = value < 0 ? 0 : value > 100 ? 100 : value;
            return string.Format(CultureInfo.InvariantCulture,
                "<span class=\"sw-percent-bar {0}\" style=\"display:inline-block;width:{1:0}px;height:10px\"></span>",
                Level(value, error, warning), width);
        }

        public static string GetResponseTime(double value, double error, double warning)
        {
            return Mark(string.Format(CultureInfo.CurrentCulture, "{0:0} ms", value), value, error, warning);
        }

        public static string GetErrorsDiscardsFormat(double value, double error, double warning, string label)
        {
            return Mark(string.Format(CultureInfo.CurrentCulture, "{0:0} {1}", value, HttpUtility.HtmlEncode(label)), value, error, warning);
        }

        /// <summary>
        /// The query-string parameters that name a node.
        /// </summary>
        public static string GetNodeParamString(string ip, string dns, string sysName, string guid)
        {
            return string.Format("IP={0}&DNS={1}&SysName={2}&GUID={3}",
                HttpUtility.UrlEncode(ip), HttpUtility.UrlEncode(dns), HttpUtility.UrlEncode(sysName), HttpUtility.UrlEncode(guid));
        }

        /// <summary>
        /// The query-string parameters that name an interface of a node.
        /// </summary>
        public static string GetInterfaceParamString(string ip, string dns, string sysName, string guid, string interfaceName, string interfaceIndex)
        {
            return GetNodeParamString(ip, dns, sysName, guid)
                   + string.Format("&InterfaceName={0}&InterfaceIndex={1}", HttpUtility.UrlEncode(interfaceName), HttpUtility.UrlEncode(interfaceIndex));
        }

        private static string Mark(string text, double value, double error, double warning)
        {
            string level = Level(value, error, warning);
            return level.Length == 0 ? text : string.Format("<span class=\"{0}\">{1}</span>", level, text);
        }

        private static string Level(double value, double error, double warning)
        {
            return value >= error ? "sw-error" : value >= warning ? "sw-warning" : string.Empty;
        }
    }
}
