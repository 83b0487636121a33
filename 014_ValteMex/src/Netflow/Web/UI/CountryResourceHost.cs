/*
 * Hosts a country resource, keeping the NetflowCountry that the base request loading assigns
 * through the NetflowObject override.
 */
using ValteMex.Netflow.Web.UI;

namespace ValteMex.Netflow.Web.UI
{
    public class CountryResourceHost : NetflowResourceHostBase, INetflowCountryProvider
    {
        private NetflowCountry _country;

        public NetflowCountry NetflowCountry
        {
            get { return _country; }
            set { _country = value; }
        }

        public override NetflowObject NetflowObject
        {
            get { return NetflowCountry; }
            // An assigned object that isn't a NetflowCountry is stored as null rather than
            // throwing.
            set { NetflowCountry = value as NetflowCountry; }
        }
    }
}
