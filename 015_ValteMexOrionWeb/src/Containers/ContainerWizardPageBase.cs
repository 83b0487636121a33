/*
 * Base class for the pages of a multi-step container wizard. Each page inherits button handlers
 * that first ask overridable hooks whether to move, then advance a shared ContainerWorkflow and
 * redirect to that step's URL. On init the page rebuilds the master page's progress indicator from
 * the workflow's steps. It also accepts a returnUrl query value, but only one that points to the
 * same host over http or https. That returnUrl is appended to every step redirect so it survives
 * the whole wizard, and Cancel, or finishing the last step, resets the workflow and sends the user
 * there.
 */
using System;
using System.Web.UI;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.Helpers;

namespace ValteMex.Orion.Web.Containers
{
    public abstract class ContainerWizardPageBase : Page
    {
        /// <summary>
        /// Read from ContainerWorkflow.Instance on each access; the step position and the container
        /// model live there, not on the page.
        /// </summary>
        protected static ContainerWorkflow Workflow
        {
            get { return ContainerWorkflow.Instance; }
        }

        protected ValteMex.Orion.Core.Common.Models.Container ContainerModel
        {
            get { return ContainerWizardPageBase.Workflow.Container; }
        }

        /// <summary>
        /// Destination after cancelling or finishing. OnInit replaces it only with a returnUrl that
        /// passes IsLocalUrl; otherwise this default stays.
        /// </summary>
        private string returnUrl = "~/Orion/Admin/Containers/Default.aspx";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            UpdateProgressIndicator();
            if (Request["returnUrl"] != null)
            {
                string requestedUrl = UrlHelper.FromSafeUrlParameter(Request["returnUrl"]);
                if (IsLocalUrl(requestedUrl))
                    returnUrl = requestedUrl;
            }
        }

        /// <summary>
        /// Example: for a request on host a, "/Orion/x" resolves to host a and passes, while
        /// "//b/x" resolves to host b and fails. Empty strings, backslashes and control characters
        /// are refused before any parsing.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            if (String.IsNullOrEmpty(url) || url.IndexOf('\\') >= 0)
                return false;
            foreach (char c in url)
            {
                if (Char.IsControl(c))
                    return false;
            }
            // App-relative "~/" paths are resolved to site paths first, so the check sees the same
            // path the later redirect will use.
            string resolved = url.StartsWith("~/", StringComparison.Ordinal) ? ResolveUrl(url) : url;
            Uri target;
            if (!Uri.TryCreate(Request.Url, resolved, out target))
                return false;
            return (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && String.Equals(target.Authority, Request.Url.Authority, StringComparison.OrdinalIgnoreCase);
        }

        protected void Back_Click(object sender, EventArgs e)
        {
            if (Back())
                GotoPreviousStep();
        }

        protected void Next_Click(object sender, EventArgs e)
        {
            // Short-circuit order: the page's own check runs first, then the ASP.NET validators,
            // and only then Next(), so Next() never runs on invalid input.
            if (ValidateUserInput() && IsValid && Next())
                GotoNextStep();
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }

        protected virtual bool Back()
        {
            return true;
        }

        protected virtual bool Next()
        {
            return true;
        }

        protected virtual bool ValidateUserInput()
        {
            return true;
        }
        
        /// <summary>
        /// Finishing the last step has no next URL and is handled like Cancel. Otherwise the URL is
        /// read before NextStep() moves the workflow, and an empty URL leaves the user on the
        /// current page.
        /// </summary>
        protected void GotoNextStep()
        {
            if (ContainerWizardPageBase.Workflow.IsLastStep)
            {
                Cancel();
                return;
            }

            string url = ContainerWizardPageBase.Workflow.NextStepUrl;
            if (!String.IsNullOrEmpty(url))
            {
                ContainerWizardPageBase.Workflow.NextStep();
                // returnUrl is carried to each step so the next page's OnInit can read it back.
                url = UrlHelper.AppendParameter(url, "returnUrl", UrlHelper.ToSafeUrlParameter(returnUrl));
                Response.Redirect(url);
            }
        }

        protected void GotoPreviousStep()
        {
            string url = ContainerWizardPageBase.Workflow.PreviousStepUrl;
            if (!String.IsNullOrEmpty(url))
            {
                ContainerWizardPageBase.Workflow.PreviousStep();
                url = UrlHelper.AppendParameter(url, "returnUrl", UrlHelper.ToSafeUrlParameter(returnUrl));
                Response.Redirect(url);
            }
        }

        protected void GotoFirstStep()
        {
            string url = ContainerWizardPageBase.Workflow.FirstStepUrl;
            if (!String.IsNullOrEmpty(url))
            {
                ContainerWizardPageBase.Workflow.FirstStep();
                url = UrlHelper.AppendParameter(url, "returnUrl", UrlHelper.ToSafeUrlParameter(returnUrl));
                Response.Redirect(url);
            }
        }

        /// <summary>
        /// Reset comes first because Response.Redirect ends the request, so code after it does not
        /// run.
        /// </summary>
        protected void Cancel()
        {
            ContainerWizardPageBase.Workflow.Reset();
            Response.Redirect(returnUrl);
        }
        
        protected void UpdateProgressIndicator()
        {
            // Nothing happens when the master page has no control with this ID or when that
            // control is not an IProgressIndicator. The found object must also be a Control for
            // the DataBind cast below.
            IProgressIndicator clientProgressIndicator = ControlHelper.FindControlRecursive(Page.Master, "ProgressIndicator") as IProgressIndicator;
            if (clientProgressIndicator != null)
            {
                // Cleared first so repeated calls do not append the step titles twice.
                clientProgressIndicator.Steps.Clear();
                foreach (WizardStep step in ContainerWizardPageBase.Workflow.Steps)
                {
                    clientProgressIndicator.Steps.Add(step.Title);
                }
                clientProgressIndicator.SelectedStep = ContainerWizardPageBase.Workflow.CurrentStep.Title;
                ((Control)clientProgressIndicator).DataBind();
            }
        }
        
    }
}
