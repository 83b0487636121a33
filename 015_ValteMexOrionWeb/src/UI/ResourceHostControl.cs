/*
 * Web control without a wrapper that renders only its children. It exposes the page's NetObject,
 * built by NetObjectFactory from the "NetObject" query-string value and cached once built.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Orion.Web.UI;

namespace ValteMex.Orion.Web.UI
{
    [ParseChildren(false)]
    [ToolboxData("<{0}:ResourceHost runat=\"server\"></ResourceHost>")]
    public class ResourceHostControl : WebControl, INamingContainer, INetObjectProvider
    {
        public virtual void LoadFromRequest()
        {
        }

        /// <summary>
        /// Both tag overrides are empty, so WebControl emits no element of its own around the
        /// contents.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        protected NetObject GetNetObjectFromRequest()
        {
            var netObjectRequestParameter = Page.Request.QueryString["NetObject"];
            // Null or empty throws. Unlike the NetObject getter, a whitespace-only value passes on
            // to NetObjectFactory.
            if (string.IsNullOrEmpty(netObjectRequestParameter))
            {
                throw new InvalidOperationException("NetObject is missing from the query string.");
            }
            try
            {
                return NetObjectFactory.Create(netObjectRequestParameter);
            }
            catch (AccountLimitationException)
            {
                // On an account limitation, the request moves to the error page with the same
                // NetObject value in its query string.
                Page.Server.Transfer(string.Format("/Orion/AccountLimitationError.aspx?NetObject={0}",
                    netObjectRequestParameter));
                return null;

            }
        }

        private NetObject netObject;
        public NetObject NetObject
        {
            get
            {
                if (netObject != null) return netObject;

                var netObjectString = Page.Request.QueryString["NetObject"];
                // A missing or blank value returns null without caching, so every read rechecks
                // the query string until a value is set.
                if(string.IsNullOrWhiteSpace(netObjectString)) return null;
                
                return netObject = GetNetObjectFromRequest();
            }
            set { netObject = value; }
        }
    }
}
