/*
 * Supplies "sw-validation-error" as the class that ValidatorControlAdapter appends to a validator
 * control's CssClass before rendering.
 */
namespace ValteMex.Orion.Web.UI
{
    /// <summary>
    /// BaseValidator control adapter.
    /// </summary>
    public class BaseValidatorControlAdapter : ValidatorControlAdapter
    {
        #region ValidatorControlAdapter overrides

        protected override string ValidatorClass
        {
            get { return "sw-validation-error"; }
        }

        #endregion
    }
}
