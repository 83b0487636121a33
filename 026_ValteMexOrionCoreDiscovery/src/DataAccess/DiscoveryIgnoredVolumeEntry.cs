/*
 * Reads, inserts and deletes rows of DiscoveryIgnoredVolumes, each keyed by a parent ignored node
 * and a description, and keeps the IgnoredVolumeID column of DiscoveredVolumes in step with them.
 * Insert and DeleteByID each run on their own connection and transaction, calling
 * DiscoveryIgnoredNodeEntry inside it so parent node changes commit together with the volume row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;


namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	public class DiscoveryIgnoredVolumeEntry : BaseEntry
	{
		#region Constructors

		private DiscoveryIgnoredVolumeEntry()
		{
			ID = 0;
			IgnoredNodeID = 0;
			Description = string.Empty;
			Type = 0;
			DateAdded = DateTime.MinValue;
		}
		#endregion

		#region Public enums, constants and static methods

		/// <summary>
		/// Returns null when no table comes back and throws ResultCountException when more than one
		/// row has the ID.
		/// </summary>
		public static DiscoveryIgnoredVolumeEntry GetIgnoredVolumeEntry(int id)
		{
			DataTable dataTable =
				ExecuteDataTable(
					"SELECT ID, IgnoredNodeID, Description, Type, DateAdded FROM DiscoveryIgnoredVolumes " +
					" WHERE ID = @ID", new SqlParameter("@ID", id));
			if (dataTable == null)
				return null;
			if (dataTable.Rows.Count > 1)
				throw new ResultCountException(1, dataTable.Rows.Count);

			DiscoveryIgnoredVolumeEntry volumeEntry = new DiscoveryIgnoredVolumeEntry();
			volumeEntry.UpdateData(dataTable.Rows[0]);
			return volumeEntry;
		}

        public static ICollection<DiscoveryIgnoredVolumeEntry> GetIgnoredVolumesListByNodeID(int ignoredNodeID)
        {
            DataTable dataTable =
                ExecuteDataTable(
                    "SELECT ID, IgnoredNodeID, Description, Type, DateAdded FROM DiscoveryIgnoredVolumes " +
                    " WHERE IgnoredNodeID = @IgnoredNodeID", new SqlParameter("@IgnoredNodeID", ignoredNodeID));
            return GetListOfVolumesFromDataTable(dataTable);
        }


        private const string baseSqlQuery = "SELECT ID, IgnoredNodeID, Description, Type, DateAdded FROM DiscoveryIgnoredVolumes ";

		public static ICollection<DiscoveryIgnoredVolumeEntry> GetIgnoredVolumesList()
		{

            DataTable dataTable =
                ExecuteDataTable(baseSqlQuery);
            return GetListOfVolumesFromDataTable(dataTable);
		}

		/// <summary>
		/// Returns true only when a new row was created. The ignored node for the engine, address
		/// and caption is inserted or found first on the shared transaction. A volume counts as
		/// already ignored when its node ID and Description both match; otherwise the new row is
		/// inserted and each DiscoveredVolumes row with the same VolumeDescription, on a discovered
		/// node tied to that ignored node, takes the new ID. Discovered rows are paired through a
		/// ProfileID|NodeID text key, such as '5|42' for profile 5 node 42.
		/// </summary>
		public static bool Insert(int engineID, string nodeIPAddress, string nodeCaption,
			string volumeDescription, int volumeType)
		{
			DateTime ignoredDate = DateTime.Now;

			using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
			using (SqlTransaction transaction = connection.BeginTransaction())
			{
				int ignoredNodeID = DiscoveryIgnoredNodeEntry.Insert(engineID, nodeIPAddress, nodeCaption, false, connection, transaction);

                object newId = ExecuteScalar(connection, transaction, 
@"
IF NOT EXISTS (SELECT * FROM DiscoveryIgnoredVolumes WHERE IgnoredNodeID = @IgnoredNodeID AND Description = @Description)
BEGIN
    INSERT INTO DiscoveryIgnoredVolumes (IgnoredNodeID, Description, Type, DateAdded) VALUES (@IgnoredNodeID, @Description, @Type, @DateAdded)
    
    UPDATE DiscoveredVolumes SET IgnoredVolumeID=@@IDENTITY 
    WHERE CONVERT(VARCHAR,ProfileID)+'|'+CONVERT(VARCHAR,DiscoveredNodeID) IN (SELECT CONVERT(VARCHAR,ProfileID)+'|'+CONVERT(VARCHAR,NodeID) FROM DiscoveredNodes WHERE IgnoredNodeID=@IgnoredNodeID) AND 
          VolumeDescription=@Description

    SELECT @@IDENTITY
END
ELSE 
    SELECT NULL
",
					new SqlParameter("@IgnoredNodeID", ignoredNodeID),
					new SqlParameter("@Description", volumeDescription),
					new SqlParameter("@Type", volumeType),
					new SqlParameter("@DateAdded", ignoredDate));
			    // Runs even when nothing new was inserted, keeping any parent node created above;
			    // the NULL select then arrives as DBNull and yields false.
			    transaction.Commit();
			    return !(newId is DBNull);
			}
		}

        public static bool DeleteByID(int ignoredVolumeID)
        {
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (SqlTransaction transaction = connection.BeginTransaction())
            {
                // The UPDATE returns no result set, so the scalar is the IgnoredNodeID selected
                // before the DELETE; an unknown ID yields no int, skips node cleanup and returns
                // false.
                object ignoredNodeIDValue = ExecuteScalar(
                    connection, 
                    transaction,
                    @"
                                                         UPDATE DiscoveredVolumes SET IgnoredVolumeID = NULL WHERE IgnoredVolumeID = @ID
                                                         SELECT IgnoredNodeID FROM DiscoveryIgnoredVolumes WHERE ID = @ID
                                                         DELETE FROM DiscoveryIgnoredVolumes WHERE ID = @ID",
                                                     new SqlParameter("@ID", ignoredVolumeID));
                if (ignoredNodeIDValue is int)
                {
                    // Same transaction as the delete, so the parent node cleanup commits or rolls
                    // back with it.
                    DiscoveryIgnoredNodeEntry.DeleteIfNoChildren((int) ignoredNodeIDValue, connection, transaction);
                }
                transaction.Commit();

                return ignoredNodeIDValue is int;
            }

        }



		/// <summary>
		/// Deletes by this entry's ID through DeleteByID, with the same parent node cleanup and
		/// result.
		/// </summary>
		public bool Delete()
		{
			return DeleteByID(ID);
		}

		#endregion

		#region Public properties

		public int ID { get; private set; }
		public int IgnoredNodeID { get; private set; }
		public string Description { get; private set; }
		public int Type { get; private set; }
		public DateTime DateAdded { get; private set; }

		#endregion

		#region Private / protected methods

		protected override void UpdateData(DataRow dbData)
		{
			// Every column is cast directly, so a DBNull value throws InvalidCastException.
			if (dbData == null) throw new ArgumentNullException("dbData");

			ID = (int) dbData["ID"];
			IgnoredNodeID = (int) dbData["IgnoredNodeID"];
			Description = (string) dbData["Description"];
			Type = (int) dbData["Type"];
			DateAdded = (DateTime) dbData["DateAdded"];
		}

		private static ICollection<DiscoveryIgnoredVolumeEntry> GetListOfVolumesFromDataTable(DataTable dataTable)
		{
			ICollection<DiscoveryIgnoredVolumeEntry> volumeEntries = new List<DiscoveryIgnoredVolumeEntry>();
			// A null table yields an empty list, never null.
			if (dataTable == null) return volumeEntries;

			foreach (DataRow row in dataTable.Rows)
			{
				DiscoveryIgnoredVolumeEntry newVolume = new DiscoveryIgnoredVolumeEntry();
				newVolume.UpdateData(row);
				volumeEntries.Add(newVolume);
			}

			return volumeEntries;
		}

		#endregion


	}
}
