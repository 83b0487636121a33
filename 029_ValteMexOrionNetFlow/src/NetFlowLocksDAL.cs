/*
 * Records and reads when a compression run started, in the NetFlowLocks table. Setting stores the
 * server's current time and clearing stores NULL. The age query turns the stored time into a
 * TimeSpan, with TimeSpan.MinValue standing for no run. As a result, any other age, zero included,
 * reports compression as in progress.
 */
#region using

using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Logging;

#endregion

namespace ValteMex.Orion.NetFlow
{
	internal static class NetFlowLocksDAL
    {
        #region Constants
        
        private static readonly Log log = new Log();

        #endregion

        #region Compression

        public static void SetCompressionStartTime()
        {
            InternalSetCompressionTime("GetDate()");
        }

        public static void ClearCompressionStartTime()
        {
            InternalSetCompressionTime("NULL");
        }

        private static void InternalSetCompressionTime(string setting)
        {
            // The insert makes sure a row exists before the update, which then writes every row.
            // setting is spliced in as SQL text and here is only GetDate() or NULL.
            string command = string.Format(@"if not exists (select * from NetFlowLocks)
                                insert into NetFlowLocks values (null)

                             update NetFlowLocks set CompressionStartTime = {0}",
                                          setting);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(command))
            {
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        public static bool IsCompressionInProgress()
        {
            // any positive age - i.e. non-negative TimeSpan of nonzero duration - should be OK
            return GetCompressionStartTimeAge() != TimeSpan.MinValue;
        }

        public static TimeSpan GetCompressionStartTimeAge()
        {
            string sql = string.Format("EXEC dbo.swsp_NetFlowLocksGetCompressionStartTimeAge");

            using (SqlCommand cmd = SqlHelper.GetTextCommand(sql))
            {
                object diffObj = SqlHelper.ExecuteScalar(cmd);
                if (diffObj == null || Convert.IsDBNull(diffObj))
                    // a non-negative value cannot be returned - if CompressionStartTime is NULL
                    return TimeSpan.MinValue;

                // The scalar is unboxed as an int count of seconds, so 90 becomes an age of 1.5
                // minutes.
                double diffSeconds = (int)diffObj;
                return TimeSpan.FromSeconds(diffSeconds);
            }
        }

        #endregion
    }
}
