/*
 * Reads and writes flow engine rows and NetFlow global settings through SqlHelper, using stored
 * procedures and plain SQL. The static methods do the work, and the explicit IFlowEnginesDAL
 * members forward to them so callers such as BusinessLayerFactory can use the class through the
 * interface. Registering an engine inserts its row and then runs the compression-engine reset with
 * the same host. Last-update timestamps are written as database-formatted text by one group of
 * methods and parsed back by another. Two cache-expiry settings are read once and kept in static
 * fields.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;
using System.Runtime.Serialization;

namespace ValteMex.Orion.NetFlow
{
	/// <summary>
	/// This class is an implementation for IFlowEnginesDAL interface
	/// </summary>
	internal class FlowEnginesDAL : IFlowEnginesDAL
	{

		private static readonly Log _log = new Log();

		#region IFlowEnginesDAL Members

		public static void UpdateKeepAlive(string hostName, int businessLayerPort)
		{
			using (_log.Block("UpdateKeepAlive"))
			{
				// The host name is sent exactly as given, without the upper-casing that
				// InsertEngine applies.
				string sql = "EXEC dbo.swsp_FlowEnginesUpdKeepAlive @ServerName, @BusinessLayerPort";
				using (var cmd = SqlHelper.GetTextCommand(sql))
				{
					cmd.Parameters.Add("@ServerName", SqlDbType.VarChar, 50).Value = hostName;
					cmd.Parameters.Add("@BusinessLayerPort", SqlDbType.Int).Value = businessLayerPort;
					SqlHelper.ExecuteNonQuery(cmd);
				}
			}
		}

		public static void InsertEngine(string hostName, String netFlowPort, int businessLayerPort, 
		                                               TimeSpan compressionEngineTimeout)
		{
			string sql = "EXEC dbo.swsp_FlowEnginesInsEngine @ServerName, @NetFlowPort, @BusinessLayerPort";
			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				// The stored name is upper-cased, matching the upper-cased name used for the
				// compression engine.
				cmd.Parameters.Add("@ServerName", SqlDbType.VarChar, 50).Value = hostName.ToUpperInvariant();
				cmd.Parameters.Add("@NetFlowPort", SqlDbType.VarChar, 2000).Value = netFlowPort;
				cmd.Parameters.Add("@BusinessLayerPort", SqlDbType.Int).Value = businessLayerPort;
				SqlHelper.ExecuteNonQuery(cmd);
			}
			// This runs only after the insert succeeds, because an exception from ExecuteNonQuery
			// leaves the method first.
			ResetCompressionEngineIfNotResponding(compressionEngineTimeout, hostName);
		}
		
		public static void ResetCompressionEngineIfNotResponding(TimeSpan compressionEngineTimeout, string hostName)
		{
			string sql = "EXEC dbo.swsp_FlowEnginesResetCompressionEngine @TimeoutInSeconds,@NewCompressionEngine";
			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				// The timeout is sent as whole seconds, e.g. a two-minute TimeSpan becomes 120.
				cmd.Parameters.Add("@TimeoutInSeconds", SqlDbType.Int).Value = compressionEngineTimeout.TotalSeconds;
				cmd.Parameters.Add("@NewCompressionEngine", SqlDbType.VarChar, 50).Value = hostName.ToUpperInvariant();
				SqlHelper.ExecuteNonQuery(cmd);
			}
		}
		
		public static void SetCompressionEngine(string hostName)
		{
			// Unlike the reset procedure, this writes the global setting directly, whether or not
			// the current engine responds.
			string sql = @"exec swsp_netflowSetGlobalSetting 'CompressionEngineName', @NewCompressionEngine";
			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				cmd.Parameters.Add("@NewCompressionEngine", SqlDbType.VarChar, 50).Value = hostName.ToUpperInvariant();
				SqlHelper.ExecuteNonQuery(cmd);
			}
		}

		public static string GetMainEngine()
		{
			string sql = "select ServerName from dbo.Engines WHERE ServerType='Primary'";
			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				// ExecuteScalar takes the first column of the first row, so if several rows are
				// 'Primary', the first one returned is used.
				return SqlHelper.ExecuteScalar(cmd).ToString();
			}
		}

		public static string GetCompressionEngine()
		{
			// An empty string comes back when the setting is absent, which
			// IsHostTheCompressionEngine then matches only against an empty host name.
			return GlobalSettingsDAL.GetGlobalSetting("CompressionEngineName", String.Empty);
		}

		public static bool IsHostTheCompressionEngine(string hostName)
		{
			string compressionEngine = GetCompressionEngine();
			// The comparison ignores case, so a stored upper-case name matches a host name in any
			// casing.
			return String.Compare(hostName, compressionEngine, StringComparison.InvariantCultureIgnoreCase) == 0;
		}

		public static ISettingsDictionary FindEngineSettings(string hostName)
		{
			var result = new SettingsDictionary(GlobalSettingsDAL.DefaultGetNetflowGlobalSettingDefautlValue);
			string sql = "EXEC dbo.swsp_NetFlowGlobalSettingsFind @ServerName";
			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				cmd.Parameters.Add("@ServerName", SqlDbType.VarChar).Value = hostName;
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					// Only the first row is read. A null column leaves its key out, so the Count
					// test below sees zero when there is no row or all three columns are null.
					if (reader.Read())
					{
						if (!reader.IsDBNull(0))
						{
							result.Add("NetFlowReceiverServiceKeepAlive", DatabaseFunctions.GetDateTime(reader, 0));
						}
						if (!reader.IsDBNull(1))
						{
							result.Add("NetFlowPort", DatabaseFunctions.GetString(reader, 1));
						}
						if (!reader.IsDBNull(2))
						{
							result.Add("BusinessLayerPort", DatabaseFunctions.GetInt32(reader, 2));
						}
						
					}
				}
			}
			// If there's no record in the Engines table for the given hostName, 
			// the empty settings are returned
			if (result.Count == 0)
			{
				return result;
			}
			// Global settings fill in every key the engine row did not supply.
			sql = "select KeyName, Value from NetFlowGlobalSettings";
			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						string key = DatabaseFunctions.GetString(reader, 0);
						string value = DatabaseFunctions.GetString(reader, 1);
						
						// Do not override the values returned by the "find" query.
						if (!result.ContainsKey(key))
						{
							// For example, if the find query gave NetFlowPort, a NetFlowPort row
							// here is skipped and the engine's value stays.
							result.Add(key, value);
						}
					}
				}
			}
			return result;
		}

		public static void UpdateLastIPAddressGroup()
		{
			// Style 120 turns the database server's current time into 'yyyy-mm-dd hh:mi:ss' text,
			// which LastIPAddressGroupUpdate later parses back.
			string sql =
				@"declare @CurDate varchar(255)
                             select @CurDate = convert( varchar(255), GetDate(), 120 )
                             exec swsp_netflowSetGlobalSetting 'LastIPAddressGroupUpdate', @CurDate";
			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				SqlHelper.ExecuteNonQuery(cmd);
				_log.Debug("The LastIPAddressGroupUpdate is NULL and was UPDATED in the Global Settings table");
			}
		}

		public static void UpdateLastToS()
		{
			string sql =
				@"declare @CurDate varchar(255)
                             select @CurDate = convert( varchar(255), GetDate(), 120 )
                             exec swsp_netflowSetGlobalSetting 'LastToSUpdate', @CurDate";
			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				SqlHelper.ExecuteNonQuery(cmd);
				_log.Debug("The LastToSUpdate is NULL and was UPDATED in the Global Settings table");
			}
		}

        public static void UpdateLastMonitoredProtocols()
        {
            string sql =
                @"declare @CurDate varchar(255)
                             select @CurDate = convert( varchar(255), GetDate(), 120 )
                             exec swsp_netflowSetGlobalSetting 'LastTransportProtocolsUpdate', @CurDate";
            using (var cmd = SqlHelper.GetTextCommand(sql))
            {
                SqlHelper.ExecuteNonQuery(cmd);
                _log.Debug("The LastTransportProtocolsUpdate is NULL and was UPDATED in the Global Settings table");
            }
        }
        
		public static DateTime LastIPAddressGroupUpdate(string hostName)
		{
			string value;
			if (!GlobalSettingsDAL.TryGetGlobalSetting("LastIPAddressGroupUpdate", out value))
			{
				// A missing setting throws. A value that fails to parse returns DateTime.MinValue
				// instead.
				throw new LastUpdateNotFoundException();
			}
			DateTime result;
			DateTime.TryParse(value, out result);
			return result;
		}

		public static DateTime LastToSUpdate(string hostName)
		{
			string value;
			if (!GlobalSettingsDAL.TryGetGlobalSetting("LastToSUpdate", out value))
			{
				throw new LastUpdateNotFoundException();
			}
			DateTime result;
			DateTime.TryParse(value, out result);
			return result;
		}

        public static DateTime LastTransportProtocolsUpdate(string hostName)
        {
            string value;
            if (!GlobalSettingsDAL.TryGetGlobalSetting("LastTransportProtocolsUpdate", out value))
            {
                throw new LastUpdateNotFoundException();
            }
            DateTime result;
            DateTime.TryParse(value, out result);
            return result;
        }
       
		private static int? _CacheExpirationDays;
		public static int CacheExpirationDays
		{
			get
			{
				// The first read loads the value from the database and keeps it for the rest of
				// the process, so later changes to the setting are not picked up.
				if (!_CacheExpirationDays.HasValue)
				{
					_CacheExpirationDays = Convert.ToInt32(ValteMex.Netflow.Common.GlobalSettingsDAL.GetGlobalSetting("CacheExpirationDays"));
					
				}
				return _CacheExpirationDays.Value;
			}
		}

		private static int? _CacheExpirationDaysNotResolved;
		public static int CacheExpirationDaysNotResolved
		{
			get
			{
				if (!_CacheExpirationDaysNotResolved.HasValue)
				{
					// This is cached independently of CacheExpirationDays, with the same load-once
					// behaviour.
					_CacheExpirationDaysNotResolved = Convert.ToInt32( ValteMex.Netflow.Common.GlobalSettingsDAL.GetGlobalSetting("CacheExpirationDaysNotResolved") );
					
				}
				return _CacheExpirationDaysNotResolved.Value;
			}
		}

		#endregion

		#region Explicit Interface Members

		/// <summary>
		/// The interface members forward to the static methods. The remaining statics can only be
		/// called on the class itself.
		/// </summary>
		void IFlowEnginesDAL.UpdateKeepAlive(string hostName, int businessLayerPort)
		{
			FlowEnginesDAL.UpdateKeepAlive(hostName, businessLayerPort);
		}

		void IFlowEnginesDAL.InsertEngine(string hostName, String netFlowPort, int businessLayerPort, 
		                                               TimeSpan compressionEngineTimeout)
		{
			FlowEnginesDAL.InsertEngine(hostName, netFlowPort, businessLayerPort, compressionEngineTimeout);
		}
		
		ISettingsDictionary IFlowEnginesDAL.FindEngineSettings(string hostName)
		{
			return FlowEnginesDAL.FindEngineSettings(hostName);
		}

        string IFlowEnginesDAL.GetMainEngine()
        {
            return GetMainEngine();
        }

		string IFlowEnginesDAL.GetCompressionEngine()
		{
			return GetCompressionEngine();
		}

		void IFlowEnginesDAL.SetCompressionEngine(string hostName)
		{
			SetCompressionEngine(hostName);
		}

        void IFlowEnginesDAL.UpdateLastToS()
        {
            UpdateLastToS();
        }

        DateTime IFlowEnginesDAL.LastToSUpdate(string hostName)
        {
            return LastToSUpdate(hostName);
        }

		#endregion
	}

    /// <summary>
    /// Thrown by the Last…Update readers when their global setting row is absent. The protected
    /// constructor lets the serializable exception be rebuilt from serialized data.
    /// </summary>
    [Serializable]
    public class LastUpdateNotFoundException: Exception
    {
        public LastUpdateNotFoundException()
        { }

        public LastUpdateNotFoundException(string msg)
            : base(msg)
        { }

        public LastUpdateNotFoundException(string msg, Exception ex)
            : base(msg, ex)
        { }

        protected LastUpdateNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        
    }
}
