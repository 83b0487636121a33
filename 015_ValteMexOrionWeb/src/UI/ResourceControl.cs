/*
 * Abstract resource base that logs exceptions passed to its handler through one shared log and
 * uses an empty default title.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.UI
{
    public abstract class ResourceControl : BaseResourceControl
    {
        private static readonly Log log = new Log();

        protected static void BusinessLayerExceptionHandler(Exception ex)
        {
            log.Error(ex);
        }

        protected override string DefaultTitle { get { return string.Empty; } }
    }
}
