/*
 * Maps rows of the DiscoveryIPAddresses table to objects, one address per row, each with its node,
 * profile, ethernet address and IP version. The static finders run a parameterized SELECT, create
 * an empty instance through the private constructor and fill it with UpdateData. Insert writes a
 * row and builds the object from its own arguments plus the identity the database returns. Update
 * and Delete act on an existing instance by AddressID, so they only make sense on objects from a
 * finder or from Insert. An ethernet address in a bad format is logged as a warning but still
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	public class DiscoveryIPAddressEntry : BaseEntry
	{
		/// <summary>
		/// The values equal the byte stored in the Version column, so 4 and 6 round-trip through
		/// Insert and UpdateData.
		/// </summary>
		public enum IPVersions
		{
			IPv4 = 4,
			IPv6 = 6
		}

		private string ethernetAddress;

		public int AddressID { get; private set; }

		public int NodeID { get; private set; }

		public int ProfileID { get; private set; }

		public string IPAddress { get; private set; }

		public IPVersions Version { get; private set; }

		public string EthernetAddress
		{
			get
			{
				return ethernetAddress;
			}
			set
			{
				// Whitespace-only input is stored as empty. Any other value is stored untrimmed,
				// so " 00:1A:2B:3C:4D:5E" keeps its leading space.
				if (string.IsNullOrEmpty(value.Trim()))
				{
					ethernetAddress = string.Empty;
					return;
				}
				// A bad format only logs a warning, and the value is kept either way.
				if (!IsEthernetAddressValid(value))
				{
					new Log(typeof(DiscoveryIPAddressEntry)).WarnFormat("Ethernet address \"{0}\" is in incorrect format.", value);
				}
				ethernetAddress = value;
			}
		}

		private static bool IsEthernetAddressValid(string etheraddr)
		{
			if (etheraddr.Length <= 0)
			{
				return false;
			}
			// Matches six two-digit hex pairs joined by colon, dot or hyphen, ignoring case. Each
			// separator is matched on its own, so "00:1a-2B.3C:4D:5E" passes while "001A2B3C4D5E"
			// fails.
			Regex regex = new Regex("^([0-9A-F]{2}(:|\\.|-)){5}[0-9A-F]{2}$", RegexOptions.IgnoreCase);
			return regex.IsMatch(etheraddr);
		}

		private DiscoveryIPAddressEntry()
		{
			AddressID = 0;
			NodeID = 0;
			ProfileID = 0;
			IPAddress = System.Net.IPAddress.None.ToString();
			// Goes through the setter, which stores the empty input as string.Empty without
			// logging.
			EthernetAddress = string.Empty;
			Version = IPVersions.IPv4;
		}

		/// <summary>
		/// The error flag in Obsolete turns every compiled call into a build error.
		/// </summary>
		[Obsolete("This method belongs to old discovery process.", true)]
		public static DiscoveryIPAddressEntry GetAddressByID(int addressID)
		{
			DataTable dataTable = BaseEntry.ExecuteDataTable("SELECT AddressID, NodeID, ProfileID, IPAddress, EthernetAddress, Version FROM DiscoveryIPAddresses\r\nWHERE AddressID = @AddressID", new SqlParameter("@AddressID", addressID));
			if (dataTable == null || dataTable.Rows.Count == 0)
			{
				return null;
			}
			// More than one row for the key raises ResultCountException with the expected count 1
			// and the actual count.
			if (dataTable.Rows.Count > 1)
			{
				throw new ResultCountException(1, dataTable.Rows.Count);
			}
			DiscoveryIPAddressEntry discoveryIPAddressEntry = new DiscoveryIPAddressEntry();
			discoveryIPAddressEntry.UpdateData(dataTable.Rows[0]);
			return discoveryIPAddressEntry;
		}

		[Obsolete("This method belongs to old discovery process.", true)]
		public static ICollection<DiscoveryIPAddressEntry> GetAddressesByNode(int nodeID, int profileID)
		{
			DataTable dataTable = BaseEntry.ExecuteDataTable("SELECT AddressID, NodeID, ProfileID, IPAddress, EthernetAddress, Version FROM DiscoveryIPAddresses\r\nWHERE NodeID = @NodeID and ProfileID = @ProfileID", new SqlParameter("@NodeID", nodeID), new SqlParameter("@ProfileID", profileID));
			ICollection<DiscoveryIPAddressEntry> result = new List<DiscoveryIPAddressEntry>();
			if (dataTable == null)
			{
				return result;
			}
			foreach (DataRow row in dataTable.Rows)
			{
				DiscoveryIPAddressEntry discoveryIPAddressEntry = new DiscoveryIPAddressEntry();
				discoveryIPAddressEntry.UpdateData(row);
				result.Add(discoveryIPAddressEntry);
			}
			return result;
		}

		public static DiscoveryIPAddressEntry Insert(int nodeID, int profileID, string ipAddress, string ethernetAddr, IPVersions version)
		{
			if (ipAddress == null)
			{
				throw new ArgumentNullException("ipAddress");
			}
			try
			{
				// Parse only checks the format; the caller's original string, not the parsed form,
				// is what gets stored.
				System.Net.IPAddress.Parse(ipAddress);
			}
			catch (Exception innerException)
			{
				throw new ArgumentException("String does not match a valid IP Address format.", "ipAddress", innerException);
			}
			if (string.IsNullOrEmpty(ethernetAddr))
			{
				ethernetAddr = string.Empty;
			}
			else if (!IsEthernetAddressValid(ethernetAddr))
			{
				new Log(typeof(DiscoveryIPAddressEntry)).WarnFormat("Ethernet address \"{0}\" is in incorrect format.", ethernetAddr);
			}
			// SCOPE_IDENTITY returns the identity generated by this INSERT, which becomes
			// AddressID. The enum is sent as a byte to fit the Version column.
			int value = Convert.ToInt32(BaseEntry.ExecuteScalar("INSERT INTO DiscoveryIPAddresses (NodeID, ProfileID, IPAddress, EthernetAddress, Version)\r\nVALUES (@NodeID, @ProfileID, @IPAddr, @EtherAddr, @Version)\r\nSELECT NewID = SCOPE_IDENTITY()", new SqlParameter("@NodeID", nodeID), new SqlParameter("@ProfileID", profileID), new SqlParameter("@IPAddr", ipAddress), new SqlParameter("@EtherAddr", ethernetAddr), new SqlParameter("@Version", (byte)version)));
			return new DiscoveryIPAddressEntry
			{
				AddressID = value,
				NodeID = nodeID,
				ProfileID = profileID,
				IPAddress = ipAddress,
				EthernetAddress = ethernetAddr,
				Version = version
			};
		}

		public bool Update()
		{
			// Only EthernetAddress is written back.
			int num = BaseEntry.ExecuteNonQuery("UPDATE DiscoveryIPAddresses SET EthernetAddress = @EtherAddr WHERE AddressID = @AddressID", new SqlParameter("@EtherAddr", EthernetAddress), new SqlParameter("@AddressID", AddressID));
			return num > 0;
		}

		public bool Delete()
		{
			int num = BaseEntry.ExecuteNonQuery("DELETE FROM DiscoveryIPAddresses WHERE AddressID = @AddressID", new SqlParameter("@AddressID", AddressID));
			return num > 0;
		}

		protected override void UpdateData(DataRow dbData)
		{
			if (dbData == null)
			{
				throw new ArgumentNullException("dbData");
			}
			AddressID = (int)dbData["AddressID"];
			NodeID = (int)dbData["NodeID"];
			ProfileID = (int)dbData["ProfileID"];
			// The type checks skip DBNull and leave the constructor defaults in place. The three
			// ID columns are cast directly and must not be null.
			if (dbData["IPAddress"] is string)
			{
				IPAddress = (string)dbData["IPAddress"];
			}
			if (dbData["EthernetAddress"] is string)
			{
				EthernetAddress = (string)dbData["EthernetAddress"];
			}
			if (dbData["Version"] is byte)
			{
				// A stored byte other than 4 or 6 still converts, giving an unnamed IPVersions
				// value.
				Version = (IPVersions)Enum.ToObject(typeof(IPVersions), (byte)dbData["Version"]);
			}
		}
	}
}
