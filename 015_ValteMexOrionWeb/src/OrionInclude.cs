using ValteMex.Orion.Web.UI.Localizer;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// A .css or .js file queued for the current page; the page's IncludedFiles controls render
    /// the queue. A file that cannot be found is skipped and its settings do nothing.
    /// </summary>
    public class OrionInclude
    {
        /// <summary>
        /// Where in the page a file is rendered; Unspecified files render with Middle.
        /// </summary>
        public enum Section
        {
            Unspecified,
            Top,
            Middle,
            Bottom
        }

        public enum Framework
        {
            jQuery,
            Ext,
            ExtDebug,
            ExtCssOnly,
            ExtJs = Ext
        }

        private readonly WebFileQueued _file;

        private OrionInclude(WebFileQueued file)
        {
            _file = file;
        }

        /// <summary>
        /// Queues a file of the Core module, by its path relative to the module's web folders.
        /// </summary>
        public static OrionInclude CoreFile(string path, Section section = Section.Unspecified)
        {
            return new OrionInclude(PathResolver.Instance.FileByModulePath("Core", path)).SetSection(section);
        }

        /// <summary>
        /// Queues a file by its absolute path in the site.
        /// </summary>
        public static OrionInclude LegacyFile(string absolutePath)
        {
            return new OrionInclude(PathResolver.Instance.FileByAbsolutePath(absolutePath));
        }

        /// <summary>
        /// Queues the files of a script framework of the given version.
        /// </summary>
        public static void CoreFramework(Framework framework, string version)
        {
            WebFileRegistry.AddFramework(PathResolver.Instance, framework, version);
        }

        public OrionInclude SetSection(Section section)
        {
            if (_file != null)
                _file.SetSection(section);
            return this;
        }

        public OrionInclude SetOrder(long order)
        {
            if (_file != null)
                _file.SetOrder(order);
            return this;
        }

        /// <summary>
        /// Script to run once the file has loaded.
        /// </summary>
        public OrionInclude AddJsInit(string javascript)
        {
            if (_file != null)
                _file.AddPostInjection(javascript);
            return this;
        }
    }
}
