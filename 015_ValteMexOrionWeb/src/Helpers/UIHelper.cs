using System.Web;

namespace ValteMex.Orion.Web.Helpers
{
    public static class UIHelper
    {
        /// <summary>
        /// The text made safe to put into HTML.
        /// </summary>
        public static string Escape(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
    }
}
