using ValteMex.Logging;
using ValteMex.Orion.NPM.Web;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Web.UI;
using ValteMex.Netflow.Web.Utility;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Netflow.Contracts;
using ValteMex.Orion.Web;

namespace ValteMex.Netflow.Web.UI
{
    /// <summary>
    /// Resource host for resources only need the interface object on a View page.
    /// This is done to abstract the choice of wrapping object from the resources.
    /// </summary>
    public class InterfaceResourceHost : NetflowResourceHostBase, INetflowInterfaceProvider, INetflowObjectProvider, ValteMex.Orion.NPM.Web.IInterfaceProvider, ValteMex.Orion.NPM.Web.INodeProvider
    {
        /// <summary>
        /// The interface-only host keeps the wrapped object as a NetflowInterface, and the generic
        /// NetflowObject accessor maps to it.
        /// </summary>
        private NetflowInterface _interface;

        #region INetflowInterfaceProvider Members

        public NetflowInterface NetflowInterface
        {
            get { return _interface; }
            set { _interface = value;  }
        }

        #endregion

        #region INetflowObjectProvider Members

        public override NetflowObject NetflowObject
        {
            get
            {
                return NetflowInterface;
            }
            set
            {
                // Assigning any other NetflowObject type stores null, because "as" yields null.
                NetflowInterface = value as NetflowInterface;
            }
        }

        #endregion

        #region IInterfaceProvider Members

        public ValteMex.Orion.NPM.Web.Interface Interface
        {
            get
            {
                // Throws NullReferenceException if no NetflowInterface has been set.
                return NetflowInterface.Interface;
            }
        }
        #endregion
    }
}
