/*
 * Evals is an alias of Eval, so both are zero; RC follows as one.
 */
namespace ValteMex.Orion.Web.UI
{
    public enum EvalBannerRenderMode
    {
        Eval,
        Evals = Eval,
        RC
    };
}
