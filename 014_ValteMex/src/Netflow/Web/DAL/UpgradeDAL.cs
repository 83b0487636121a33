/*
 * IsUpgradeRunning always returns false, so any caller checking it proceeds as if no upgrade were
 * running.
 */
using System.Data.SqlClient;
using ValteMex.Netflow.Web.DAL;

namespace ValteMex.Netflow.Web.DAL
{
    public class UpgradeDAL
    {
        public static bool IsUpgradeRunning
        {
            get
            {
                return false;
            }
        }
    }
}
