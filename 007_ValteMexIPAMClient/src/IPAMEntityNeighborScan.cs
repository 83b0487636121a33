using System;
using System.Linq.Expressions;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.Service;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// Provide entity actions for the corresponding business objects
    /// </summary>
    public class IPAMEntityNeighborScan : ProxyEntity<IIpamNeighborScanProxy>
    {
        internal IPAMEntityNeighborScan( IpamClientProxy proxy ) : base( proxy ) { }

        /// <summary>
        /// Test credentials and attempt to read neighbor ARP table and generate NeighborArpData
        /// </summary>
        public void TestScan( Guid WebId, string ipAddress, SNMPCred credentials )
        {
            // Only the address is checked here, while a null credentials value is passed through
            // to the service as it is.
            if ( String.IsNullOrEmpty( ipAddress ) )
                throw new ArgumentNullException( "ipAddress" );

            BizLayer.TestScan( WebId, ipAddress, credentials );
        }

    }
}
