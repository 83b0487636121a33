/*
 * A discovery grid view for ignored nodes that keeps its current page index and page size in the
 * ASP.NET session, keyed by the base class's SessionPrefix, so both survive across requests.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;
using System.Web.UI;
using HtmlTextWriter = System.Web.UI.HtmlTextWriter;

namespace ValteMex.Orion.Web.Discovery
{
    public class IgnoreListGridView : DiscoveryGridView<List<DiscoveryIgnoredNodeUI>, DiscoveryIgnoredNodeUI>
    {
        #region Constructors

        public IgnoreListGridView()
            : base("IgnoreListGridView")
        {
        }

        #endregion

		#region Public Static Methods
		public static void Clear()
		{
			// Passes the same name that the constructor gives the base class.
			Clear("IgnoreListGridView");
		}
		#endregion

        #region Properties
		public int ActualPage
		{
			get
			{
				// On first read the session entry is seeded, with page 0 here and 20 rows for the
				// page size, so the cast below never sees null.
				if (HttpContext.Current.Session[SessionPrefix + "ActualPage"] == null)
					HttpContext.Current.Session[SessionPrefix + "ActualPage"] = 0;

				return (int)HttpContext.Current.Session[SessionPrefix + "ActualPage"];
			}
			set
			{
				HttpContext.Current.Session[SessionPrefix + "ActualPage"] = value;
			}
		}

		public int ActualPageSize
		{
			get
			{
				if (HttpContext.Current.Session[SessionPrefix + "PageSize"] == null)
					HttpContext.Current.Session[SessionPrefix + "PageSize"] = 20;

				return (int)HttpContext.Current.Session[SessionPrefix + "PageSize"];
			}
			set
			{
				HttpContext.Current.Session[SessionPrefix + "PageSize"] = value;
			}
		}
        #endregion
	}
}
