using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using ValteMex.Orion.Core.Common.i18n.Registrar;

namespace ValteMex.Orion.Core.Common.i18n
{
    /// <summary>
    /// Replaces the string tokens of a text, <c>@{R=resource;K=key}</c> with an optional
    /// <c>;E=js</c> or <c>;E=xml</c> to encode the value, by the strings that
    /// <see cref="ResourceManagerRegistrar"/> finds. A token it cannot resolve is left as it is.
    /// XML that is not well-formed after the replacement raises <see cref="TokenSubstException"/>.
    /// </summary>
    public static class TokenSubstitution
    {
        private static readonly Regex Token = new Regex(@"@\{R=(?<r>[^;}]+);K=(?<k>[^;}]+)(;E=(?<e>[^;}]+))?\}", RegexOptions.Compiled);

        public static string Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return Token.Replace(text, m =>
            {
                string value = ResourceManagerRegistrar.Instance.GetString(m.Groups["r"].Value, m.Groups["k"].Value);
                if (value == null)
                    return m.Value;
                switch (m.Groups["e"].Value)
                {
                    case "js":
                        return HttpUtility.JavaScriptStringEncode(value);
                    case "xml":
                        return SecurityElementEscape(value);
                    default:
                        return value;
                }
            });
        }

        public static void Parse(TextReader reader, TextWriter writer)
        {
            writer.Write(Parse(reader.ReadToEnd()));
        }

        /// <summary>
        /// Loads the XML file into the document after replacing its tokens.
        /// </summary>
        public static void LoadXml(XmlDocument document, string path)
        {
            string text = Parse(File.ReadAllText(path, Encoding.UTF8));
            try
            {
                document.LoadXml(text);
            }
            catch (XmlException ex)
            {
                throw new TokenSubstException(string.Format("{0} is not well-formed XML after token substitution", path), ex);
            }
        }

        public static XDocument LoadXDoc(string path)
        {
            string text = Parse(File.ReadAllText(path, Encoding.UTF8));
            try
            {
                return XDocument.Parse(text);
            }
            catch (XmlException ex)
            {
                throw new TokenSubstException(string.Format("{0} is not well-formed XML after token substitution", path), ex);
            }
        }

        private static string SecurityElementEscape(string value)
        {
            return System.Security.SecurityElement.Escape(value);
        }
    }
}
