namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Describes a ResourceContainer that has a title, sub title and position
    /// </summary>
    /// <remarks>
    /// ResourceFolderInfo is used by the configuration editor and on the delete
    /// to display information about the resource container that has the resources
    /// in it that are being deleted.
    /// </remarks>
    public struct ResourceFolderInfo
    {
        public string Title;
        public string SubTitle;
        /// <summary>
        /// Position of the container on the page.
        /// </summary>
        public int Position;
    }
}
