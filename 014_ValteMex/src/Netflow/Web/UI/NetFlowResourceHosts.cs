using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Netflow.Web.Reporting.ReportingDAL;

namespace ValteMex.Netflow.Web.UI
{
    /// <summary>
    /// Provides type of service view resource container host implementation for Netflow information
    /// </summary>
    public class ToSResourceHost : NetflowResourceHostBase, INetflowTypeOfServiceProvider
    {
        private NetflowTypeOfService _tos;

        public NetflowTypeOfService NetFlowTypeOfService
        {
            get { return _tos; }
            set { _tos = value; }
        }

        /// <summary>
        /// Returns the Netflowobject if the type of the host corresponds to the Netflowobject otherwise null
        /// </summary>
        public override NetflowObject NetflowObject
        {
            get
            {
                return NetFlowTypeOfService;
            }
            // The "as" cast yields null for any object that is not a NetflowTypeOfService instead
            // of throwing.
            set
            {
                // if converted to null value will be set to null as needed
                NetFlowTypeOfService = (object)value as NetflowTypeOfService;
            }
        }
    }

    /// <summary>
    /// Provides discussion Top N Domains view resource container host implementation for Netflow information
    /// </summary>
    public class DomainResourceHost : NetflowResourceHostBase, INetflowDomainProvider
    {
        private NetflowDomain _domain;

        /// <summary>
        /// Provides access to the NetflowDomain object as a NetflowDomain.
        /// </summary>
        public NetflowDomain NetflowDomain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        /// <summary>
        /// Provides access to the NetflowDomain object as a NetflowDomain object.
        /// </summary>
        public override NetflowObject NetflowObject
        {
            get
            {
                return NetflowDomain;
            }
            set
            {
                // Unlike the type-of-service host, this direct cast throws InvalidCastException
                // for a non-domain object.
                NetflowDomain = (NetflowDomain)value;
            }
        }
    }
}
