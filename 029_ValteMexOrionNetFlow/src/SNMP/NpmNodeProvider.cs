/*
 * Reads node and polling-engine details directly from the database using parameterized SQL.
 * GetNode fills a Node with the address, engine, SNMP version, port and read-only credential
 * settings, and maps the stored auth and privacy method strings to enum values.
 * GetLegacyEngineName returns the server name of an engine.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;
using SnmpVersion = ValteMex.Orion.Core.Common.Models.SNMPVersion;
using SnmpV3AuthType = ValteMex.Orion.Core.Common.Models.SNMPv3AuthType;
using SnmpV3PrivacyType = ValteMex.Orion.Core.Common.Models.SNMPv3PrivacyType;

namespace ValteMex.Orion.NetFlow.SNMP
{
    using Node = ValteMex.Orion.Core.Common.Models.Node;
	internal class NpmNodeProvider : INpmNodeProvider
	{
		private static readonly Log Log = new Log();

		public Node GetNode(int nodeId)
		{
			const string commandText = "SELECT * FROM dbo.Nodes WHERE NodeID=@NodeID";
			// The Node is created before the query runs, so a missing node yields a default Node
			// rather than null.
			Node node = new Node();
			using (SqlCommand command = SqlHelper.GetTextCommand(commandText))
			{
				command.Parameters.AddWithValue("@NodeID", nodeId);
				using (IDataReader reader = SqlHelper.ExecuteReader(command))
				{
					if (reader.Read())
					{
						node.ID = DatabaseFunctions.GetInt32(reader, "NodeID");
						node.IpAddress = DatabaseFunctions.GetString(reader, "IP_Address");
						node.EngineID = DatabaseFunctions.GetInt32(reader, "EngineID");

						Byte snmpVersion = DatabaseFunctions.GetByte(reader, "SNMPVersion");
						// A stored value of zero leaves the Node's default SNMP version in place
						// instead of being cast.
						if (snmpVersion != 0)
						{
							node.SNMPVersion = (SnmpVersion)snmpVersion;
						}
						uint result;
						// If the stored port is not a valid unsigned number, TryParse sets result
						// to 0, and 0 becomes the port.
						uint.TryParse(DatabaseFunctions.GetString(reader, "AgentPort"), out result);
						node.SNMPPort = result;

						node.ReadOnlyCredentials.CommunityString = DatabaseFunctions.GetString(reader,"Community");
						// Only the context is trimmed; the other credential strings are kept
						// exactly as stored.
						node.ReadOnlyCredentials.SnmpV3Context = DatabaseFunctions.GetString(reader, "SNMPV3Context").Trim();
						node.ReadOnlyCredentials.SNMPv3UserName = DatabaseFunctions.GetString(reader, "SNMPV3Username");
						node.ReadOnlyCredentials.SNMPv3AuthPassword = DatabaseFunctions.GetString(reader, "SNMPV3AuthKey");
						node.ReadOnlyCredentials.SNMPv3PrivacyPassword = DatabaseFunctions.GetString(reader, "SNMPV3PrivKey");
						node.ReadOnlyCredentials.SNMPv3AuthType = MapSnmpV3AuthType(DatabaseFunctions.GetString(reader, "SNMPV3AuthMethod"));
						node.ReadOnlyCredentials.SNMPv3PrivacyType = MapSnmpV3PrivacyType(DatabaseFunctions.GetString(reader, "SNMPV3PrivMethod"));
						node.ReadOnlyCredentials.SNMPV3PrivKeyIsPwd = DatabaseFunctions.GetBoolean(reader, "SNTLI7IrazCemJoJxn");
						node.ReadOnlyCredentials.SNMPV3AuthKeyIsPwd = DatabaseFunctions.GetBoolean(reader, "SNWUG2OwduUdsDcSpc");

						node.ObjectSubType = DatabaseFunctions.GetString(reader, "ObjectSubType");
						node.SNMPV2Only = DatabaseFunctions.GetBoolean(reader, "SNMPV2Only");
					}
				}
			}
			return node;
		}

		public string GetLegacyEngineName(int engineId)
		{
			const string commandText = "SELECT ServerName FROM Engines WHERE EngineID=@EngineID";
			// Stays null when no engine row matches the ID.
			string serverName = null;
			using (SqlCommand command = SqlHelper.GetTextCommand(commandText))
			{
				command.Parameters.AddWithValue("@EngineID", engineId);
				using (IDataReader reader = SqlHelper.ExecuteReader(command))
				{
					if (reader.Read())
					{
						serverName = reader.GetString(0);
					}
				}
			}
			return serverName;
		}

		private SnmpV3AuthType MapSnmpV3AuthType(string authType)
		{
			// The comparison ignores case: for example, "sha" and "SHA1" both map to SHA1, and any
			// unrecognized text maps to None.
			switch (authType.ToUpperInvariant())
			{
				case "MD5":
					return SnmpV3AuthType.MD5;
				case "SHA":
				case "SHA1":
					return SnmpV3AuthType.SHA1;
				default:
					return SnmpV3AuthType.None;
			}
		}

		private SnmpV3PrivacyType MapSnmpV3PrivacyType(string privacyType)
		{
			// This comparison also ignores case. Only DES56 and AES128 are recognized, and any
			// other text gives None.
			switch (privacyType.ToUpperInvariant())
			{
				case "DES56":
					return SnmpV3PrivacyType.DES56;
				case "AES128":
					return SnmpV3PrivacyType.AES128;
				default:
					return SnmpV3PrivacyType.None;
			}
		}

		protected void HandleNpmBusinessLayerException(Exception ex)
		{
			// Logs the exception at error level and does not rethrow it.
			Log.Error("NPMBusinessLayer invoked exception", ex);
		}
	}
}
