using System;
using System.DirectoryServices;
using System.Security.Principal;
using System.Text;

namespace ValteMex.Orion.Web
{
	public class AccountInfo
	{
		#region Public Members
		public String FullName
		{
			get { return _fullName; }
			set { _fullName = value; }
		}
		public String UserName
		{
			get { return _userName; }
            set { _userName = value; }
		}
		public String Domain
		{
			get { return _domain; }
			set { _domain = value; }
		}
        public String NetBIOSDomain
		{
            get { return _netBIOSdomain; }
            set { _netBIOSdomain = value; }
		}
        public String Sid
		{
			get { return _sid; }
			set { _sid = value; }
		}
        #endregion

        #region Private Fields
        private string _domain;
        private string _netBIOSdomain;
        private string _sid;
        private string _userName;
        private string _fullName;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for AccountInfo
        /// </summary>
        /// 
        /// <param name="directoryEntry">
        /// A directory entry
        /// </param>
        /// 
        /// <param name="machineName">
        /// Machine name
        /// </param>
        /// 
        /// <param name="netBIOSdomain">
        /// Directory domain upper flat name
        /// </param> 
        public AccountInfo(DirectoryEntry directoryEntry, string machineName, string netBIOSdomain)
	    {
            // The first objectSid value of the entry must exist and be a byte array.
            _sid = ConvertByteToStringSid((Byte[])(directoryEntry.Properties["objectSid"][0]));
            // The entry name is used.
            _fullName = directoryEntry.Name;
            _userName = _fullName;
            _domain = machineName;
            _netBIOSdomain = netBIOSdomain;
		}
        /// <summary>
        /// Constructor for AccountInfo
        /// </summary>
        /// 
        /// <param name="searchResult">
        /// result of the LDAP search.
        /// </param>
        /// 
        /// <param name="domain">
        /// Directory domain
        /// </param>
        /// 
        /// <param name="netBIOSdomain">
        /// Directory domain flat name
        /// </param>
        public AccountInfo(SearchResult searchResult, string domain, string netBIOSdomain)
            : this(searchResult)
        {
            _domain = domain;
            _netBIOSdomain = netBIOSdomain;
        }
        /// <summary>
        /// Constructor for AccountInfo
        /// </summary>
        /// 
        /// <param name="searchResult">
        /// result of the LDAP search.
        /// </param>
        public AccountInfo(SearchResult searchResult)
        {
            _sid = ConvertByteToStringSid((Byte[])(searchResult.Properties["objectsid"][0]));
            _userName = (string)searchResult.Properties["samaccountname"][0];
            // Accounts without DisplayName use the account name as full name.
            if (searchResult.Properties.Contains("DisplayName"))
            {
                _fullName = (string)searchResult.Properties["DisplayName"][0];
            }
            else
            {
                _fullName = _userName;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Converts sid from byte[] to string
        /// </summary>
        /// 
        /// <param name="sidBytes">
        /// Sid bytes
        /// </param>
        /// 
        /// <returns>
        /// string representation of the sid
        /// </returns>

        private static String ConvertByteToStringSid(Byte[] sidBytes)
        {
            SecurityIdentifier sid;
            try
            {
                sid = new SecurityIdentifier(sidBytes, 0);
                if (sid != null)
                    return sid.ToString();
            }
            catch { }

            // Manual decoding is used only when SecurityIdentifier rejects the bytes; any failure
            // here returns an empty string.
            StringBuilder strSid = new StringBuilder();
            strSid.Append("S-");

            try
            {
                // Add SID revision.
                strSid.Append(sidBytes[0].ToString());
                // Next six bytes are SID authority value.
                if (sidBytes[6] != 0 || sidBytes[5] != 0)
                {
                    string strAuth = String.Format
                    ("0x{0:2x}{1:2x}{2:2x}{3:2x}{4:2x}{5:2x}",
                    (Int16)sidBytes[1],
                    (Int16)sidBytes[2],
                    (Int16)sidBytes[3],
                    (Int16)sidBytes[4],
                    (Int16)sidBytes[5],
                    (Int16)sidBytes[6]);

                    strSid.Append("-");
                    strSid.Append(strAuth);
                }
                else
                {
                    // For small authority values, bytes 1 to 4 are read little-endian.
                    Int64 iVal = (Int32)(sidBytes[1]) +
                    (Int32)(sidBytes[2] << 8) +
                    (Int32)(sidBytes[3] << 16) +
                    (Int32)(sidBytes[4] << 24);
                    strSid.Append("-");
                    strSid.Append(iVal.ToString());
                }

                // Get sub authority count...
                Int32 iSubCount = Convert.ToInt32(sidBytes[7]);
                Int32 idxAuth = 0;
                for (int i = 0; i < iSubCount; i++)
                {
                    idxAuth = 8 + i * 4;
                    UInt32 iSubAuth = BitConverter.ToUInt32(sidBytes, idxAuth);
                    strSid.Append("-");
                    strSid.Append(iSubAuth.ToString());
                }
            }
            catch
            {
                return "";
            }
            return strSid.ToString();
        }
        #endregion
	}
}
