using System.Data.SqlClient;

namespace ValteMex.NPM.BusinessLayer.DAL
{
    /// <summary>
    /// How the business layer's DALs run their SQL, so that tests can put something else in its place.
    /// </summary>
    public interface ISqlHelper
    {
        int ExecuteNonQuery(SqlCommand command);
    }
}
