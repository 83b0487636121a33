/*
 * Drives the two-step wizard that creates a group, with one instance held in session so the
 * current step index and the group being built last across page requests. Pages get the instance
 * through Instance, move with NextStep, PreviousStep or FirstStep, and navigate with the URL
 * properties; Reset starts over with an empty group. NextStep and PreviousStep change the index
 * without bounds checks, so CurrentStep throws once the index leaves 0 to Count - 1.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Web.Containers
{
    /// <summary>
    /// One instance lives in session, so the wizard's position and the group being built carry
    /// over between the step pages.
    /// </summary>
    public class ContainerWorkflow
    {
        private static readonly string SessionKey = "AddContainerWorkflowKey";

        private static System.Web.SessionState.HttpSessionState Session
        {
            get { return System.Web.HttpContext.Current.Session; }
        }

        private List<WizardStep> steps;
        private int currentIndex;

        private ContainerWorkflow()
        {
            steps = new List<WizardStep>();
            // The order in which steps are added here is the order the wizard follows, and each
            // step carries its page URL.
            steps.Add(new WizardStep("Properties", "/Orion/Admin/Containers/Add/Default.aspx", "") { Title = "Properties" });
            steps.Add(new WizardStep("Members", "/Orion/Admin/Containers/Add/Members.aspx", "") { Title = "Members" });
            Reset();
        }

        /// <summary>
        /// The group the wizard creates.
        /// </summary>
        public ValteMex.Orion.Core.Common.Models.Container Container { get; set; }

        public static ContainerWorkflow Instance
        {
            get
            {
                // The first access in a session creates the workflow; later accesses return the
                // same object until that session key is cleared.
                if (Session[SessionKey] == null)
                {
                    Session[SessionKey] = new ContainerWorkflow();
                }
                return (ContainerWorkflow)Session[SessionKey];
            }
        }

        public WizardStep CurrentStep
        {
            get { return Steps[currentIndex]; }
        }

        public List<WizardStep> Steps
        {
            get { return steps; }
        }

        public bool IsLastStep
        {
            // Because the comparison is >=, this is also true when the index has moved past the
            // end.
            get { return (currentIndex >= this.Steps.Count - 1); }
        }

        public string FirstStepUrl
        {
            get
            {
                if (this.Steps.Count > 0)
                    return this.Steps[0].Url;
                return null;
            }
        }

        /// <summary>
        /// Returns an empty string at either end.
        /// </summary>
        public string NextStepUrl
        {
            get
            {
                // With the two steps, index 0 gives the Members page URL and index 1 gives an
                // empty string.
                if (currentIndex < this.Steps.Count - 1)
                    return Steps[this.currentIndex + 1].Url;
                return string.Empty;
            }
        }

        public string PreviousStepUrl
        {
            get
            {
                if (currentIndex > 0)
                    return this.Steps[this.currentIndex - 1].Url;
                return string.Empty;
            }
        }

        public void NextStep()
        {
            currentIndex++;
        }

        public void PreviousStep()
        {
            currentIndex--;
        }

        public void FirstStep()
        {
            currentIndex = 0;
        }

        /// <summary>
        /// Back to the first step with a new, empty group; the step list is kept.
        /// </summary>
        public void Reset()
        {
            this.currentIndex = 0;
            // MemberDefinitions starts as an empty list, so member definitions can be added to the
            // new group straight away.
            this.Container = new ValteMex.Orion.Core.Common.Models.Container { MemberDefinitions = new List<ContainerMemberDefinition>() };
        }
    }
}
