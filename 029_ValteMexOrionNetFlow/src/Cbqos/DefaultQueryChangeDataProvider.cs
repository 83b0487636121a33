/*
 * Supplies rows to QueryChangeNotifier's default constructor by running the SQL text as a command
 * and returning SqlHelper's reader.
 */
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    class DefaultQueryChangeDataProvider : IQueryChangeDataProvider
    {
        public IDataReader GetDataReader(string sqlQuery)
        {
            using(SqlCommand cmd = SqlHelper.GetTextCommand(sqlQuery))
            {
                return SqlHelper.ExecuteReader(cmd);
            }
        }
    }
}
