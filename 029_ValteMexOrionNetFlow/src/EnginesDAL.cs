/*
 * Looks up an engine's ID by server name through a stored procedure and returns 0 when no row
 * comes back.
 */
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;


namespace ValteMex.Orion.NetFlow
{
    internal static class EnginesDAL
    {
        public static int GetEngineId(string hostName)
        {
            const string cmdText = @"EXEC dbo.swsp_EnginesGetEngineId @ServerName";

            using (var cmd = SqlHelper.GetTextCommand(cmdText))
            {
                cmd.Parameters.Add("@ServerName", System.Data.SqlDbType.VarChar, 50).Value = hostName;
                using (var dr = (SqlDataReader)SqlHelper.ExecuteReader(cmd))
                {
                    // Zero is the "not found" value; EventsDAL treats it as "not yet resolved".
                    if (!dr.HasRows)
                    {
                        return 0;
                    }

                    dr.Read();
                    return DatabaseFunctions.GetInt32(dr, 0);
                }
            }
        }
    }
}
