using System;
using System.Text;
using System.Data;
using ValteMex.IPAM.Client.SwisProxy;
using ValteMex.IPAM.Contract.Service;
using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// This class provides functionality to access data about IPAM UI jobs
    /// </summary>
    public class IPAMEntityUIJob : ProxyEntity<IIpamBusinessLayerService>
    {
        internal IPAMEntityUIJob(IpamClientProxy proxy)
            : base(proxy)
        {
        }

        /// <summary>
        /// Construct SQL to select fields from IPAM.UIJob.
        /// </summary>
        /// <param name="top"></param>
        /// <param name="identifierPrefix"></param>
        /// <returns></returns>
        private string GetSelectSWQL(int top, string identifierPrefix)
        {
            StringBuilder stringBuilder = new StringBuilder();

            // prepare the TOP statement
            if (top > 0) stringBuilder.Append("SELECT TOP " + top.ToString() + " ");
            else stringBuilder.Append("SELECT ");

            // prepare attribute names;
            bool first = true;
            foreach (string attr in UIJob.EIM_ALLPROPERTIES)
            {
                if (first)
                {
                    first = false;
                    stringBuilder.Append(identifierPrefix + ".");
                }
                else stringBuilder.Append("," + identifierPrefix + ".");
                stringBuilder.Append(attr);
            }

            // from clause
            stringBuilder.Append(" FROM IPAM.UIJob " + identifierPrefix + " ");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Returns UI job with web id paramater, null if the record was not found
        /// </summary>
        /// <param name="WebId">orion web id</param>
        /// <returns>Object initialized with parameter values</returns>
        public UIJob Get(Guid WebId)
        {
            // WebId is passed through IPAMInfoProxy.Encode before it is placed between the quotes
            // of the query.
            string SWQL = GetSelectSWQL(1, "A") + "WHERE A.WebId = '" + IPAMInfoProxy.Encode(WebId) + "'";
            using (DataTable dataTable = Proxy.SwisProxy.Query(SWQL))
            {
                if (dataTable == null) return null;

                using (DataTableReader dataReader = dataTable.CreateDataReader())
                {
                    // Only the first row is read; the query uses TOP 1.
                    if (dataReader.Read())
                        return UIJob.FromDataReader(dataReader);
                }
            }
            return null;
        }
    }
}
