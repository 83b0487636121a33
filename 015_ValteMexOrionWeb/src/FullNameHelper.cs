using System.Text;
using System.Web;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Builds the display name of an entity from its ancestors' names (root first), as HTML.
    /// </summary>
    public static class FullNameHelper
    {
        private const string Separator = " &gt; ";

        /// <summary>
        /// Joins the names; where a url is given for a name, the name links to it.
        /// </summary>
        public static string GenerateFullName(string[] names, string[] urls = null)
        {
            if (names == null)
                return string.Empty;
            var sb = new StringBuilder();
            for (int i = 0; i < names.Length; i++)
            {
                if (i > 0)
                    sb.Append(Separator);
                string name = HttpUtility.HtmlEncode(names[i]);
                if (urls != null && i < urls.Length && !string.IsNullOrEmpty(urls[i]))
                    sb.AppendFormat("<a href=\"{0}\">{1}</a>", HttpUtility.HtmlAttributeEncode(urls[i]), name);
                else
                    sb.Append(name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The name of a dynamic query member followed by its definition.
        /// </summary>
        public static string GenerateDynamicQueryFullName(string name, string definition)
        {
            return string.Format("{0} ({1})", HttpUtility.HtmlEncode(name), HttpUtility.HtmlEncode(definition));
        }
    }
}
