using System.Collections.Generic;

namespace ValteMex.Orion.Web.SiteMaps
{
    /// <summary>
    /// Orders site map configurations by priority, the highest first.
    /// </summary>
    public class SiteMapConfigurationComparer : IComparer<SiteMapConfiguration>
    {
        public int Compare(SiteMapConfiguration x, SiteMapConfiguration y)
        {
            return y.Priority.CompareTo(x.Priority);
        }
    }
}
