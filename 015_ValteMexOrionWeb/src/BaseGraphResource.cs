using ValteMex.Logging;
using ValteMex.Orion.Web.UI;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Provides methods that manage chart creation.
    /// </summary>
    public abstract class BaseGraphResource : BaseResourceControl
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Only logs the exception; it does not rethrow it or show an error control.
        /// </summary>
        protected void BusinessLayerExceptionHandler(System.Exception ex)
        {
            // Logged through this class's own static Log instance.
            log.Error(ex);           
        }
    }
}
