/*
 * On a demo server, queues a client-side DisplayWarning call with the given text and returns true
 * so the caller can skip the action. Otherwise it does nothing and returns false.
 */
using System.Web;
using System.Web.UI;

namespace ValteMex.Netflow.Web.Utility
{
    public static class DemoHelper
    {
        public static bool CheckIfDemoAndWarnUser(Page page, string warningText, bool isAsyncPostback)
        {
            if (Orion.Common.OrionConfiguration.IsDemoServer)
            {
                string script = "DisplayWarning('" + warningText + "')";

                // An async postback needs the ScriptManager registration for the script to run
                // after a partial update. A full page load uses ClientScript instead.
                if (isAsyncPostback)
                    ScriptManager.RegisterStartupScript(page, page.GetType(), "Demo Warning", script, true);
                else
                    page.ClientScript.RegisterStartupScript(page.GetType(), "Demo Warning", script, true);

                return true; //is demo, warning was displayed
            }

            return false; //not demo
        }
    }
}
