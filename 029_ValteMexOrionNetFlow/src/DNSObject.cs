/*
 * Represents one cached DNS lookup for an address held as a sortable double. It carries the dotted
 * address text, the resolved host name, country details, domain, a DNS function tag and two cache
 * timestamps. The constructor derives the dotted text from the double, starts every text field
 * empty and builds the display name, which at that point is just the address. Setting Hostname
 * rebuilds FullHostname from the new name and the current address.
 */
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Orion.NetFlow
{
	internal sealed class DNSObject
	{
		/// <summary>
		/// A zero address is rejected with ArgumentException. Both cache times are fixed here as
		/// now plus the given span, and they only change if set later. For example, an object built
		/// at 10:00 with a one-day expiration span gets a CacheExpiration of 10:00 the next day.
		/// </summary>
		internal DNSObject (double myIPAddress, System.TimeSpan cacheExpirationDaysNotResolved, System.TimeSpan cacheDeleteDays)
		{
			if (myIPAddress == 0)
				throw new System.ArgumentException("You must use a non-zero IPAddressSort value when creating a ValteMex Flow Correlation Service Thread!", "myIPAddress");

			// Set the various variables for this object.
			this._ipAddressSort = myIPAddress;
            this._ipAddress = DoubleToIPAddress(myIPAddress);
			this._hostName = string.Empty;
            this._country = string.Empty;
            this._countryCode = string.Empty;
			this._cacheExpiration = System.DateTime.Now.Add(cacheExpirationDaysNotResolved);
			this._cacheDelete = System.DateTime.Now.Add(cacheDeleteDays);
            this._domain = string.Empty;
            this._fullHostName = GetFullHostname(this._hostName, this._ipAddress);
		}

		#region Internal Properties
		private double	_ipAddressSort;
		private string _ipAddress;
		private string _hostName;
		private string _country;
		private string _countryCode;
		private System.DateTime	_cacheExpiration;
		private System.DateTime	_cacheDelete;
		private DNSFunction _functionID;
		private string _domain;
	    private string _fullHostName;

	    internal string Hostname
		{
			get { return this._hostName; }
            set 
            {
                this._hostName = value;
                this._fullHostName = GetFullHostname(value, this._ipAddress);
            }
		}
		/// <summary>
		/// Changing the address here leaves FullHostname untouched, so the display name keeps the
		/// old address until Hostname is set again.
		/// </summary>
		internal string IPAddress
		{
			get { return this._ipAddress; }
            set { this._ipAddress = value; }
		}
		internal double IPAddressSort
		{
			get { return this._ipAddressSort; }
            set { this._ipAddressSort = value; }
		}
		internal string Country
		{
			get { return this._country; }
			set { this._country = value; }
		}
		internal string CountryCode
		{
			get { return this._countryCode; }
			set { this._countryCode = value; }
		}
		internal System.DateTime CacheExpiration
		{
			get { return this._cacheExpiration; }
			set { this._cacheExpiration = value; }
		}
		internal System.DateTime CacheDelete
		{
			get { return this._cacheDelete; }
			set { this._cacheDelete = value; }
		}
		internal DNSFunction FuncID
		{
			get { return this._functionID; }
			set { this._functionID = value; }
		}
		internal string Domain
		{
			get { return this._domain; }
			set { this._domain = value; }
		}
        internal string FullHostname
        {
            get { return _fullHostName; }
            set { _fullHostName = value; }
        }
		#endregion

        /// <summary>
        /// Each group of three decimal digits becomes one octet, lowest group first, with later
        /// groups prepended. For 192168001010, the value % 1000 gives 10 and dividing by 1000
        /// leaves 192168001. The loop then prepends 1, 168 and 192 to give 192.168.1.10. Leading
        /// zeros vanish because each group is printed as a number.
        /// </summary>
        internal static string DoubleToIPAddress(double ipAddress)
        {
            int i = 3;
            string returnAddress = (ipAddress % 1000).ToString();
            long lTemp = System.Convert.ToInt64(ipAddress / 1000);
            while (i > 0)
            {
                long lTempNumber = lTemp % 1000;
                returnAddress = string.Format("{0}.{1}", lTempNumber, returnAddress);
                lTemp = lTemp / 1000;
                i--;
            }
            return returnAddress;
        }

        internal static string GetFullHostname(string hostName, string ipAddress)
        {
            if (hostName.Length > 0)
                return string.Format("{0} ({1})", hostName, ipAddress);
            return ipAddress;
        }
	}
}
