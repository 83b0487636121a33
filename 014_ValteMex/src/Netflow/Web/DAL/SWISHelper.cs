using System.Collections.Generic;
using System.Data;
using System.Web;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Web;

namespace ValteMex.Netflow.Web.DAL
{
    /// <summary>
    /// One-call SWQL queries through a new proxy. Unless told to ignore it, a query is limited by the limitation
    /// of the view that the current page shows.
    /// </summary>
    public static class SWISHelper
    {
        private static ISWISProxyProvider _proxyProvider = new SWISProxyProvider();

        public static DataTable Query(string swql)
        {
            return Query(swql, new Dictionary<string, object>(), false);
        }

        public static DataTable Query(string swql, bool ignoreViewLimitations)
        {
            return Query(swql, new Dictionary<string, object>(), ignoreViewLimitations);
        }

        public static DataTable Query(string swql, IDictionary<string, object> parameters)
        {
            return Query(swql, parameters, false);
        }

        public static DataTable Query(string swql, IDictionary<string, object> parameters, bool ignoreViewLimitations)
        {
            using (IInformationServiceProxy proxy = _proxyProvider.GetProxy())
            {
                return proxy.Query(ignoreViewLimitations ? swql : swql + ViewLimitationClause(), parameters);
            }
        }

        /// <summary>
        /// The first column of the first row, or null when there is no row.
        /// </summary>
        public static object ExecuteScalar(string swql, IDictionary<string, object> parameters)
        {
            DataTable result = Query(swql, parameters, false);
            return result != null && result.Rows.Count > 0 ? result.Rows[0][0] : null;
        }

        private static string ViewLimitationClause()
        {
            var view = HttpContext.Current == null ? null : HttpContext.Current.Handler as OrionView;
            int limitationId = view != null && view.ViewInfo != null ? view.ViewInfo.LimitationID : 0;
            return limitationId > 0 ? " WITH LIMITATION " + limitationId : string.Empty;
        }
    }
}
