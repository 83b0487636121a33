using System.Collections.Generic;
using System.Web;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// SetUpData must be called before GetSiteMapContent, since it sets the render parameters.
    /// </summary>
    public interface ISiteMapRenderer
    {
        #region Methods
        /// <summary>
        /// Needed to setup parameters to render the control.
        /// </summary>
        /// <param name="pairs"></param>
        void SetUpData(params KeyValuePair<string, string>[] pairs);

        /// <summary>
        /// This returns a string containing the site map content.
        /// </summary>
        /// <returns></returns>
        string GetSiteMapContent(System.Web.SiteMapProvider provider);
        #endregion        
    }
}
