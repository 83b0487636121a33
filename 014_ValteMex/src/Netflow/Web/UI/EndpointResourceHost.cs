/*
 * Resource host for endpoints. The untyped NetflowObject override reads and writes the same field
 * as NetflowEndpoint, so both views always agree.
 */
using System.Web;
using System.Resources;

using ValteMex.Netflow.Web.Utility;
using ValteMex.Netflow.Web.UI;

namespace ValteMex.Netflow.Web.UI
{
    public class EndpointResourceHost : NetflowResourceHostBase, INetflowEndpointProvider
    {
        private NetflowEndpoint _endpoint;

        public NetflowEndpoint NetflowEndpoint
        {
            get { return _endpoint; }
            set { _endpoint = value; }
        }

        public override ValteMex.Netflow.Web.NetflowObject NetflowObject
        {
            get { return this.NetflowEndpoint; }
            // Assigning an object of another type throws InvalidCastException, while null passes
            // through.
            set { this.NetflowEndpoint = (NetflowEndpoint)value; }
        }
    }
}
