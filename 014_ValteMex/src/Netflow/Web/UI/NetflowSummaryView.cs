using System.Web;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Web;
using NetflowObject = ValteMex.Netflow.Web.NetflowObject;

namespace ValteMex.Netflow.Web.UI
{
    /// <summary>
    /// Base view for summary pages; falls back to the default summary filter.
    /// </summary>
    public abstract class NetflowSummaryView : NetflowView
    {
        /// <summary>
        /// Falls back to the default summary filter when the current net object is not a
        /// NetflowObject.
        /// </summary>
        public override NetflowObject NetflowObject
        {
            get
            {
                NetflowObject o = base.NetObject as NetflowObject;
                if (o == null)
                {
                    o = GetDefaultSummaryFilter();
                }
                return o;
            }
        }

        public static NetflowObject GetDefaultSummaryFilter()
        {
            // Produces, for example, "NSF:T:" followed by the configured default time period.
            var strFilter = "NSF:T:" + GlobalSettingsDALCached.DefaultSummaryTimePeriod;
			return (NetflowObject)NetObjectFactory.Create(strFilter);
        }

        public override string GetURLForFilterID(string filterID)
        {
            // This code sets the net object to the new filterID.
            // Also retains any other current query parameters.
            string strQueryString = "";
            // Copies every query parameter except NetObject and passes the names and values
            // through URL-encoded.
            foreach (string strKey in Request.QueryString)
                if (!strKey.Equals("NetObject", System.StringComparison.OrdinalIgnoreCase))
                    strQueryString += string.Format("&{0}={1}", HttpUtility.UrlEncode(strKey), HttpUtility.UrlEncode(Request[strKey]));
            // Puts NetObject last so it replaces the old value; the leading "&" is then trimmed,
            // e.g. "a=1&NetObject=NSF:5".
            strQueryString = strQueryString + "&NetObject=NSF:" + filterID;
            strQueryString = strQueryString.TrimStart(new[] { '&' });
            return string.Format("{0}?{1}", Request.Url.AbsolutePath, strQueryString);
        }
    }
}
