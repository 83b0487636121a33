/*
 * Five button styles; Secondary is zero, so it is the default value.
 */
namespace ValteMex.Orion.Web.UI
{
    public enum ButtonType
    {
        Secondary,
        Primary,
		Small,
		Resource,
		SmallNeutral
    }
}
