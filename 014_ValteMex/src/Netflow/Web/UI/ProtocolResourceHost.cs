/*
 * Resource host for a NetflowProtocol. The overridden NetflowObject property and the
 * INetflowProtocolProvider property read and write the same _protocol field.
 */
using ValteMex.Orion.NPM.Web;

namespace ValteMex.Netflow.Web.UI
{
    public class ProtocolResourceHost : NetflowResourceHostBase, INetflowProtocolProvider
    {
        private NetflowProtocol _protocol;

        public override NetflowObject NetflowObject
        {
            
            get
            {
                return NetflowProtocol;
            }
            set
            {
                // Objects that are not a NetflowProtocol fail this cast with InvalidCastException.
                NetflowProtocol = (NetflowProtocol)value;
            }
        }

        #region INetflowProtocolProvider Members

        public NetflowProtocol NetflowProtocol
        {
            get
            {
                return _protocol;
            }
            set
            {
                _protocol = value;
            }
        }

        #endregion

    }
}
