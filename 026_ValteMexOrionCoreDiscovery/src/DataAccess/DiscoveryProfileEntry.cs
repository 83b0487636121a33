/*
 * Reads and writes rows of the DiscoveryProfiles table as DiscoveryProfileEntry objects. The
 * static readers run a SELECT and fill a fresh entry from each row through UpdateData. The shorter
 * Insert overloads pass false for the newer flags on to the full overload, which checks its
 * arguments, inserts the row and returns an entry built from those arguments plus the new
 * identity. Update and Delete work on the instance's ProfileID. DateTime.MinValue and 0 mean "not
 * set" for the time fields, and they are written as NULL and read back the same way. The static
 * log is shared by every method that reports a failure rather than throwing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Logging;

using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Discovery.DataAccess
{
	/// <summary>
	/// One discovery profile row held in memory. The constructor is private, so entries only come
	/// from GetProfileByID, GetAllProfiles, GetActiveProfiles or Insert.
	/// </summary>
	public class DiscoveryProfileEntry : BaseEntry
	{
		#region Properties

        /// <summary>
        /// Key used by Update, Delete and the plugin upgrade. It is set only from a database row or
        /// from the identity returned by Insert, so it stays 0 on an entry that never reached the
        /// table.
        /// </summary>
        public int ProfileID { get; private set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int RuntimeInSeconds { get; set; }

		/// <summary>
		/// DateTime.MinValue means never run and is stored as NULL. Values read from the table come
		/// back with Kind set to Utc.
		/// </summary>
		public DateTime LastRun { get; set; }

        public int EngineID { get; set; }

		/// <summary>
		/// Stored in two columns: the enum as an int in Status and the text in StatusDescription.
		/// </summary>
		public DiscoveryComplexStatus Status { get; set; }

		/// <summary>
		/// Stays Guid.Empty when the column does not hold a Guid, for example when it is NULL.
		/// </summary>
		public Guid JobID { get; set; }

        public int SIPPort { get; set; }

        public short HopCount { get; set; }

		public short SearchTimeout { get; set; }

		public short SNMPTimeout { get; set; }

		public short SNMPRetries { get; set; }

		public long RepeatInterval { get; set; }

		public bool Active { get; set; }

		public bool DuplicateNodes { get; set; }

		public bool ImportUpInterface { get; set; }
        public bool ImportDownInterface { get; set; }
		public bool ImportShutdownInterface { get; set; }

		public DiscoverySelectionMethod SelectionMethod { get; set; }

		public int JobTimeout { get; set; }

        /// <summary>
        /// Only the time of day counts here. Insert and Update replace the date part with today's
        /// local date before writing. DateTime.MinValue means no fixed run time and is stored as
        /// NULL.
        /// </summary>
        public DateTime ScheduleRunAtTime { get; set; }

        /// <summary>
        /// 0 means no repeat frequency and is stored as NULL. Insert rejects a profile that sets
        /// both this and ScheduleRunAtTime.
        /// </summary>
        public int ScheduleRunFrequency { get; set; }

        public bool PollESX { get; set; }

        /// <summary>
        /// Serialized plugin settings. UpgradePluginConfigurationsToDefaultValues replaces this
        /// string with a re-serialized form.
        /// </summary>
        public string PluginConfigurations { get; set; }

        public bool SNMPOnly { get; set; }

        public bool IsHidden { get; set; }

        public bool IsAutoImport { get; set; }

        /// <summary>
        /// True when either schedule field differs from its "not set" value. For example, a run
        /// time of 08:30 with frequency 0 gives true, while both left at their defaults gives
        /// false.
        /// </summary>
        public bool IsScheduled
        {
            get
            {
                return ScheduleRunAtTime != DateTime.MinValue ||
                            ScheduleRunFrequency != 0;
            }
        }
        #endregion

		/// <summary>
		/// Defaults for a new entry. Active and ImportUpInterface start true and every other flag
		/// starts false. UpdateData only overwrites Description, LastRun, JobID and
		/// PluginConfigurations when the column holds a value of the right type, so these defaults
		/// stay in place for NULL columns.
		/// </summary>
		private DiscoveryProfileEntry()
		{
			Active = true;

            ProfileID = 0;
            Name = string.Empty;
            Description = string.Empty;
            RuntimeInSeconds = 0;
            LastRun = DateTime.MinValue;
            EngineID = 0;
            Status = new DiscoveryComplexStatus(DiscoveryStatus.Unknown, string.Empty);
            JobID = Guid.Empty;
            SIPPort = 0;
            HopCount = 0;
            SearchTimeout = 0;
            SNMPTimeout = 0;
            SNMPRetries = 0;
            RepeatInterval = 0;
            DuplicateNodes = false;
            ImportUpInterface = true;
            ImportDownInterface = false;
            ImportShutdownInterface = false;
            SelectionMethod = DiscoverySelectionMethod.None;
            JobTimeout = 0;
            ScheduleRunAtTime = DateTime.MinValue;
            ScheduleRunFrequency = 0;
            PollESX = false;
            PluginConfigurations = string.Empty;
            SNMPOnly = false;
            IsHidden = false;
            IsAutoImport = false;
        }

        #region static methods

        /// <summary>
        /// Shared by all entries. Update and the plugin upgrade log their failures here instead of
        /// throwing.
        /// </summary>
        static readonly Log log = new Log();

        /// <summary>
        /// Returns null when the query gives back no table or no rows. It throws
        /// ResultCountException when more than one row matches, so a caller gets either exactly one
        /// fully read entry or nothing.
        /// </summary>
        public static DiscoveryProfileEntry GetProfileByID(int profileID)
        {
            DataTable result =
                ExecuteDataTable(@"SELECT [ProfileID], [Name], [Description], [RunTimeInSeconds], [LastRun], [EngineID], [Status], [StatusDescription], [JobID], [SIPPort], [HopCount], 
[SearchTimeout], [SNMPTimeout], [SNMPRetries], [RepeatInterval], [Active], [DuplicateNodes], [ImportUpInterface],
[ImportDownInterface], [ImportShutdownInterface], [SelectionMethod], [JobTimeout], [ScheduleRunAtTime], [ScheduleRunFrequency], [PollESX], [PluginConfigurations], [SNMPOnly]
,[IsHidden],[IsAutoImport] FROM [DiscoveryProfiles] WHERE [ProfileID] = @ProfileID", new SqlParameter("@ProfileID", profileID));
            if (result == null || result.Rows.Count == 0)
            {
                return null;
            }

            if (result.Rows.Count > 1)
            {
                throw new ResultCountException(1, result.Rows.Count);
            }

            DiscoveryProfileEntry profile = new DiscoveryProfileEntry();
            profile.UpdateData(result.Rows[0]);
            return profile;
        }

        /// <summary>
        /// Never returns null. A missing table gives an empty list, and otherwise each row becomes
        /// its own new entry read by UpdateData.
        /// </summary>
        public static ICollection<DiscoveryProfileEntry> GetAllProfiles()
        {
            DataTable result =
                ExecuteDataTable(@"SELECT [ProfileID], [Name], [Description], [RunTimeInSeconds], [LastRun], [EngineID], [Status], [StatusDescription], [JobID], [SIPPort], [HopCount], 
[SearchTimeout], [SNMPTimeout], [SNMPRetries], [RepeatInterval], [Active], [DuplicateNodes], [ImportUpInterface],
[ImportDownInterface], [ImportShutdownInterface], [SelectionMethod], [JobTimeout], [ScheduleRunAtTime], [ScheduleRunFrequency], [PollESX], [PluginConfigurations],[SNMPOnly] 
,[IsHidden],[IsAutoImport] FROM [DiscoveryProfiles]");

            ICollection<DiscoveryProfileEntry> res = new List<DiscoveryProfileEntry>();
            if (result == null)
            {
                return res;
            }

            foreach (DataRow row in result.Rows)
            {
                 DiscoveryProfileEntry profile = new DiscoveryProfileEntry();
                 profile.UpdateData(row);
                 res.Add(profile);
            }

            return res;
        }

        /// <summary>
        /// Same as GetAllProfiles, but limited to rows whose Active column is 1. It also returns an
        /// empty list, never null, when no table comes back.
        /// </summary>
        public static ICollection<DiscoveryProfileEntry> GetActiveProfiles()
        {
            DataTable result =
                ExecuteDataTable(@"SELECT [ProfileID], [Name], [Description], [RunTimeInSeconds], [LastRun], [EngineID], [Status], [StatusDescription], [JobID], [SIPPort], [HopCount], 
[SearchTimeout], [SNMPTimeout], [SNMPRetries], [RepeatInterval], [Active], [DuplicateNodes], [ImportUpInterface],
[ImportDownInterface], [ImportShutdownInterface], [SelectionMethod], [JobTimeout], [ScheduleRunAtTime], [ScheduleRunFrequency], [PollESX], [PluginConfigurations],[SNMPOnly] 
,[IsHidden],[IsAutoImport] FROM [DiscoveryProfiles] WHERE [Active] = 1");

            ICollection<DiscoveryProfileEntry> res = new List<DiscoveryProfileEntry>();
            if (result == null)
            {
                return res;
            }

            foreach (DataRow row in result.Rows)
            {
                DiscoveryProfileEntry profile = new DiscoveryProfileEntry();
                profile.UpdateData(row);
                res.Add(profile);
            }

            return res;
        }

        /// <summary>
        /// Overload without the SNMP-only, hidden and auto-import flags. It passes false for all
        /// three to the full Insert, so every check and conversion there still applies.
        /// </summary>
        public static DiscoveryProfileEntry Insert(string name, 
            string description, 
            int runtimeInSeconds, 
            DateTime lastRun,
            int engineID,
            DiscoveryComplexStatus status, 
            Guid jobID,
            int sipPort,
            short hopCount,
            short searchTimeout,
            short snmpTimeout,
            short snmpRetries,
            long repeatInterval,
            bool active,
            bool duplicateNodes,
            bool importUpInterface,
            bool importDownInterface,
            bool importShutdownInterface,
			DiscoverySelectionMethod selectionMethod,
			int jobTimeout,
			DateTime scheduleRunAtTime,
			int scheduleRunFrequency,
			bool pollESX,
            string pluginConfigurations)
        {
            return Insert(name,
                        description,
                        runtimeInSeconds,
                        lastRun,
                        engineID,
                        status,
                        jobID,
                        sipPort,
                        hopCount,
                        searchTimeout,
                        snmpTimeout,
                        snmpRetries,
                        repeatInterval,
                        active,
                        duplicateNodes,
                        importUpInterface,
                        importDownInterface,
                        importShutdownInterface,
                        selectionMethod,
                        jobTimeout,
                        scheduleRunAtTime,
                        scheduleRunFrequency,
                        pollESX,
                        pluginConfigurations,
                        false,false,false);
            
        }

        /// <summary>
        /// Overload without the hidden and auto-import flags. It passes false for both to the full
        /// Insert.
        /// </summary>
        public static DiscoveryProfileEntry Insert(string name,
            string description,
            int runtimeInSeconds,
            DateTime lastRun,
            int engineID,
            DiscoveryComplexStatus status,
            Guid jobID,
            int sipPort,
            short hopCount,
            short searchTimeout,
            short snmpTimeout,
            short snmpRetries,
            long repeatInterval,
            bool active,
            bool duplicateNodes,
            bool importUpInterface,
            bool importDownInterface,
            bool importShutdownInterface,
            DiscoverySelectionMethod selectionMethod,
            int jobTimeout,
            DateTime scheduleRunAtTime,
            int scheduleRunFrequency,
            bool pollESX,
            string pluginConfigurations, 
            bool snmpOnly)
        {
            return Insert(name,
                        description,
                        runtimeInSeconds,
                        lastRun,
                        engineID,
                        status,
                        jobID,
                        sipPort,
                        hopCount,
                        searchTimeout,
                        snmpTimeout,
                        snmpRetries,
                        repeatInterval,
                        active,
                        duplicateNodes,
                        importUpInterface,
                        importDownInterface,
                        importShutdownInterface,
                        selectionMethod,
                        jobTimeout,
                        scheduleRunAtTime,
                        scheduleRunFrequency,
                        pollESX,
                        pluginConfigurations,
                        snmpOnly,
                        false,false);
        }

        /// <summary>
        /// Full insert. It cleans up the arguments, writes one row and returns an entry that
        /// mirrors what was written, with ProfileID taken from the new identity.
        /// </summary>
        public static DiscoveryProfileEntry Insert(string name,
            string description,
            int runtimeInSeconds,
            DateTime lastRun,
            int engineID,
            DiscoveryComplexStatus status,
            Guid jobID,
            int sipPort,
            short hopCount,
            short searchTimeout,
            short snmpTimeout,
            short snmpRetries,
            long repeatInterval,
            bool active,
            bool duplicateNodes,
            bool importUpInterface,
            bool importDownInterface,
            bool importShutdownInterface,
            DiscoverySelectionMethod selectionMethod,
            int jobTimeout,
            DateTime scheduleRunAtTime,
            int scheduleRunFrequency,
            bool pollESX,
            string pluginConfigurations,
            bool snmpOnly,
            bool isHidden,
            bool isAutomImport)
        {
            // Null strings become empty, so neither the stored row nor the returned entry holds
            // null for the name, description or plugin settings.
            if (name == null)
                name = string.Empty;
            if (description == null)
                description = string.Empty;
            if (pluginConfigurations == null)
                pluginConfigurations = string.Empty;
            // Negative engine IDs are rejected. Zero is accepted.
            if (engineID < 0)
                throw new ArgumentException("EngineID can't be negative");
            // Setting both a fixed run time and a frequency is an error. Setting neither is
            // allowed and gives an unscheduled profile (IsScheduled false).
            if (!scheduleRunAtTime.Equals(DateTime.MinValue) && scheduleRunFrequency != 0)
                throw new ArgumentException("Only one of scheduleRunAtTime and scheduleRunFrequency can be filled.");

            // A set run time is moved onto today's local date while its time of day is kept. For
            // example, a value dated any earlier day at 08:30 becomes today at 08:30. Both the
            // stored row and the returned entry get this moved value.
            if (scheduleRunAtTime != DateTime.MinValue)
            {
                DateTime now = System.DateTime.Now;
                
                scheduleRunAtTime = now.Date + scheduleRunAtTime.TimeOfDay;
            }

            // The INSERT is followed by SELECT SCOPE_IDENTITY() in the same batch, so
            // ExecuteScalar returns the identity created by this insert. SCOPE_IDENTITY returns a
            // numeric value, which Convert.ToInt32 turns into the int key. The LastRun,
            // ScheduleRunAtTime and ScheduleRunFrequency sentinels are sent as DBNull.
            int id = Convert.ToInt32(
                ExecuteScalar(
@"INSERT INTO DiscoveryProfiles 
([Name], [Description], [RunTimeInSeconds], [LastRun], [EngineID], [Status], [StatusDescription], [JobID], [SIPPort], [HopCount], [SearchTimeout],
[SNMPTimeout], [SNMPRetries], [RepeatInterval], [Active], [DuplicateNodes], [ImportUpInterface], [ImportDownInterface],
[ImportShutdownInterface], [SelectionMethod], [JobTimeout], [ScheduleRunAtTime], [ScheduleRunFrequency], [PollESX],[PluginConfigurations],[SNMPOnly],
[IsHidden], [IsAutoImport])
VALUES (@Name, @Description, @RunTimeInSeconds, @LastRun, @EngineID, @Status, @StatusDescription, @JobID, @SIPPort, @HopCount, @SearchTimeout, @SNMPTimeout, 
@SNMPRetries, @RepeatInterval, @Active,  @DuplicateNodes, @ImportUpInterface, @ImportDownInterface, @ImportShutdownInterface, 
@SelectionMethod, @JobTimeout, @ScheduleRunAtTime, @ScheduleRunFrequency, @PollESX,@PluginConfigurations,@SNMPOnly,
@IsHidden, @IsAutoImport)
SELECT NewID = SCOPE_IDENTITY()",
									new SqlParameter("@Name", name),
									new SqlParameter("@Description", description),
									new SqlParameter("@RunTimeInSeconds", runtimeInSeconds),
									new SqlParameter("@LastRun", lastRun == DateTime.MinValue ? (object)DBNull.Value : lastRun),
									new SqlParameter("@EngineID", engineID),
									new SqlParameter("@Status", (int)status.Status),
				                    new SqlParameter("@StatusDescription", status.Description),
									new SqlParameter("@JobID", jobID),
									new SqlParameter("@SIPPort", sipPort),
									new SqlParameter("@HopCount", hopCount),
									new SqlParameter("@SearchTimeout", searchTimeout),
									new SqlParameter("@SNMPTimeout", snmpTimeout),
									new SqlParameter("@SNMPRetries", snmpRetries),
									new SqlParameter("@RepeatInterval", repeatInterval),
									new SqlParameter("@Active", active),
                                    new SqlParameter("@DuplicateNodes", duplicateNodes),
                                    new SqlParameter("@ImportUpInterface", importUpInterface),
                                    new SqlParameter("@ImportDownInterface", importDownInterface),
                                    new SqlParameter("@ImportShutdownInterface", importShutdownInterface),
									new SqlParameter("@SelectionMethod", selectionMethod),
									new SqlParameter("@JobTimeout", jobTimeout),
									new SqlParameter("@ScheduleRunAtTime", scheduleRunAtTime.Equals(DateTime.MinValue) ? (object)DBNull.Value : scheduleRunAtTime),
									new SqlParameter("@ScheduleRunFrequency", scheduleRunFrequency.Equals(0) ? (object)DBNull.Value : scheduleRunFrequency),
                                    new SqlParameter("@PollESX",pollESX),
                                    new SqlParameter("@PluginConfigurations",pluginConfigurations),
                                    new SqlParameter("@SNMPOnly", snmpOnly),
                                    new SqlParameter("@IsHidden", isHidden),
                                    new SqlParameter("@IsAutoImport", isAutomImport)));

            // The result is built from the arguments and not re-read from the table. Unlike
            // entries read through UpdateData, LastRun and ScheduleRunAtTime keep whatever
            // DateTimeKind the caller's values had.
            return new DiscoveryProfileEntry()
            {
                ProfileID = id,
                Name = name,
                Description = description,
                RuntimeInSeconds = runtimeInSeconds,
                LastRun = lastRun,
                EngineID = engineID,                
                Status = status,                
                JobID = jobID,
                SIPPort = sipPort,
                HopCount = hopCount,
                SearchTimeout = searchTimeout,                
                SNMPTimeout = snmpTimeout,
                SNMPRetries = snmpRetries,
                RepeatInterval = repeatInterval,
                Active = active,
                DuplicateNodes = duplicateNodes,
                ImportDownInterface = importDownInterface,
                ImportUpInterface = importUpInterface,
                ImportShutdownInterface = importShutdownInterface,
                SelectionMethod = selectionMethod,
                JobTimeout = jobTimeout,
                ScheduleRunAtTime = scheduleRunAtTime,
                ScheduleRunFrequency = scheduleRunFrequency,
                PollESX = pollESX,
                PluginConfigurations = pluginConfigurations,
                SNMPOnly = snmpOnly,
                IsHidden = isHidden,
                IsAutoImport = isAutomImport
            };
        }

        /// <summary>
        /// Writes every column of this entry to the row with the same ProfileID. It returns true
        /// only when at least one row changed. A database exception is logged, not thrown, and
        /// leaves result at 0, so that case logs both messages and returns false. Update does not
        /// repeat Insert's check that only one schedule field is set.
        /// </summary>
        public bool Update()
        {
            // Moves the run time onto today's date, as Insert does. This changes the
            // ScheduleRunAtTime property itself, so the caller sees the new date after the call.
            if (ScheduleRunAtTime != DateTime.MinValue)
            {
                ScheduleRunAtTime = System.DateTime.Now.Date + ScheduleRunAtTime.TimeOfDay;
            }
            int result = 0;
            try
            {
                result = ExecuteNonQuery(
                    @"UPDATE DiscoveryProfiles SET Name = @Name, Description = @Description, RunTimeInSeconds = @RunTimeInSeconds, LastRun = @LastRun, EngineID = @EngineID, 
Status = @Status, StatusDescription = @StatusDescription, JobID = @JobID, SIPPort = @SIPPort, HopCount = @HopCount, SearchTimeout = @SearchTimeout, SNMPTimeout = @SNMPTimeout, 
SNMPRetries = @SNMPRetries, RepeatInterval = @RepeatInterval, Active = @Active, SelectionMethod = @SelectionMethod,
DuplicateNodes = @DuplicateNodes, ImportUpInterface = @ImportUpInterface, ImportDownInterface = @ImportDownInterface, ImportShutdownInterface = @ImportShutdownInterface,
JobTimeout=@JobTimeout, ScheduleRunAtTime = @ScheduleRunAtTime, ScheduleRunFrequency = @ScheduleRunFrequency, PollESX = @PollESX, PluginConfigurations= @PluginConfigurations, 
SNMPOnly=@SNMPOnly, IsHidden=@IsHidden, IsAutoImport=@IsAutoImport WHERE ProfileID = @ProfileID",
                                  new SqlParameter("@Name", Name),
                                  new SqlParameter("@Description", Description),
                                  new SqlParameter("@RunTimeInSeconds", RuntimeInSeconds),
                                  new SqlParameter("@LastRun", LastRun == DateTime.MinValue ? (object)DBNull.Value : LastRun),
                                  new SqlParameter("@EngineID", EngineID),
                                  new SqlParameter("@Status", (int)Status.Status),
                                  new SqlParameter("@StatusDescription", Status.Description),
                                  new SqlParameter("@JobID", JobID),
                                  new SqlParameter("@SIPPort", SIPPort),
                                  new SqlParameter("@HopCount", HopCount),
                                  new SqlParameter("@SearchTimeout", SearchTimeout),
                                  new SqlParameter("@SNMPTimeout", SNMPTimeout),
                                  new SqlParameter("@SNMPRetries", SNMPRetries),
                                  new SqlParameter("@RepeatInterval", RepeatInterval),
                                  new SqlParameter("@ProfileID", ProfileID),
                                  new SqlParameter("@Active", Active),
                                  new SqlParameter("@DuplicateNodes", DuplicateNodes),
                                  new SqlParameter("@ImportUpInterface", ImportUpInterface),
                                  new SqlParameter("@ImportDownInterface", ImportDownInterface),
                                  new SqlParameter("@ImportShutdownInterface", ImportShutdownInterface),
                                  new SqlParameter("@SelectionMethod", SelectionMethod),
                                  new SqlParameter("@JobTimeout", JobTimeout),
                                  new SqlParameter("@ScheduleRunAtTime", ScheduleRunAtTime.Equals(DateTime.MinValue) ? (object)DBNull.Value : ScheduleRunAtTime),
                                  new SqlParameter("@ScheduleRunFrequency", ScheduleRunFrequency.Equals(0) ? (object)DBNull.Value : ScheduleRunFrequency),
                                  new SqlParameter("@PollESX", PollESX),
                                  new SqlParameter("@PluginConfigurations", PluginConfigurations),
                                  new SqlParameter("@SNMPOnly", SNMPOnly),
                                  new SqlParameter("@IsHidden", IsHidden),
                                  new SqlParameter("@IsAutoImport", IsAutoImport));
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Error during update profile: {0}. {1}", ProfileID, ex.Message));
            }
            // Zero rows means no row has this ProfileID, for example an entry whose ProfileID is
            // still 0, or that the update failed above.
            if (result == 0)
            {
                log.Error(string.Format("Profile: {0} wasn't updated. RowCount == 0.", ProfileID));
            }

            return result > 0;
        }
        
        /// <summary>
        /// Removes the row with this ProfileID and returns false when none matched. Unlike Update,
        /// a database failure is rethrown wrapped in an exception that names the profile. The entry
        /// itself is left unchanged.
        /// </summary>
        public bool Delete()
        {
            int result = 0;

            try
            {
                result =
                    ExecuteNonQuery(@"DELETE FROM DiscoveryProfiles WHERE ProfileID = @ProfileID",
                            new SqlParameter("@ProfileID", ProfileID));
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Deleting of profile {0} failed.", this.ProfileID), ex);
            }

            return result > 0;
        }

        /// <summary>
        /// Every profile still marked InProgress is switched to Error with a resource description
        /// and saved. Update only logs failures, so one profile that fails to save does not stop
        /// the loop.
        /// </summary>
        public static void CheckCrashedJobsAfterStartup()
        {
            foreach (DiscoveryProfileEntry profile in GetAllProfiles())
            {
                if (profile.Status.Status == DiscoveryStatus.InProgress)
                {
                    profile.Status = new DiscoveryComplexStatus(DiscoveryStatus.Error, Strings.Resources.LIBCODE_TM0_24);
                    profile.Update();
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills this entry from one row holding the columns selected by the readers. Columns read
        /// with a direct cast throw InvalidCastException if they are NULL or of another type. The
        /// optional columns are read with type or null checks instead.
        /// </summary>
        protected override void UpdateData(DataRow dbData)
        {
            if (dbData == null)
                throw new ArgumentNullException("dbData");

            Active = (bool)dbData["Active"];
            ProfileID = (int)dbData["ProfileID"];
            Name = (string)dbData["Name"];
            if (dbData["Description"] is String)
                Description = (string)dbData["Description"];
            RuntimeInSeconds = (int)dbData["RuntimeInSeconds"];
            // The stored ticks are kept and only marked Utc. No time-zone conversion takes place.
            if (dbData["LastRun"] is DateTime)
                LastRun = new DateTime(((DateTime)dbData["LastRun"]).Ticks, DateTimeKind.Utc);
            EngineID = (int)dbData["EngineID"];
            // The stored int goes through Enum.ToObject, so a number with no matching
            // DiscoveryStatus member still becomes a status value instead of failing. A NULL
            // description becomes empty.
            Status = new DiscoveryComplexStatus((DiscoveryStatus)Enum.ToObject(typeof(DiscoveryStatus), (int)dbData["Status"]), dbData.IsNull("StatusDescription") ? string.Empty : (string)dbData["StatusDescription"]);

            if (dbData["JobID"] is Guid)
                JobID = (Guid)dbData["JobID"];
            SIPPort = (int)dbData["SIPPort"];
            HopCount = (short)dbData["HopCount"];
            SearchTimeout = (short)dbData["SearchTimeout"];
            SNMPTimeout = (short)dbData["SNMPTimeout"];
            SNMPRetries = (short)dbData["SNMPRetries"];
            RepeatInterval = (long)dbData["RepeatInterval"];
            DuplicateNodes = (bool)dbData["DuplicateNodes"];
            ImportUpInterface = (bool)dbData["ImportUpInterface"];
            ImportDownInterface = (bool)dbData["ImportDownInterface"];
            ImportShutdownInterface = (bool)dbData["ImportShutdownInterface"];
            // The stored int is cast straight to the enum. Any int is accepted here as well.
            SelectionMethod = (DiscoverySelectionMethod)(int)dbData["SelectionMethod"];
            JobTimeout = (int)dbData["JobTimeout"];
            // Unlike LastRun, the two schedule fields are reset to their "not set" values when the
            // column is NULL, instead of keeping whatever the entry held before.
            if (dbData["ScheduleRunAtTime"] is DateTime)
                ScheduleRunAtTime = new DateTime(((DateTime)dbData["ScheduleRunAtTime"]).Ticks, DateTimeKind.Utc);
            else
                ScheduleRunAtTime = DateTime.MinValue; 
            if (dbData["ScheduleRunFrequency"] is int)
                ScheduleRunFrequency = (int)dbData["ScheduleRunFrequency"];
            else
                ScheduleRunFrequency = 0; 

            if (!dbData.IsNull("PollESX"))
                PollESX = (bool)dbData["PollESX"];
            else
                PollESX = false;
            if (dbData["PluginConfigurations"] is string)
                PluginConfigurations = (string)dbData["PluginConfigurations"];

            // Field<bool?> turns DBNull into null, and GetValueOrDefault then makes it false. A
            // NULL flag therefore reads the same as false.
            SNMPOnly = dbData.Field<bool?>("SNMPOnly").GetValueOrDefault(false);
            IsHidden = dbData.Field<bool?>("IsHidden").GetValueOrDefault(false);
            IsAutoImport = dbData.Field<bool?>("IsAutoImport").GetValueOrDefault(false);
        }

        /// <summary>
        /// Parses the stored plugin settings into DiscoveryPluginItems and stores the result of
        /// ToXml back into PluginConfigurations. Blank or whitespace-only settings are left as they
        /// are.
        /// </summary>
        internal void UpgradePluginConfigurationsToDefaultValues(bool updateDatabase)
        {
            if (string.IsNullOrWhiteSpace(PluginConfigurations))
                return;

            DiscoveryPluginItems<DiscoveryPluginConfigurationBase> items = new DiscoveryPluginItems<DiscoveryPluginConfigurationBase>(PluginConfigurations);
            // The in-memory property is replaced even when updateDatabase is false, so the caller
            // can save it later with Update.
            PluginConfigurations = items.ToXml();

            // Only the PluginConfigurations column is written, keyed by ProfileID. Errors and
            // zero-row results are logged and never thrown, so the caller gets no sign that the
            // save failed.
            if(updateDatabase)
            {
                int result = 0;
                try
                {
                    result = ExecuteNonQuery(
                            @"UPDATE DiscoveryProfiles SET PluginConfigurations= @PluginConfigurations WHERE ProfileID = @ProfileID",
                        new SqlParameter("@ProfileID", ProfileID),
                        new SqlParameter("@PluginConfigurations", PluginConfigurations));
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Error during upgraded profile: {0}. {1}", ProfileID, ex.Message));
                }
                if (result == 0)
                {
                    log.Error(string.Format("Profile: {0} wasn't upgraded. RowCount == 0.", ProfileID));
                }
            }
        }
	}
}
