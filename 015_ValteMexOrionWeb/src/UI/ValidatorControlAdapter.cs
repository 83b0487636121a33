using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// .Net ValidatorControlAdapter derivative providing support ASP.Net CSS classes for .Net validation controls.
    /// </summary>
    public abstract class ValidatorControlAdapter : System.Web.UI.Adapters.ControlAdapter
    {
        protected abstract string ValidatorClass { get; }

        /// <summary>
        /// Programatically registers adapters for .Net validation controls.
        /// </summary>
        public static void HookRequest()
        {
            if (null == HttpContext.Current)
            {
                return;
            }

            HttpContext.Current.Request.Browser.Adapters[typeof(BaseValidator).AssemblyQualifiedName]= typeof(BaseValidatorControlAdapter).AssemblyQualifiedName;
            HttpContext.Current.Request.Browser.Adapters[typeof(ValidationSummary).AssemblyQualifiedName]= typeof(ValidationSummaryControlAdapter).AssemblyQualifiedName;
        }

        /// <summary>
        /// Adds ValidatorClass to controls CssClass
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            // Assumes the adapted control is a WebControl; otherwise this throws
            // NullReferenceException.
            WebControl control = Control as WebControl;
            // Contains is a substring test, so a class that only includes the name, such as a
            // longer one starting with it, still counts as present.
            if (!control.CssClass.Contains(this.ValidatorClass))
            {
                if (!string.IsNullOrEmpty(control.CssClass))
                {
                    control.CssClass += " ";
                }

                control.CssClass += this.ValidatorClass;
            }

            base.OnPreRender(e);
        }
    }
}
