using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.Reporting.Filters;

namespace ValteMex.Netflow.Web.Reporting.ReportingDAL
{
    /// <summary>
    /// The total of the traffic the filters select, from the reporting library's TransferredDataDAL; the subclass
    /// names the TransferredDataType it sums (Bytes or Packets).
    /// </summary>
    public abstract class TransferredDataDAL
    {
        private readonly string _transferredDataType;

        protected TransferredDataDAL(string transferredDataType)
        {
            _transferredDataType = transferredDataType;
        }

        /// <summary>
        /// The sum of the directions the query returns: the received and the transmitted traffic that tx/rx select,
        /// or with <paramref name="returnAsTransferred"/> the traffic in either direction as one.
        /// </summary>
        public ulong GetTotalData(IFilterCollection filters, bool tx, bool rx, bool returnAsTransferred)
        {
            var arguments = new Dictionary<string, string>
            {
                { "TransferredDataType", _transferredDataType },
                { "ReturnAsTransferred", returnAsTransferred.ToString() }
            };
            IFilterCollection dbFilters = filters.WithDbPeriod(new TimePeriodUiDbInfo(filters.PeriodFilterUi()));
            ulong total = 0;
            foreach (IDataRecord record in new ValteMex.Netflow.Reporting.ReportingDAL.TransferredDataDAL().GetTopData(dbFilters, 0, tx, rx, arguments, false, null))
            {
                if (!(record["TotalBytes"] is DBNull))
                {
                    total += Convert.ToUInt64(record["TotalBytes"]);
                }
            }
            return total;
        }
    }
}
