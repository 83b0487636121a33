/*
 * Reads, inserts and deletes rows of DiscoveryProfileSearchRanges, each an address range that
 * belongs to a profile. No identity column is used, so an entry is located by the exact triple of
 * begin address, end address and profile ID, both for lookup and for Delete. Lookup and Insert
 * first check that both bounds parse as IP addresses, then pass the original strings to SQL. The
 * finders fill a blank instance with UpdateData, while Insert builds its result from its
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	/// <summary>
	/// The false flag makes uses of this class compile with a warning rather than an error.
	/// </summary>
	[Obsolete("Should be removedduring old discovery cleanup", false)]
	public class DiscoveryProfileSearchRangeEntry : BaseEntry
	{
		public string StartAddress { get; private set; }

		public string EndAddress { get; private set; }

		public int ProfileID { get; private set; }

		private DiscoveryProfileSearchRangeEntry()
		{
			// IPAddress.None is the placeholder for both bounds until a row or Insert sets them.
			StartAddress = IPAddress.None.ToString();
			EndAddress = StartAddress;
			ProfileID = 0;
		}

		[Obsolete("This method belongs to old discovery process.", true)]
		public static DiscoveryProfileSearchRangeEntry GetSearchRange(string startAddr, string endAddr, int profileID)
		{
			if (startAddr == null)
			{
				throw new ArgumentNullException("startaddr");
			}
			// Parsing only validates. The query compares the text as passed, so the same address
			// written another way, such as with leading zeros, may not match a stored row.
			if (!IPAddress.TryParse(startAddr, out IPAddress _))
			{
				throw new ArgumentException("Value could not be parsed as an IP Address.", "startaddr");
			}
			if (endAddr == null)
			{
				throw new ArgumentNullException("endaddr");
			}
			if (!IPAddress.TryParse(endAddr, out IPAddress _))
			{
				throw new ArgumentException("Value could not be parsed as an IP Address.", "endaddr");
			}
			DataTable dataTable = BaseEntry.ExecuteDataTable("SELECT BeginAddress, EndAddress, ProfileID FROM DiscoveryProfileSearchRanges\r\nWHERE BeginAddress = @Begin AND EndAddress = @End AND ProfileID = @ProfileID", new SqlParameter("@Begin", startAddr), new SqlParameter("@End", endAddr), new SqlParameter("@ProfileID", profileID));
			if (dataTable == null || dataTable.Rows.Count == 0)
			{
				return null;
			}
			// More than one row for the triple raises ResultCountException with the expected count
			// 1 and the count found.
			if (dataTable.Rows.Count > 1)
			{
				throw new ResultCountException(1, dataTable.Rows.Count);
			}
			DiscoveryProfileSearchRangeEntry discoveryProfileSearchRangeEntry = new DiscoveryProfileSearchRangeEntry();
			discoveryProfileSearchRangeEntry.UpdateData(dataTable.Rows[0]);
			return discoveryProfileSearchRangeEntry;
		}

		/// <summary>
		/// Unlike the other obsolete members here, this one is only a warning, so callers still
		/// compile against it.
		/// </summary>
		[Obsolete("This method belongs to old discovery process. Used by migration process.", false)]
		public static ICollection<DiscoveryProfileSearchRangeEntry> GetSearchRangesByProfile(int profileID)
		{
			DataTable dataTable = BaseEntry.ExecuteDataTable("SELECT BeginAddress, EndAddress, ProfileID FROM DiscoveryProfileSearchRanges WHERE ProfileID = @ProfileID", new SqlParameter("@ProfileID", profileID));
			ICollection<DiscoveryProfileSearchRangeEntry> result = new List<DiscoveryProfileSearchRangeEntry>();
			// A null table yields an empty collection rather than null.
			if (dataTable == null)
			{
				return result;
			}
			foreach (DataRow row in dataTable.Rows)
			{
				DiscoveryProfileSearchRangeEntry discoveryProfileSearchRangeEntry = new DiscoveryProfileSearchRangeEntry();
				discoveryProfileSearchRangeEntry.UpdateData(row);
				result.Add(discoveryProfileSearchRangeEntry);
			}
			return result;
		}

		[Obsolete("This method belongs to old discovery process. Used by migration process.", true)]
		public static DiscoveryProfileSearchRangeEntry Insert(string startAddr, string endAddr, int profileID)
		{
			if (startAddr == null)
			{
				throw new ArgumentNullException("startaddr");
			}
			if (!IPAddress.TryParse(startAddr, out IPAddress _))
			{
				throw new ArgumentException("Value could not be parsed as an IP Address.", "startaddr");
			}
			if (endAddr == null)
			{
				throw new ArgumentNullException("endaddr");
			}
			if (!IPAddress.TryParse(endAddr, out IPAddress _))
			{
				throw new ArgumentException("Value could not be parsed as an IP Address.", "endaddr");
			}
			int num = BaseEntry.ExecuteNonQuery("INSERT INTO DiscoveryProfileSearchRanges (BeginAddress, EndAddress, ProfileID) VALUES (@Begin, @End, @ProfileID)", new SqlParameter("@Begin", startAddr), new SqlParameter("@End", endAddr), new SqlParameter("@ProfileID", profileID));
			// If no row was affected the result is null. Otherwise the entry is built from the
			// arguments without reading the row back.
			if (num == 0)
			{
				return null;
			}
			return new DiscoveryProfileSearchRangeEntry
			{
				ProfileID = profileID,
				StartAddress = startAddr,
				EndAddress = endAddr
			};
		}

		[Obsolete("This method belongs to old discovery process. Used by migration process.", true)]
		public bool Delete()
		{
			// Removes every row that matches the triple and returns true if at least one was
			// removed.
			int num = BaseEntry.ExecuteNonQuery("DELETE FROM DiscoveryProfileSearchRanges WHERE BeginAddress = @Start AND EndAddress = @End AND ProfileID = @ProfileID", new SqlParameter("@Start", StartAddress), new SqlParameter("@End", EndAddress), new SqlParameter("@ProfileID", ProfileID));
			return num > 0;
		}

		protected override void UpdateData(DataRow dbData)
		{
			if (dbData == null)
			{
				throw new ArgumentNullException("dbData");
			}
			// The direct casts require all three columns to be non-null.
			StartAddress = (string)dbData["BeginAddress"];
			EndAddress = (string)dbData["EndAddress"];
			ProfileID = (int)dbData["ProfileID"];
		}
	}
}
