/*
 * Bulk-copies the rows a caller supplies into NetFlowSearchByAddress or into NetFlowSearchByPort.
 * A null reader throws ArgumentNullException before any database work starts.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Netflow.Common;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.PropertyAccessors;

namespace ValteMex.Orion.NetFlow
{
    internal class NetFlowSearchDAL : INetFlowSearchDAL
    {
        #region Constatns

        private static readonly Log _log = new Log();

        #endregion

        public void AddAddresses(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            SqlHelperExtensions.ExecuteBulkCopy("NetFlowSearchByAddress", reader);
        }

        public void AddPorts(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            SqlHelperExtensions.ExecuteBulkCopy("NetFlowSearchByPort", reader);
        }
    }
}
