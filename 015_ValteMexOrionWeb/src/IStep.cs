/*
 * Contract exposing one read-only Step string to implementers.
 */
namespace ValteMex.Orion.Web
{
    public interface IStep
    {
        string Step { get; }
    }
}
