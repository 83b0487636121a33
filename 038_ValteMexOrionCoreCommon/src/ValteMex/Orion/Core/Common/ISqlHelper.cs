using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// How a DAL runs its SQL, so that tests can put something else in its place.
    /// </summary>
    public interface ISqlHelper
    {
        SqlCommand GetTextCommand(string commandText);
        IDataReader ExecuteReader(SqlCommand command);
        object ExecuteScalar(SqlCommand command);
    }
}
