/*
 * Implements ISqlHelper by forwarding each call straight to the static SqlHelper, so code that
 * depends on the interface can be given another implementation. It adds no state, logging or error
 * handling.
 */
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// <see cref="ISqlHelper"/> over <see cref="SqlHelper"/> and the Orion database.
    /// </summary>
    public class SqlHelperAdapter : ISqlHelper
    {
        public SqlCommand GetTextCommand(string commandText)
        {
            return SqlHelper.GetTextCommand(commandText);
        }

        public IDataReader ExecuteReader(SqlCommand command)
        {
            return SqlHelper.ExecuteReader(command);
        }

        public object ExecuteScalar(SqlCommand command)
        {
            return SqlHelper.ExecuteScalar(command);
        }
    }
}
