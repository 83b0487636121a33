/*
 * Base pages for the discovery wizard steps: each page checks its session during OnInit, and the
 * Next, Back and Cancel handlers move between steps by redirecting to URLs the subclass provides.
 * Next validates input first, runs the subclass's Next step and then redirects.
 * ConfigWizardBasePage fills in the abstract members from ConfigWorkflowHelper, sends users to the
 * discovery start page when the workflow session entry is missing, and loads a discovery
 * configuration by profile ID.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.DAL;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Web.Discovery
{
    public abstract class WizardBasePage : Page
    {
        protected static Log log = new Log();

        #region Abstract Methods
        protected abstract void CheckSession();
        protected abstract String GetNextStepUrl { get; }
        protected abstract String GetPreviousStepUrl { get; }
		#endregion

		#region Static Handlers
		protected static void BusinessLayerExceptionHandler(Exception ex)
		{
			log.Error(ex);
		}
		#endregion

		#region Init

		protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
			// CheckSession runs after base initialisation and before any event handlers, so a
			// subclass can redirect away before a handler runs.
			CheckSession();
        }

		#endregion

        #region Event Handlers

        public void imgbNext_Click(Object sender, EventArgs e)
		{
			// Both the page's own ValidateUserInput and the validators' IsValid must pass;
			// otherwise the page stays as it is so the user can correct the input.
			if (!ValidateUserInput() || !IsValid)
			{
				return;
			}

			Next();
			// Redirect with true ends the response, after Next has run.
			Response.Redirect(GetNextStepUrl, true);
		}

		protected abstract void Next();

		protected void imgbBack_Click(Object sender, EventArgs e)
		{
			Response.Redirect(GetPreviousStepUrl);
		}

		protected void imgbCancel_Click(Object sender, EventArgs e)
		{
			CancelWizard();
		}

		#endregion

		#region Public Methods
		protected virtual void CancelWizard()
		{
				Response.Redirect("/Orion/Discovery");
		}

		protected virtual bool ValidateUserInput()
		{
		    return true;
		}
		#endregion

		#region Private/Protected Methods
		protected virtual void InitButtons(WebControl cancelButton)
        {
            if (!IsPostBack)
			{
				// Set only on the first request; the confirm dialog's return value decides whether
				// the cancel postback happens.
				cancelButton.Attributes["OnClick"] = string.Format("return confirm('{0}');", Resources.CODE_JS_VB0_1);
			}
        }

        protected void ErrorRedirect(Exception ex)
        {
            log.Error("Application_Error", ex);
            StringBuilder msg = new StringBuilder();

            // A null exception redirects with an "Unknown error" query; otherwise the message and
            // any inner message are joined with an HTML line break.
            if (ex != null)
            {
                msg.Append(ex.Message);
                if (ex.InnerException != null)
                {
                    msg.Append("<br />&nbsp;");
                    msg.Append(ex.InnerException.Message);
                }
            }
            else
            {
                Response.Redirect(String.Format("/Orion/Error.aspx?{0}", "Unknown error"), true);
                return;
            }

            string messageString = "Message=" + Server.UrlEncode(msg.ToString());

            // An inner LicenseException takes priority over the other checks and goes to the
            // license error page.
            if  (ex.InnerException is LicenseException)
            {
                Response.Redirect("/Orion/LicenseError.aspx", true);
                return;
            }

            // SQL timeouts and missing endpoints clear the server error before redirecting, and
            // the endpoint case goes to a WCF error page.
            if (ex.InnerException is SqlException
                && ex.InnerException.Message.StartsWith("Timeout"))
            {
                Server.ClearError();
                Response.Redirect(String.Format("/Orion/Error.aspx?{0}", messageString), true);
            }
            else if (ex.InnerException is EndpointNotFoundException)
            {
                Server.ClearError();
                Response.Redirect(String.Format("/Orion/WCFError.aspx?{0}", messageString), true);
            }
            else
            {
                Response.Redirect(String.Format("/Orion/Error.aspx?{0}", messageString), true);
            }
        }
	#endregion

    }

    public abstract class ConfigWizardBasePage : WizardBasePage
    {
        protected override void CancelWizard()
        {
            ConfigWorkflowHelper.Reset();
            base.CancelWizard();
        }

        protected override void CheckSession()
        {
            // A new session, or a session with no workflow entry, sends the user to the discovery
            // start page.
            if (Session.IsNewSession || Session["CDiscoveryConfigurationWorkflow"] == null)
            {
                Response.Redirect("/Orion/Discovery");
            }
        }
        protected override string GetNextStepUrl
        {
            get { return ConfigWorkflowHelper.GetNextStepUrl(); }
        }
        protected override string GetPreviousStepUrl
        {
            get { return ConfigWorkflowHelper.GetPreviousStepUrl(); }
        }
        protected static void LoadDiscoveryConfiguration(int profileID)
        {
            // A negative profile ID, such as the -1 from an unparsable stored setting, fills the
            // configuration through the helper and loads nothing.
            if (profileID < 0)
            {
                ConfigWorkflowHelper.FillDiscoveryConfiguration();
                return;
            }

            DiscoveryConfiguration discoveryConfigurationInfo = null;
            try
            {
                using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    discoveryConfigurationInfo = proxy.GetDiscoveryConfigurationByProfile(profileID);
                }
            }
            catch (Exception ex)
            {
                // Load failures are logged and rethrown wrapped, and a null result below is also
                // treated as an error.
                WizardBasePage.log.Error("Cannot load discovery configuration", ex);
                throw new Exception("Cannot load discovery configuration", ex);
            }
            if (discoveryConfigurationInfo == null)
            {
                log.Error("Discovery configuration can't be null.");
                throw new ArgumentNullException("discoveryConfigurationInfo");
            }

            ConfigWorkflowHelper.DiscoveryConfigurationInfo = discoveryConfigurationInfo;
            // After a successful load the profile ID is stored in the user's web settings, where
            // the parameterless overload reads it back.
            WebUserSettingsDAL.Set("DiscoveryProfileID", profileID.ToString());
        }
        protected static void LoadDiscoveryConfiguration()
        {
            int profileId;

            string profileIdString = WebUserSettingsDAL.Get("DiscoveryProfileID");

            // Missing or non-numeric stored text becomes -1.
            if(!int.TryParse(profileIdString, out profileId))
                profileId = -1;

            LoadDiscoveryConfiguration(profileId);
        }
    }
}
