/*
 * Site map path control whose content comes entirely from a renderer supplied through
 * SetUpRenderer; without one it renders nothing. The renderer must be set before OnLoad for the
 * breadcrumb stylesheet and script to be included. At render time the renderer is handed the
 * provider chosen by GetProvider.
 */
using System;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI;

namespace ValteMex.Orion.Web.UI
{
    public class DropDownMapPath : SiteMapPath
    {
        private string _provider = null;
        public string Provider
        {
            get { return _provider; }
            set { _provider = value; }
        }

        /// <summary>
        /// An empty Provider name uses the default site map provider and throws if there is none. A
        /// name that isn't registered falls back to the "AspNetXmlSiteMapProvider" entry, which may
        /// itself be null.
        /// </summary>
        private SiteMapProvider GetProvider()
        {
            SiteMapProvider retVal = null;
            if (string.IsNullOrEmpty(Provider))
            {
                if (SiteMap.Provider == null)
                    throw new Exception("No provider specified.");
                retVal = SiteMap.Provider;
            }
            else
            {
                retVal = SiteMap.Providers[_provider];
                if (retVal == null)
                {
                    return SiteMap.Providers["AspNetXmlSiteMapProvider"];
                }
            }
            return retVal;
        }

        ISiteMapRenderer _renderer;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_renderer != null)
            {
                OrionInclude.CoreFile("Breadcrumb.css");
                OrionInclude.CoreFile("Breadcrumb.js");
                OrionInclude.CoreFile("UnmanageDialog.css");
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (_renderer == null)
                return;
            SiteMapProvider provider = GetProvider();
            string content = _renderer.GetSiteMapContent(provider);
            writer.Write(content);
        }

        public void SetUpRenderer(ISiteMapRenderer renderer)
        {
            _renderer = renderer;
        }
    }
}
