using System;
using ValteMex.Netflow.Common;
using ValteMex.Orion.NetFlow;
using ValteMex.Netflow.Reporting.Common;
using System.Web.UI;
using System.Runtime.Serialization.Json;
using ValteMex.Orion.Common;
using System.Web;

namespace ValteMex.Netflow.Web
{
    public class OrionWebHelper
    {
        /// <summary>
        /// Maps server path to real physical path
        /// </summary>
        /// <param name="serverPath"></param>
        /// <returns></returns>
        public static string MapPath(string serverPath)
        {
            try
            {
                return System.Web.HttpContext.Current.Server.MapPath(serverPath);
            }
            catch (Exception)
            {
                // Any failure, such as having no current HttpContext, gives an empty string in
                // place of an exception.
                return string.Empty;
            }
        }
        
        public static bool UseAsyncBinding(System.Web.UI.Page page)
        {
            // Binds asynchronously when the setting asks for it, when the page has no
            // ScriptManager, or when the request is not an async postback.
            return (GlobalSettingsDALCached.WebUseAsync || ScriptManager.GetCurrent(page) == null || !ScriptManager.GetCurrent(page).IsInAsyncPostBack);
        }

        /// <summary>
        /// Determines whether the content will be rendered without the standard wrappers (Orion Site Design, TrafficAnalysis Tab Headers, etc)
        /// </summary>
        /// <param name="httpRequest"></param>
        /// <returns></returns>
        public static bool IsInlineRendering(HttpRequest httpRequest)
        {
            if (httpRequest == null) throw new ArgumentNullException("httpRequest");

            bool isInline = false;

            // the Printable parameter is treated the same way as InlineRendering
            if (bool.TryParse(httpRequest["InlineRendering"], out isInline) && isInline != false   
                || bool.TryParse(httpRequest["Printable"], out isInline) && isInline != false)  
                return true;
            return false;
        }
    }
}
