/*
 * Reads, inserts and deletes rows of DiscoveryIgnoredInterfaces, each tied to a parent ignored
 * node and mirrored onto matching DiscoveredInterfaces rows through their IgnoredInterfaceID
 * column. Reads go through ExecuteDataTable, and UpdateData fills the private-set properties from
 * one row. Insert and DeleteByID each open their own connection and transaction and call
 * DiscoveryIgnoredNodeEntry inside it, so parent node changes commit as one unit with the
 * interface row. Instances come only from the static methods, since the constructor is private.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;



namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	public class DiscoveryIgnoredInterfaceEntry : BaseEntry
	{
		#region Constructors

		private DiscoveryIgnoredInterfaceEntry()
		{
			ID = 0;
			IgnoredNodeID = 0;
			PhysicalAddress = string.Empty;
			Description = string.Empty;
			Caption = string.Empty;
			Type = 0;
			IfxName = string.Empty;
			DateAdded = DateTime.MinValue;
		}

		#endregion

		#region Public enums, constants and static methods

		/// <summary>
		/// Returns null when ExecuteDataTable gives no table, and throws ResultCountException when
		/// the ID matches more than one row; otherwise the first row fills a new entry.
		/// </summary>
		public static DiscoveryIgnoredInterfaceEntry GetIgnoredInterfaceEntry(int id)
		{
			DataTable dataTable =
				ExecuteDataTable(
					"SELECT ID, IgnoredNodeID, PhysicalAddress, Description, Caption, Type, IfxName, DateAdded " +
					" FROM DiscoveryIgnoredInterfaces " +
					" WHERE ID = @ID", new SqlParameter("@ID", id));
			if (dataTable == null)
				return null;
			if (dataTable.Rows.Count > 1)
				throw new ResultCountException(1, dataTable.Rows.Count);

			DiscoveryIgnoredInterfaceEntry interfaceEntry = new DiscoveryIgnoredInterfaceEntry();
			interfaceEntry.UpdateData(dataTable.Rows[0]);
			return interfaceEntry;
		}

        public static ICollection<DiscoveryIgnoredInterfaceEntry> GetIgnoredInterfacesListByNodeID(int ignoredNodeID)
        {
            DataTable dataTable =
                ExecuteDataTable(
                    "SELECT ID, IgnoredNodeID, PhysicalAddress, Description, Caption, Type, IfxName, DateAdded " +
                    " FROM DiscoveryIgnoredInterfaces " +
                    " WHERE IgnoredNodeID = @IgnoredNodeID", new SqlParameter("@IgnoredNodeID", ignoredNodeID));
            return GetListOfInterfacesFromDataTable(dataTable);
        }


		private const string baseSqlQuery = "SELECT ID, IgnoredNodeID, PhysicalAddress, Description, Caption, Type, IfxName, DateAdded " +
			" FROM DiscoveryIgnoredInterfaces ";
		public static ICollection<DiscoveryIgnoredInterfaceEntry> GetIgnoredInterfacesList()
		{
			DataTable dataTable = ExecuteDataTable(baseSqlQuery);
			return GetListOfInterfacesFromDataTable(dataTable);
		}

		/// <summary>
		/// Returns true only when a new ignored interface row was created. The parent ignored node
		/// is inserted or found first, on the same transaction, and its ID keys the new row. The
		/// batch inserts only when no row matches
		/// DiscoveryInterfaceCompare.SqlIgnoredInterfaceWhere, then points matching
		/// DiscoveredInterfaces rows of the discovered nodes tied to that ignored node at the new
		/// ID. Rows are paired by a ProfileID|NodeID text key, so profile 3 node 17 becomes '3|17'.
		/// An existing match selects NULL, which arrives as DBNull and gives false.
		/// </summary>
		public static bool Insert(int engineID, string nodeIPAddress, string nodeCaption, string interfacePhysicalAddress,
			string interfaceDescription, string interfaceCaption, int interfaceType, string interfaceIfxName)
		{
			DateTime ignoredDate = DateTime.Now;

			using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
			using (SqlTransaction transaction = connection.BeginTransaction())
			{
				int ignoredNodeID = DiscoveryIgnoredNodeEntry.Insert(engineID, nodeIPAddress, nodeCaption, false, connection, transaction);

			    object newId = ExecuteScalar(connection, transaction, 
@"
IF NOT EXISTS (SELECT * FROM DiscoveryIgnoredInterfaces WHERE " + DiscoveryInterfaceCompare.SqlIgnoredInterfaceWhere + @")
BEGIN
    INSERT INTO DiscoveryIgnoredInterfaces (IgnoredNodeID, PhysicalAddress, Description, Caption, Type, IfxName, DateAdded) VALUES (@IgnoredNodeID, @PhysicalAddress, @Description, @Caption, @Type, @IfxName, @DateAdded)
    
    UPDATE DiscoveredInterfaces SET IgnoredInterfaceID=@@IDENTITY 
    WHERE CONVERT(VARCHAR,ProfileID)+'|'+CONVERT(VARCHAR,DiscoveredNodeID) IN (SELECT CONVERT(VARCHAR,ProfileID)+'|'+CONVERT(VARCHAR,NodeID) FROM DiscoveredNodes WHERE IgnoredNodeID=@IgnoredNodeID) AND 
          " + DiscoveryInterfaceCompare.SqlDiscoveryInterfacesAddIgnored + @"

    SELECT @@IDENTITY
END
ELSE 
    SELECT NULL
",
					new SqlParameter("@IgnoredNodeID", ignoredNodeID),
					new SqlParameter("@PhysicalAddress", interfacePhysicalAddress),
					new SqlParameter("@Description", interfaceDescription),
                    new SqlParameter("@Caption", interfaceCaption),
					new SqlParameter("@Type", interfaceType),
					new SqlParameter("@IfxName", interfaceIfxName),
					new SqlParameter("@DateAdded", ignoredDate));
                // Commits in both outcomes, so the parent node written above is kept even when the
                // interface was already ignored.
                transaction.Commit();
                return !(newId is DBNull);
			}
		}

        public static bool DeleteByID(int ignoredInterfaceID)
        {
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (SqlTransaction transaction = connection.BeginTransaction())
            {
                // ExecuteScalar returns the first value of the first result set; the UPDATE yields
                // none, so that value is the IgnoredNodeID read before the DELETE runs. Links are
                // cleared first so no discovered interface keeps pointing at the removed row.
                object ignoredNodeIDValue = ExecuteScalar(connection, transaction,
                                                     @"
                                                         UPDATE DiscoveredInterfaces SET IgnoredInterfaceID = NULL WHERE IgnoredInterfaceID = @ID
                                                         SELECT IgnoredNodeID FROM DiscoveryIgnoredInterfaces WHERE ID = @ID                                                         
                                                         DELETE FROM DiscoveryIgnoredInterfaces WHERE ID = @ID",
                                                     new SqlParameter("@ID", ignoredInterfaceID));
                // An unknown ID selects no row, so the value is not an int; then no node cleanup
                // runs and false is returned.
                if (ignoredNodeIDValue is int)
                {
                    // Hands the parent node to DeleteIfNoChildren on the same transaction, so its
                    // outcome commits together with the interface delete.
                    DiscoveryIgnoredNodeEntry.DeleteIfNoChildren((int)ignoredNodeIDValue, connection, transaction);
                }
                transaction.Commit();

                return ignoredNodeIDValue is int;
            }
        }

		public bool Delete()
		{
			return DeleteByID(ID);
		}

		#endregion

		#region Public properties

		public int ID { get; private set; }
		public int IgnoredNodeID { get; private set; }
		public string PhysicalAddress { get; private set; }
		public string Description { get; private set; }
		public string Caption { get; private set; }
		public int Type { get; private set; }
		public string IfxName { get; private set; }
		public DateTime DateAdded { get; private set; }

		#endregion

		#region Private / protected methods

		protected override void UpdateData(DataRow dbData)
		{
			// Each column is cast directly, so a DBNull in any of them throws
			// InvalidCastException.
			if (dbData == null) throw new ArgumentNullException("dbData");

			ID = (int) dbData["ID"];
			IgnoredNodeID = (int) dbData["IgnoredNodeID"];
			PhysicalAddress = (string) dbData["PhysicalAddress"];
			Description = (string) dbData["Description"];
			Caption = (string) dbData["Caption"];
			Type = (int) dbData["Type"];
			IfxName = (string) dbData["IfxName"];
			DateAdded = (DateTime) dbData["DateAdded"];
		}

		private static ICollection<DiscoveryIgnoredInterfaceEntry> GetListOfInterfacesFromDataTable(DataTable dataTable)
		{
			ICollection<DiscoveryIgnoredInterfaceEntry> interfaceEntries = new List<DiscoveryIgnoredInterfaceEntry>();
			// A null table gives an empty list rather than null, so callers can iterate the result
			// directly.
			if (dataTable == null) return interfaceEntries;

			foreach (DataRow row in dataTable.Rows)
			{
				DiscoveryIgnoredInterfaceEntry newInterface = new DiscoveryIgnoredInterfaceEntry();
				newInterface.UpdateData(row);
				interfaceEntries.Add(newInterface);
			}

			return interfaceEntries;
		}

		#endregion


	}
}
