/*
 * Static entry point for business-layer calls. Each call creates a layer through the factory,
 * which defaults to one built on FlowEnginesDAL and can be replaced through the write-only setter.
 */
using ValteMex.Netflow.Contracts;
using ValteMex.Netflow.Web.UI;
using ValteMex.Orion.NetFlow;

namespace ValteMex.Netflow.Web.Utility
{
	public static class BusinessLayerHelper
    {
        private static IBusinessLayerFactory _businessLayerFactory = new BusinessLayerFactory(new FlowEnginesDAL());
        public static IBusinessLayerFactory BusinessLayerFactory
        {
            set { _businessLayerFactory = value; }
        }

		public static ValteMex.Netflow.Contracts.ILicenseInfo GetLicenseInfo()
        {
            var bl = _businessLayerFactory.Create(true);
            return bl.GetLicenseInfo();
        }

        public static void ResetUnknownTrafficNotifications(string accountId)
        {
            var bl = _businessLayerFactory.Create(true);
            bl.ResetUnknownTrafficNotifications(accountId);
        }
	}
}
