using System.Data.SqlClient;

namespace ValteMex.NPM.BusinessLayer.DAL
{
    /// <summary>
    /// Runs the SQL on the product's database through ValteMex.Orion.Common.SqlHelper.
    /// </summary>
    public class SqlHelperStub : ISqlHelper
    {
        public int ExecuteNonQuery(SqlCommand command)
        {
            return Orion.Common.SqlHelper.ExecuteNonQuery(command);
        }
    }
}
