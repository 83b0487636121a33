/*
 * Supplies "sw-validation-error-summary" as the class that ValidatorControlAdapter appends to a
 * ValidationSummary's CssClass before it renders.
 */
namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// ValidationSummary control adapter.
    /// </summary>
    public class ValidationSummaryControlAdapter : ValidatorControlAdapter
    {
        #region ValidatorControlAdapter overrides

        protected override string ValidatorClass
        {
            get { return "sw-validation-error-summary"; }
        }

        #endregion
    }
}
