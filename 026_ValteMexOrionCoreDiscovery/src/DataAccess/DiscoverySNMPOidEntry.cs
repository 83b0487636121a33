/*
 * Gives access to DiscoveryVendors, which maps an SNMP OID string to a vendor number and name.
 * Lookup by OID and the full listing fill blank instances through UpdateData. Insert adds a row
 * only if the OID is absent, and Update and Delete act on the instance's OID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	public class DiscoverySNMPOidEntry : BaseEntry
	{
		private static Log log = new Log();

		public string OID { get; private set; }

		public int VendorNumber { get; private set; }

		public string VendorName { get; set; }

		private DiscoverySNMPOidEntry()
		{
			OID = string.Empty;
			VendorName = string.Empty;
			VendorNumber = 0;
		}

		[Obsolete("This method belongs to old discovery process. Used by migration.", true)]
		public static DiscoverySNMPOidEntry GetVendorByOid(string oid)
		{
			// Both null and empty are rejected with ArgumentNullException.
			if (string.IsNullOrEmpty(oid))
			{
				throw new ArgumentNullException("oid");
			}
			DataTable dataTable = BaseEntry.ExecuteDataTable("SELECT SNMPOID, VendorNumber, VendorName FROM DiscoveryVendors WHERE SNMPOID = @OID", new SqlParameter("@OID", oid));
			if (dataTable == null || dataTable.Rows.Count == 0)
			{
				return null;
			}
			if (dataTable.Rows.Count > 1)
			{
				throw new ResultCountException(1, dataTable.Rows.Count);
			}
			DiscoverySNMPOidEntry discoverySNMPOidEntry = new DiscoverySNMPOidEntry();
			discoverySNMPOidEntry.UpdateData(dataTable.Rows[0]);
			return discoverySNMPOidEntry;
		}

		[Obsolete("This method belongs to old discovery process. Used by migration.", true)]
		public static ICollection<DiscoverySNMPOidEntry> GetAllVendors()
		{
			DataTable dataTable = BaseEntry.ExecuteDataTable("SELECT SNMPOID, VendorNumber, VendorName FROM DiscoveryVendors");
			ICollection<DiscoverySNMPOidEntry> result = new List<DiscoverySNMPOidEntry>();
			if (dataTable == null)
			{
				return result;
			}
			foreach (DataRow row in dataTable.Rows)
			{
				DiscoverySNMPOidEntry discoverySNMPOidEntry = new DiscoverySNMPOidEntry();
				discoverySNMPOidEntry.UpdateData(row);
				result.Add(discoverySNMPOidEntry);
			}
			return result;
		}

		[Obsolete("This method belongs to old discovery process. Used by migration.", true)]
		public static DiscoverySNMPOidEntry Insert(string oid, int vendorNumber, string vendorName)
		{
			if (oid == null)
			{
				throw new ArgumentNullException("oid");
			}
			// Null was handled above, so this branch fires only for an empty string.
			if (string.IsNullOrEmpty(oid))
			{
				throw new ArgumentException("String cannot be 0 length.", "oid");
			}
			if (vendorNumber < 0)
			{
				throw new ArgumentException("Vendor number cannot be a negative value.", "vendornumber");
			}
			if (vendorName == null)
			{
				vendorName = string.Empty;
			}
			log.DebugFormat("Inserting DiscoveryVendor. OID: {0}, Number: {1}, Name: {2}", oid, vendorNumber, vendorName);
			// Inside one transaction, the updlock and serializable hints hold a key-range lock
			// from the existence check to the insert. Two concurrent calls with the same OID
			// therefore add one row, not two, and an existing row is left untouched.
			BaseEntry.ExecuteNonQuery("BEGIN TRANSACTION\r\nIF NOT EXISTS (SELECT * FROM DiscoveryVendors with (updlock, serializable) WHERE SNMPOID=@OID)\r\n    INSERT INTO DiscoveryVendors (SNMPOID, VendorNumber, VendorName) VALUES (@OID, @Number, @Name)\r\nCOMMIT TRANSACTION", new SqlParameter("@OID", oid), new SqlParameter("@Number", vendorNumber), new SqlParameter("@Name", vendorName));
			// The object is built from the arguments whatever the SQL did, so for an OID already
			// present the returned number and name may differ from the stored ones.
			return new DiscoverySNMPOidEntry
			{
				OID = oid,
				VendorNumber = vendorNumber,
				VendorName = vendorName
			};
		}

		[Obsolete("This method belongs to old discovery process. Used by migration.", true)]
		public bool Update()
		{
			// Only VendorName is written, and a null name is stored as an empty string.
			int num = BaseEntry.ExecuteNonQuery("UPDATE DiscoveryVendors SET VendorName = @Name WHERE SNMPOID = @OID", new SqlParameter("@OID", OID), new SqlParameter("@Name", VendorName ?? string.Empty));
			return num > 0;
		}

		public bool Delete()
		{
			int num = BaseEntry.ExecuteNonQuery("DELETE FROM DiscoveryVendors WHERE SNMPOID = @OID", new SqlParameter("@OID", OID));
			return num > 0;
		}

		protected override void UpdateData(DataRow dbData)
		{
			if (dbData == null)
			{
				throw new ArgumentNullException("dbData");
			}
			OID = (string)dbData["SNMPOID"];
			VendorNumber = (int)dbData["VendorNumber"];
			// A DBNull name leaves the empty default. SNMPOID and VendorNumber are cast directly
			// and must be non-null.
			if (dbData["VendorName"] is string)
			{
				VendorName = (string)dbData["VendorName"];
			}
		}
	}
}
