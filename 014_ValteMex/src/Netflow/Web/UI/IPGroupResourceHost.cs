/*
 * Exposes one IP address group as the host's netflow object. The object setter casts with "as", so
 * assigning any other netflow object type leaves the stored group null.
 */
using ValteMex.Orion.NPM.Web;

namespace ValteMex.Netflow.Web.UI
{
    public class IPGroupResourceHost : NetflowResourceHostBase, INetflowIPAddressGroupProvider, INetflowObjectProvider, INodeProvider
    {
        private NetflowIPAddressGroup _ipGroup;

        public NetflowIPAddressGroup NetflowIPAddressGroup
        {
            get { return _ipGroup; }
            set { _ipGroup = value; }
        }

        public override NetflowObject NetflowObject
        {
            get { return NetflowIPAddressGroup; }
            set { NetflowIPAddressGroup = value as NetflowIPAddressGroup; }
        }
    }
}
