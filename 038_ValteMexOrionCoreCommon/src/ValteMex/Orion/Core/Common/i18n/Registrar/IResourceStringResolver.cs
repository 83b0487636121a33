namespace ValteMex.Orion.Core.Common.i18n.Registrar
{
    /// <summary>
    /// Answers the strings of one virtual resource ("Core.LiveCss", ...) for token substitution.
    /// </summary>
    public interface IResourceStringResolver
    {
        string GetResourceString(string resourceKey);
    }
}
