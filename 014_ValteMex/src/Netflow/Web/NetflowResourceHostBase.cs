using System.Web;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI;

namespace ValteMex.Netflow.Web
{
    /// <summary>
    /// Base class support NetflowObject
    /// </summary>
    public abstract class NetflowResourceHostBase : ResourceHostControl, INetflowObjectProvider, INodeProvider
    {
        /// <summary>
        /// Get/Set netflow object from provider
        /// </summary>
        public abstract NetflowObject NetflowObject { get; set; }

        /// <summary>
        /// Get node object from netflow object
        /// </summary>
        public Node Node => NetflowObject.Node;

        /// <inheritdoc />
        public override void LoadFromRequest()
        {
            // The raw query value is kept so it can be passed on unchanged to the access-limit
            // page.
            string netObject = Page.Request.QueryString["NetObject"];
            try
            {
                // A factory result of another type makes the cast throw InvalidCastException,
                // which is not caught here.
                NetflowObject = (NetflowObject)NetObjectFactory.Create(netObject);
            }
            catch (AccountLimitationException)
            {
                // Server.Transfer ends the current response, so the page never runs with
                // NetflowObject unset.
                Page.Server.Transfer($"/Orion/AccountLimitationError.aspx?NetObject={netObject}");
            }
        }
    }
}
