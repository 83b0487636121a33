/*
 * Removes script from user-given HTML with three regexes applied in turn: script elements first,
 * then on-event attributes, then javascript: urls.
 */
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Web.Helpers
{
    public static class WebSecurityHelper
    {
        /// <summary>
        /// The first alternative removes a whole element, content included, up to its nearest
        /// closing tag. The second removes an opening tag that has no closing tag.
        /// </summary>
        private static readonly Regex Script = new Regex(@"<\s*script\b.*?<\s*/\s*script\s*>|<\s*script\b[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);
        private static readonly Regex EventAttribute = new Regex(@"\son\w+\s*=\s*(""[^""]*""|'[^']*'|[^\s>]+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex ScriptUrl = new Regex(@"(href|src)\s*=\s*([""']?)\s*javascript:", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// HTML that users may give (resource titles) without what runs script: script elements,
        /// event-handler attributes and javascript: urls.
        /// </summary>
        public static string SanitizeHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
                return html;
            html = Script.Replace(html, string.Empty);
            html = EventAttribute.Replace(html, string.Empty);
            // Keeps the attribute and its quote and replaces the scheme with "#". For example,
            // href="javascript:x()" becomes href="#x()".
            return ScriptUrl.Replace(html, "$1=$2#");
        }
    }
}
