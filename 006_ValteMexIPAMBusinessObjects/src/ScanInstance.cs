/*
 * Represents one scan of a subnet, with its type, status, job id, start user and timestamps.
 * Data-contract serialization reads and writes the internal fields directly. The public setters
 * write the same fields and also raise a dirty flag when the value actually changes.
 * FromDataReader builds an instance from a database row, checks the required columns first, and
 * clears the flag so a freshly loaded row starts clean.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "ScanInstance", Namespace = "http://www.valtemex.com/ipam")]
    [KnownType(typeof(ScanInstanceStatus))]
    public class ScanInstance : IValidate
    {
        #region EIM entity
        /// <summary>
        /// FromDataReader looks up columns by these exact strings, so renaming a constant breaks
        /// loading of that column.
        /// </summary>
        public const string EIM_ENTITYNAME = @"IPAM.ScanInstance";

        public const string EIM_SUBNETID = @"SubnetId";
        public const string EIM_JOBID = @"JobId";
        public const string EIM_INSTANCETYPE = @"ScanInstanceType";
        public const string EIM_STATUS = @"Status";
        public const string EIM_QUEUETIMESTAMP = @"QueueTimeStamp";
        public const string EIM_SCANSTART = @"ScanStartTimeStamp";
        public const string EIM_STARTEDBY = @"StartedBy";
        #endregion //EIM entity

        /// <summary>
        /// Data-contract deserialization sets these fields without running the constructor or the
        /// field initializers. The -1 subnet default and the Unknown defaults therefore apply only
        /// to objects built in code, and _isDirty, which has no DataMember, comes back false.
        /// </summary>
        [DataMember(Name = "SubnetId")]
        internal int _subnetId;
        [DataMember(Name = "InstanceType")]
        internal ScanInstanceType _type = ScanInstanceType.Unknown;
        [DataMember(Name = "Status")]
        internal ScanInstanceStatus _status = ScanInstanceStatus.Unknown;
        [DataMember(Name = "JobId")]
        internal Guid _jobId;
        [DataMember(Name = "QueueTimeStamp")] internal DateTime _queueTimeStamp;
        [DataMember(Name = "ScanStartTimeStamp")]
        internal DateTime? _scanStartTimeStamp;
        [DataMember(Name = "StartedBy")]
        internal string _startedBy;

        /// <summary>
        /// This is not a DataMember, FromDataReader never sets it, and changing it does not touch
        /// the dirty flag.
        /// </summary>
        public DateTime? ScanAliveTimeStamp { get; set; }
        public int SubnetId
        {
            get { return _subnetId; }
            set
            {
                // The flag is OR-ed in, so a setter can only turn it on. Changing 5 to 6 sets it;
                // changing back to 5 leaves it set; assigning the same value leaves it as it was.
                _isDirty |= _subnetId != value;
                _subnetId = value;
            }
        }
        public Guid JobId
        {
            get { return _jobId; }
            set
            {
                _isDirty |= _jobId != value;
                _jobId = value;
            }
        }        
        public ScanInstanceType InstanceType
        {
            get { return _type; }
            set
            {
                _isDirty |= value != _type;
                _type = value;
            }
        }
        public ScanInstanceStatus Status
        {
            get { return _status; }
            set
            {
                _isDirty |= value != _status;
                _status = value;
            }
        }
        public DateTime QueueTimeStamp
        {
            get { return _queueTimeStamp; }
            set
            {
                _isDirty |= (value != _queueTimeStamp);
                _queueTimeStamp = value;
            }
        }

        public DateTime? ScanStartTimeStamp
        {
            get { return _scanStartTimeStamp; }
            set
            {
                // Nullable comparison: null against any date counts as a change, while null
                // against null does not.
                _isDirty |= value != _scanStartTimeStamp;
                _scanStartTimeStamp = value;
            }
        }

        public string StartedBy
        {
            get { return _startedBy; }
            set
            {
                // String != compares content, so assigning an equal string in a different instance
                // does not mark the object dirty.
                _isDirty |= value != _startedBy;
                _startedBy = value;
            }
        }

        private bool _isDirty;
        /// <summary>
        /// The setter is the only way to clear the flag, and FromDataReader uses it after loading.
        /// </summary>
        public bool IsDirty { get { return _isDirty; } set { _isDirty = value; } }
        /// <summary>
        /// A negative subnet id marks an unsaved instance. The parameterless constructor sets -1,
        /// so every instance built that way is new until SubnetId is set.
        /// </summary>
        public bool IsNew { get { return _subnetId < 0; } }

        public bool IsValid { get { throw new NotImplementedException(); } }
        public void Validate() { throw new NotImplementedException(); }

        /// <summary>
        /// All the EIM properties of the entity
        /// </summary>
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            // This is an iterator: the seven names are produced lazily, in this order, and afresh
            // on each enumeration.
            get
            {
                yield return EIM_SUBNETID;
                yield return EIM_JOBID;
                yield return EIM_INSTANCETYPE;
                yield return EIM_STATUS;
                yield return EIM_QUEUETIMESTAMP;
                yield return EIM_SCANSTART;
                yield return EIM_STARTEDBY;
            }
        }

        public ScanInstance()
        {
            _subnetId = -1;
            _queueTimeStamp = DateTime.MinValue;
        }

        public ScanInstance(int subnetId)
        {
            // Only negative ids are rejected and 0 passes. Because IsNew tests for < 0, an
            // instance built here is never new.
            if (subnetId < 0)
                throw new ArgumentException("subnetid must be a positive integer");
            _subnetId = subnetId;
            _queueTimeStamp = DateTime.MinValue;
        }

        public static ScanInstance FromDataReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader must not be null");

            // Required columns are checked before any object is built. SubnetId, type and status
            // must be present and non-null, and type and status must be defined enum members; for
            // example, a status number that no ScanInstanceStatus member has throws
            // InvalidOperationException.
            int ordSubnetId = reader.GetOrdinal(EIM_SUBNETID);
            if (ordSubnetId < 0)
                throw new InvalidOperationException(@"ScanInstance SubnetId is not present within dataset");
            if (reader.IsDBNull(ordSubnetId))
                throw new InvalidOperationException(@"ScanInstance SubnetId is not allowed to be NULL");
            int ordType = reader.GetOrdinal(EIM_INSTANCETYPE);
            if (ordType < 0)
                throw new InvalidOperationException("ScanInstance Type is not present within dataset");
            if (reader.IsDBNull(ordType))
                throw new InvalidOperationException(@"ScanInstance Type is not allowed to be NULL");
            int typeAsInt = reader.GetInt32(ordType);
            if (!Enum.IsDefined(typeof(ScanInstanceType), typeAsInt))
                throw new InvalidOperationException(string.Format("Instance Type '{0}' is not a valid value", typeAsInt));

            int ordStatus = reader.GetOrdinal(EIM_STATUS);
            if (ordStatus < 0)
                throw new InvalidOperationException("ScanInstance Status is not present within dataset");
            if (reader.IsDBNull(ordStatus))
                throw new InvalidOperationException(@"ScanInstance Status is not allowed to be NULL");
            int statusAsInt = reader.GetInt32(ordStatus);
            if (!Enum.IsDefined(typeof(ScanInstanceStatus), statusAsInt))
                throw new InvalidOperationException(string.Format("ScanInstance Status '{0}' is not a valid value", statusAsInt));

            // The optional columns are looked up without an ordinal check and read only when
            // non-null. A null leaves the default: Guid.Empty for JobId and DateTime.MinValue for
            // QueueTimeStamp.
            var si = new ScanInstance();
            int ordQueuTimeStamp = reader.GetOrdinal(EIM_QUEUETIMESTAMP);
            int ordScanStart = reader.GetOrdinal(EIM_SCANSTART);
            int ordJobId = reader.GetOrdinal(EIM_JOBID);
            int ordStartedBy = reader.GetOrdinal(EIM_STARTEDBY);

            si._subnetId = DatabaseFunctions.GetInt32(reader, ordSubnetId);
            si._type = (ScanInstanceType) typeAsInt;
            si._status = (ScanInstanceStatus) statusAsInt;

            if (!reader.IsDBNull(ordJobId))
                si._jobId = reader.GetGuid(ordJobId);
            if (!reader.IsDBNull(ordQueuTimeStamp))
                si._queueTimeStamp = reader.GetDateTime(ordQueuTimeStamp);
            if (!reader.IsDBNull(ordScanStart))
                si.ScanStartTimeStamp = reader.GetDateTime(ordScanStart);
            if (!reader.IsDBNull(ordStartedBy))
                si.StartedBy = reader.GetString(ordStartedBy);
            // This reset is needed because the ScanStartTimeStamp and StartedBy setters above can
            // set the flag. Without it, a loaded row holding either value would report IsDirty.
            si.IsDirty = false;
            return si;
        }
    }
}
