/*
 * Checks that the static QueryFilter of the sources edit page keeps separate values for each
 * session by switching HttpContext.Current between two contexts.
 */
using System.Web;
using ValteMex.Netflow.DAL;
using Xunit;

namespace ValteMex.Tests.NetflowWeb
{
    public class AllNetflowSourcesEditDALTests
    {
        [Fact]
        public void QueryFilter_IsKeptPerUser()
        {
            HttpContext first = Sessions.NewContext();
            HttpContext second = Sessions.NewContext();
            try
            {
                HttpContext.Current = first;
                AllNetflowSourcesEditDAL.QueryFilter.DeviceType = "Cisco";
                AllNetflowSourcesEditDAL.QueryFilter.SearchMode = true;
                AllNetflowSourcesEditDAL.QueryFilter.SearchCondition = "eth0";

                // The second session's writes must not leak into the first session's values.
                HttpContext.Current = second;
                AllNetflowSourcesEditDAL.QueryFilter.DeviceType = "Show All";
                AllNetflowSourcesEditDAL.QueryFilter.SearchCondition = "Gi0/1";

                HttpContext.Current = first;
                Assert.Equal("Cisco", AllNetflowSourcesEditDAL.QueryFilter.DeviceType);
                // The search condition, set to a plain word, reads back as an SQL fragment that
                // matches the interface name anywhere, so the getter does not just echo what was
                // set.
                Assert.Equal(" AND (I.InterfaceName LIKE '%eth0%') ", AllNetflowSourcesEditDAL.QueryFilter.SearchCondition);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
