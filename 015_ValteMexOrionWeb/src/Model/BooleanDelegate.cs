/*
 * Callback signature that takes an untyped argument array and returns a bool.
 */
namespace ValteMex.Orion.Web.Model
{
    public delegate bool BooleanDelegate(object[] parameters);
}
