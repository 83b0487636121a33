/*
 * Reads and changes rows of the TransportProtocols table. GetData maps every row, sorted by
 * ProtocolName, into an ItemProtocol list, and SelectedCount counts the rows whose Enabled flag is
 * set. Enable and Disable set that flag for one ProtocolID and then store the current time under
 * the LastTransportProtocolsUpdate global setting. Each method opens its own connection through
 * DatabaseFunctions and disposes it before returning, so calls share no state apart from that
 * setting.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using ValteMex.Orion.Common;
using ValteMex.Netflow.Common;

namespace ValteMex.Netflow.DAL
{
	/// <summary>
	/// Plain row holder filled by GetData; name and description start as empty strings rather than
	/// null until a reader assigns them.
	/// </summary>
	public class ItemProtocol
	{
		private string protocolName = String.Empty;
		private string protocolDesc = String.Empty;		

		private byte protocolID;
		public byte ProtocolID
		{
			get { return protocolID; }
			set { protocolID = value; }
		}

		public string ProtocolName
		{
			get { return protocolName; }
			set { protocolName = value; }
		}

		public string ProtocolDesc
		{
			get { return protocolDesc; }
			set { protocolDesc = value; }
		}

		private bool enabled;
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
	}

	public class TransportProtocolsDAL
	{
	    /// <summary>
	    /// Global setting key that Enable and Disable write after every update; the value stored is
	    /// DateTime.Now formatted with the current culture.
	    /// </summary>
	    private const string lastTransportProtocolsUpdate = "LastTransportProtocolsUpdate";

	    public static List<ItemProtocol> GetData()
		{
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (SqlCommand cmd = new SqlCommand())
			{

                cmd.Connection = connection;

				cmd.CommandText =
                    @" SELECT ALL ProtocolID, ProtocolName, ProtocolDesc,Enabled
		                                 FROM TransportProtocols ORDER BY ProtocolName ";


                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // An empty table is treated as an error rather than returned as an empty list,
                    // so a caller gets either at least one item or an exception.
                    if (reader.HasRows)
                    {
                        List<ItemProtocol> items = new List<ItemProtocol>();
                        while (reader.Read())
                        {
                            ItemProtocol item = new ItemProtocol();
                            // These casts unbox directly, so the columns must come back as
                            // tinyint, non-null strings and bit; a NULL ProtocolName or
                            // ProtocolDesc arrives as DBNull and makes the string cast throw
                            // InvalidCastException.
                            item.ProtocolID = (byte) reader["ProtocolID"];
                            item.ProtocolName = (string) reader["ProtocolName"];
                            item.ProtocolDesc = (string) reader["ProtocolDesc"];
                            item.Enabled = (bool) reader["Enabled"];
                            items.Add(item);
                        }
                        return items;
                    }
                    else
                        throw new Exception("No TransportProtocols records found.");
                }
			}
		}

		public static int SelectedCount()
		{
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (SqlCommand cmd = new SqlCommand())
			{

                cmd.Connection = connection;

				// count(*) yields an SQL int, which matches the (int) cast used when the row is
				// read.
				cmd.CommandText = " SELECT count(*) AS Num FROM TransportProtocols WHERE Enabled = 1";
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        return (int) reader["Num"];
                    }

                    return 0;
                }
			}
		}

		public static void Enable(int protocolNumber)
		{
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (SqlCommand cmd = new SqlCommand())
            {

				cmd.Connection = connection;

				cmd.CommandText = "UPDATE TransportProtocols SET Enabled=1 WHERE ProtocolID=@Protocol";
				// An unknown ProtocolID updates zero rows without any error, and the timestamp
				// below is still written.
				cmd.Parameters.AddWithValue("@Protocol", protocolNumber);
				cmd.ExecuteNonQuery();

			}
			// This runs only after the connection has been disposed and ExecuteNonQuery has
			// returned without throwing, so a failed update leaves the setting untouched.
			GlobalSettingsDAL.SetData(lastTransportProtocolsUpdate, DateTime.Now.ToString(), "string");
		}

		public static void Disable(int protocolNumber)
		{
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            using (SqlCommand cmd = new SqlCommand())
            {

				cmd.Connection = connection;

				cmd.CommandText = "UPDATE TransportProtocols SET Enabled=0 WHERE ProtocolID=@Protocol";
				cmd.Parameters.AddWithValue("@Protocol", protocolNumber);
				cmd.ExecuteNonQuery();

			}
			// Same order as Enable: the timestamp is stored only after the update succeeds, even
			// when no row matched.
			GlobalSettingsDAL.SetData(lastTransportProtocolsUpdate, DateTime.Now.ToString(), "string");
		}
	}
}
