/*
 * Tracks a background job shown in the UI: its identifiers, progress bounds, status text,
 * completion state, success flag and result, plus a creation time and an expiry time. Every setter
 * ORs a change check into _isDirty, so after any real change the flag stays true until a caller
 * resets IsDirty. FromDataReader rebuilds a job from a database row through those setters and then
 * clears IsDirty, so a newly loaded job reads as unchanged. Clone returns a shallow copy, which is
 * independent because every field is a value type or an immutable string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using ValteMex.IPAM.Common;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "UIJob", Namespace = "http://ipam.example/ipam")]
    [KnownType(typeof(UIJobCompletionState))]
    public class UIJob : IValidate, ICloneable
    {
        [DataMember(Name = "AddTimeStamp")]
        internal DateTime _addTimeStamp = DateTime.Now;
        [DataMember(Name = "WebId")]
        internal Guid _webId;
        [DataMember(Name = "ExternalId")]
        internal Guid _externalId;
        [DataMember(Name = "MaxTimeStamp")]
        internal DateTime _maxTimeStamp = DateTime.MaxValue;
        [DataMember(Name = "StatusText")]
        internal string _statusText;
        [DataMember(Name = "ProgressMin")]
        internal int? _progressMin;
        [DataMember(Name = "ProgressMax")]
        internal int? _progressMax;
        /// <summary>
        /// New jobs start as Unknown; neither constructor changes this.
        /// </summary>
        [DataMember(Name = "CompletionState")]
        internal UIJobCompletionState _completionState = UIJobCompletionState.Unknown;
        [DataMember(Name = "IsSuccess")]
        internal bool? _isSuccess;
        [DataMember(Name = "Result")]
        internal string _result;
        /// <summary>
        /// Not a DataMember, so a job received through the data contract arrives with IsDirty
        /// false.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// The default lifespan is 15 minutes: a job created at 10:00 gets MaxTimeStamp 10:15, both
        /// in local DateTime.Now time.
        /// </summary>
        public UIJob()
        {
            _addTimeStamp = DateTime.Now;
            _maxTimeStamp = DateTime.Now.AddMinutes(15);
        }

        /// <summary>
        /// MaxTimeStamp is the creation time plus the lifespan; a one-hour lifespan starting at
        /// 10:00 gives 11:00.
        /// </summary>
        public UIJob(TimeSpan lifespan)
        {
            _addTimeStamp = DateTime.Now;
            _maxTimeStamp = DateTime.Now.Add(lifespan);
        }

        public Guid WebId
        {
            get { return _webId; }
            set
            {
                // Uses |= so setting the old value back later does not clear the flag; only
                // IsDirty = false does.
                _isDirty |= _webId != value;
                _webId = value;
            }
        }

        public Guid ExternalId
        {
            get { return _externalId; }
            set
            {
                _isDirty |= _externalId != value;
                _externalId = value;
            }
        }

        public DateTime AddTimeStamp
        {
            get { return _addTimeStamp; }
            set
            {
                _isDirty |= _addTimeStamp != value;
                _addTimeStamp = value;
            }
        }

        public DateTime MaxTimeStamp
        {
            get { return _maxTimeStamp; }
            set
            {
                _isDirty |= _maxTimeStamp != value;
                _maxTimeStamp = value;
            }
        }

        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _isDirty |= _statusText != value;
                _statusText = value;
            }
        }

        public int? ProgressMin
        {
            get { return _progressMin; }
            set
            {
                // Comparing with ?? 0 alone would treat null and 0 as equal, so the HasValue test
                // is added: null to 0 marks dirty, 5 to 5 does not, and 3 to null marks dirty.
                _isDirty |= (_progressMin ?? 0) != (value ?? 0) || _progressMin.HasValue != value.HasValue;
                _progressMin = value;
            }
        }

        public int? ProgressMax
        {
            get { return _progressMax; }
            set
            {
                _isDirty |= (_progressMax ?? 0) != (value ?? 0) || _progressMax.HasValue != value.HasValue;
                _progressMax = value;
            }
        }

        public UIJobCompletionState CompletionState
        {
            get { return _completionState; }
            set
            {
                _isDirty |= _completionState != value;
                _completionState = value;
            }
        }

        public bool? IsSuccess
        {
            get { return _isSuccess; }
            set
            {
                // Same pattern as ProgressMin: null to false marks dirty because HasValue differs,
                // while true to true does not.
                _isDirty |= (_isSuccess ?? false) != (value ?? false) || _isSuccess.HasValue != value.HasValue;
                _isSuccess = value;
            }
        }

        public string Result
        {
            get { return _result; }
            set
            {
                _isDirty |= _result != value;
                _result = value;
            }
        }

        /// <summary>
        /// The public setter lets callers clear the flag; FromDataReader does so after loading.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        #region IValidate Members

        public bool IsValid
        {
            get { throw new NotSupportedException(); }
        }

        public void Validate()
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// The SIM_ and EIM_ constants hold the same column names, and EIM_ALLPROPERTIES repeats
        /// them as literals, so renaming a column means changing all three places.
        /// </summary>
        public const string SIM_WEBID = "WebId";
        public const string SIM_EXTERNALID = "ExternalId";
        public const string SIM_ADDTIMESTAMP = "AddTimeStamp";
        public const string SIM_MAXTIMESTAMP = "MaxTimeStamp";
        public const string SIM_STATUSTEXT = "StatusText";
        public const string SIM_PROGRESSMIN = "ProgressMin";
        public const string SIM_PROGRESSMAX = "ProgressMax";
        public const string SIM_COMPLETIONSTATE = "CompletionState";
        public const string SIM_ISSUCCESS = "IsSuccess";
        public const string SIM_RESULT = "Result";
        public const string EIM_ENTITYNAME = "IPAM.UIJob";
        public const string EIM_WEBID = "WebId";
        public const string EIM_EXTERNALID = "ExternalId";
        public const string EIM_ADDTIMESTAMP = "AddTimeStamp";
        public const string EIM_MAXTIMESTAMP = "MaxTimeStamp";
        public const string EIM_STATUSTEXT = "StatusText";
        public const string EIM_PROGRESSMIN = "ProgressMin";
        public const string EIM_PROGRESSMAX = "ProgressMax";
        public const string EIM_COMPLETIONSTATE = "CompletionState";
        public const string EIM_ISSUCCESS = "IsSuccess";
        public const string EIM_RESULT = "Result";

        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                yield return "WebId";
                yield return "ExternalId";
                yield return "AddTimeStamp";
                yield return "MaxTimeStamp";
                yield return "StatusText";
                yield return "ProgressMin";
                yield return "ProgressMax";
                yield return "CompletionState";
                yield return "IsSuccess";
                yield return "Result";
            }
        }

        #region Factory methods

        public static UIJob FromDataReader(IDataReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader must not be null");

            // WebId is the only column that must be non-NULL; a missing ordinal or a NULL value
            // throws InvalidOperationException before the job is built.
            int webIDIndex = reader.GetOrdinal("WebId");
            if (webIDIndex < 0) throw new InvalidOperationException("WebId is not present within dataset");
            if (reader.IsDBNull(webIDIndex)) throw new InvalidOperationException("WebId Name is not allowed to be NULL");

            // The parameterless constructor sets a 15-minute expiry, and a non-NULL MaxTimeStamp
            // column then replaces it.
            var job = new UIJob();

            int TWebID = reader.GetOrdinal("WebId");
            int TExternalID = reader.GetOrdinal("ExternalId");
            int TAddTimeStamp = reader.GetOrdinal("AddTimeStamp");
            int TMaxTimeStamp = reader.GetOrdinal("MaxTimeStamp");
            int TStatusText = reader.GetOrdinal("StatusText");
            int TProgressMin = reader.GetOrdinal("ProgressMin");
            int TProgressMax = reader.GetOrdinal("ProgressMax");
            int TCompletionState = reader.GetOrdinal("CompletionState");
            int TIsSuccess = reader.GetOrdinal("IsSuccess");
            int TResult = reader.GetOrdinal("Result");

            job.WebId = DatabaseFunctions.GetGuid(reader, TWebID);
            // ExternalId is stored as text; a value that does not parse as a Guid is dropped, and
            // ExternalId stays Guid.Empty.
            if (!(reader.IsDBNull(TExternalID)))
            {
                try
                {
                    job.ExternalId = new Guid(DatabaseFunctions.GetString(reader, TExternalID));
                }
                catch (Exception)
                {
                }
            }
            // NULL timestamps keep the constructor's values: creation at load time, and expiry 15
            // minutes after that.
            if (!(reader.IsDBNull(TAddTimeStamp))) job.AddTimeStamp = DatabaseFunctions.GetDateTime(reader, TAddTimeStamp);
            if (!(reader.IsDBNull(TMaxTimeStamp))) job.MaxTimeStamp = DatabaseFunctions.GetDateTime(reader, TMaxTimeStamp);
            job.StatusText = DatabaseFunctions.GetString(reader, TStatusText);
            if (!(reader.IsDBNull(TProgressMin))) job.ProgressMin = DatabaseFunctions.GetInt32(reader, TProgressMin);
            if (!(reader.IsDBNull(TProgressMax))) job.ProgressMax = DatabaseFunctions.GetInt32(reader, TProgressMax);
            // A NULL state keeps Unknown; otherwise the integer is converted, and Unknown is used
            // if the conversion throws.
            if (!(reader.IsDBNull(TCompletionState)))
            {
                int tempState = DatabaseFunctions.GetInt32(reader, TCompletionState);
                try
                {
                    job.CompletionState = (UIJobCompletionState)Enum.ToObject(typeof(UIJobCompletionState), tempState);
                }
                catch (Exception)
                {
                    job.CompletionState = UIJobCompletionState.Unknown;
                }
            }
            if (!(reader.IsDBNull(TIsSuccess))) job.IsSuccess = DatabaseFunctions.GetBoolean(reader, TIsSuccess);
            job.Result = DatabaseFunctions.GetString(reader, TResult);

            // signal an "accept" of the changes
            job.IsDirty = false;

            return job;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// A shallow copy is enough because every field is a struct, a nullable struct, an enum or
        /// an immutable string, so changing the clone never changes the original. The copy keeps
        /// the original's IsDirty value.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion
    }
}
