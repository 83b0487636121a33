/*
 * Looks up a site-map root by URL and returns its title and URL joined as "title:url", or null
 * when no row matches.
 */
using System.Data;
using ValteMex.Orion.Common;
using System.Data.SqlClient;

namespace ValteMex.Orion.Web.DAL
{
    public class SiteMapRootsDAL
    {
        public static string GetRootData(string urlReferrer)
        {
            // LIKE treats % and _ in the passed URL as wildcards. Top 1 keeps a single row even if
            // several match.
            const string sqlCommand = "SELECT Top 1 * FROM SiteMapRoots WHERE RootUrl like @Url";
            using (SqlCommand command = SqlHelper.GetTextCommand(sqlCommand))
            {
                command.Parameters.AddWithValue("@Url", urlReferrer);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    if (reader.Read())
                    {
                        return string.Format("{0}:{1}", reader["RootTitle"], reader["RootUrl"]);
                    }
                }
            }
            return null;
        }
    }
}
