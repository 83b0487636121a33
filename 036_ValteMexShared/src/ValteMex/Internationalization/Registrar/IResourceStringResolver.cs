namespace ValteMex.Internationalization.Registrar
{
    /// <summary>
    /// Answers the strings of one virtual resource for token substitution.
    /// </summary>
    public interface IResourceStringResolver
    {
        string GetResourceString(string resourceKey);
    }
}
