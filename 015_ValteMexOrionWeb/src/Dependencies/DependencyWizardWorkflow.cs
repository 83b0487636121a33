/*
 * Holds the state of a three-step "add dependency" wizard for one user session. The Instance
 * property creates a single object lazily and stores it in ASP.NET session state, so every page of
 * the wizard works on the same object. Pages read CurrentStep and the URL properties to decide
 * where to go, call NextStep, PreviousStep or FirstStep to move the index, and put the chosen
 * parent and child objects and their data into the public properties. CurrentStep indexes Steps
 * directly, so callers must keep the index within the three steps, using IsFirstStep and
 * IsLastStep before moving.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.DAL;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.Dependencies
{
    public class DependencyWizardWorkflow
    {
        private static readonly string SessionKey = "AddDependencyWorkflowKey";

        private static System.Web.SessionState.HttpSessionState Session
        {
            get { return System.Web.HttpContext.Current.Session; }
        }

        private List<WizardStep> steps;
        private int currentIndex;

        private Dictionary<string, string> parentData = new Dictionary<string, string>();
        private Dictionary<string, string> childData = new Dictionary<string, string>();

        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object, and each
        /// session gets at most one.
        /// </summary>
        private DependencyWizardWorkflow()
        {
            Init();
        }

        private void Init()
        {
            steps = new List<WizardStep>();
            // The order of these Add calls sets the step order. CurrentStepType maps indices 0 and
            // 1 to the first two entries.
            steps.Add(new WizardStep("Select Parent", "/Orion/Admin/Dependencies/Add/Default.aspx", "") { Title = Resources.LIBCODE_VB0_11 });
            steps.Add(new WizardStep("Choose Child", "/Orion/Admin/Dependencies/Add/Dependent.aspx", "") { Title = Resources.LIBCODE_VB0_12 });
            steps.Add(new WizardStep("Review", "/Orion/Admin/Dependencies/Add/Review.aspx", "") { Title = Resources.LIBCODE_VB0_13 });

            currentIndex = 0;
        }

        public object ParentDependencyObject { get; set; }
        public Dictionary<string, string> ParentData
        {
            get { return parentData; }
            set { parentData = value; }
        }

        public Dictionary<string, string> ChildData
        {
            get { return childData; }
            set { childData = value; }
        }

        public object ChildDependencyObject { get; set; }
        public string DependencyName { get; set; }

        public static DependencyWizardWorkflow Instance
        {
            get
            {
                // Session reads HttpContext.Current, so Instance works only during a request that
                // has session state enabled.
                if (Session[SessionKey] == null)
                {
                    Session[SessionKey] = new DependencyWizardWorkflow();
                }
                return (DependencyWizardWorkflow)Session[SessionKey];
            }
        }

        public enum StepType
        {
            ParentSelection,
            ChildSelection,
            Undefined
        }

        public StepType CurrentStepType
        {
            get
            {
                // Index 2 (Review) and any out-of-range index give Undefined.
                switch (currentIndex)
                {
                    case 0:
                        return StepType.ParentSelection;

                    case 1:
                        return StepType.ChildSelection;

                    default:
                        return StepType.Undefined;
                }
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

        public bool IsFirstStep
        {
            get { return (currentIndex == 0); }
        }

        public bool IsLastStep
        {
            // Because the test is >=, an index past the end also counts as last. With three steps,
            // index 2 gives 2 >= 2, which is true.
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

        public string NextStepUrl
        {
            get
            {
                // At index 0 this returns the Dependent.aspx URL. At the last step it returns an
                // empty string, while FirstStepUrl returns null when there are no steps.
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
            // There is no bounds check here. Calling this at the last step leaves CurrentStep
            // throwing on its next read.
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
        /// The dictionaries are cleared in place, so any caller holding ParentData or ChildData
        /// sees them empty. Steps is kept as it is.
        /// </summary>
        public void Reset()
        {
            this.currentIndex = 0;
            this.ParentDependencyObject = null;
            this.ChildDependencyObject = null;
            this.DependencyName = null;
            this.ParentData.Clear();
            this.ChildData.Clear();
        }
    }
}
