using System;
using System.Data;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Client.SwisProxy;
using ValteMex.Logging;
using System.ServiceModel;
using ValteMex.IPAM.Client;
using ValteMex.IPAM.Client.Caching;
namespace ValteMex.IPAM.Client
{
#pragma warning disable 1591

    /// <summary>
    /// IPAM Entity Class
    /// </summary>
    public class IPAMInfoProxy
    {
        private IpamInformationServiceProxy swisProxy;
        private bool autoSyncStatus;

        public bool AutoSyncStatus
        {
            get { return autoSyncStatus;}
            set { autoSyncStatus = value;}
        }
               
        /// <summary>
        /// constructor for IPAMInfoProxy
        /// </summary>
        public IPAMInfoProxy(IpamInformationServiceProxy swisProxy)
        {
            this.swisProxy = swisProxy;
        }
    
        /// <summary>
        /// query for SWIS information
        /// </summary>
        /// <param name="swqlStatement">SWQL language</param>
        /// <returns>a DataTable</returns>
        public DataTable Query(string swqlStatement)
        {
            if (swqlStatement == null)
                throw new ArgumentNullException("SwqlStatement must not be null");
            // Empty statements are rejected here, while the underlying proxy only rejects null.
            if (swqlStatement == String.Empty)
                throw new ArgumentException("swqlStatement");

            return swisProxy.Query(swqlStatement);
        }

        /// <summary>
        /// encode string for SQL call
        /// </summary>
        public static string Encode(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value must not be null");

            // Doubles each single quote so the value can sit inside a '...' literal. For example,
            // O'Brien becomes O''Brien. Other characters, including LIKE wildcards, pass through
            // unchanged.
            return value.IndexOf('\'') < 0 ? value : value.Replace("'", "''");
        }


        /// <summary>
        /// Gets the mapped SWQL string representation from the given DateTime value.
        /// </summary>
        /// <param name="value">DateTime value.</param>
        /// <param name="format">The format string.</param>
        /// <returns>SWQL representation.</returns>
        public static string Encode(DateTime value, DateTimeEncodeFormat format)
        {
            // MinSecFormat stops at seconds; every other format adds milliseconds, for example
            // 2020/01/02 03:04:05.678.
            return value.ToString(format == DateTimeEncodeFormat.MinSecFormat ? "yyyy/MM/dd HH:mm:ss" : "yyyy/MM/dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// encode Guid for SQL call
        /// </summary>
        public static string Encode(Guid value)
        {
            // The "B" format wraps the GUID in braces, and ToUpper gives one casing, so the same
            // GUID always produces the same text.
            return value.ToString("B").ToUpper();
        }
    }
}
