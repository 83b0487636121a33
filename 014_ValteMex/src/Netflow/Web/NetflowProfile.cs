/*
 * Plugs account profile storage into the "TrafficAnalysis" module. Reading and writing a user's
 * settings properties both pass the username and the property collection straight to
 * AccountProfileDAL.
 */
namespace ValteMex.Netflow.Web
{
    using ValteMex.Orion.Web;
    using ValteMex.Orion.Web.DAL;
    using System.Configuration;

    public class NetflowProfile : BaseProfilePlugin
    {
        public override string ModuleID
        {
            get { return "TrafficAnalysis"; }
        }

        public override SettingsPropertyValueCollection DoGetProperties(string username, SettingsPropertyCollection props)
        {
            return AccountProfileDAL.GetProperties(username, props);
        }

        protected override void DoSetProperties(string username, SettingsPropertyValueCollection props)
        {
            AccountProfileDAL.SetProperties(username, props);
        }
    }
}
