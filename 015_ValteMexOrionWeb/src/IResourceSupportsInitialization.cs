namespace ValteMex.Orion.Web
{
    /// <summary>
    /// This is used for service resources to be initialized with particular properties.
    /// </summary>
    public interface IResourceSupportsInitialization
    {
        /// <summary>
        /// Fills edit settings from the given resource.
        /// </summary>
        void InitializePropertiesForEdit(ResourceInfo resource);
    }
}
