// Stands in for the information service's SQL helper (provider SDK, host's assembly
// ValteMex.Data): commands on the service's database, here the program's "ValteMexOrion"
// connection string through ValteMex.Orion.Common.
using System.Data.SqlClient;

namespace ValteMex.Data.SQL
{
    public static class SqlHelper
    {
        public static SqlCommand GetTextCommand(string commandText)
        {
            return ValteMex.Orion.Common.SqlHelper.GetTextCommand(commandText);
        }

        public static object ExecuteScalar(SqlCommand command)
        {
            return ValteMex.Orion.Common.SqlHelper.ExecuteScalar(command);
        }
    }
}
