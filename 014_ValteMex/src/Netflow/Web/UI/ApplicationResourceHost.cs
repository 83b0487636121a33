/*
 * Resource host whose NetflowObject is stored as a NetflowApplication, so both properties read and
 * write the same field.
 */
using System.Web.UI;
using ValteMex.Orion.NPM.Web;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.UI;
using ValteMex.Netflow.Web.DAL;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting.Filters;
using ValteMex.Netflow.Common;

namespace ValteMex.Netflow.Web.UI
{
	public class ApplicationResourceHost : NetflowResourceHostBase, INetflowApplicationProvider
	{
        private NetflowApplication _app;
        public NetflowApplication NetflowApplication
		{
			get { return _app; }
            set { _app = value; }
		}

        public override NetflowObject NetflowObject
        {
            get { return NetflowApplication; }
            // Assigning a non-null NetflowObject that is not a NetflowApplication throws an
            // InvalidCastException here.
            set { NetflowApplication = (NetflowApplication)value; }
        }
    }
}
