using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.XPath;
using System.Xml.Serialization;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine
{
	/// <summary>
	/// Description that defines a job for Job Engine.
	/// </summary>
	/// <remarks>
	/// <para>
	/// By giving this description to Job Engine you can execute a job and get the result. Job type specifies what
	/// job is to be run. Job arguments define specific options required by the job in order to perform its
	/// task. 
	/// </para>
	/// <para>
	/// Some job types may accept multiple nodes. In this case hosts to run job are specified
	/// as additional nodes in Arguments. Job Engine needs you to specify which host each job does run on. 
	/// If additional host descriptions has not been found in job arguments Job Engine will try to run the job
	/// on the host specified with the job description itself (NetworkNode, DNS).
	///	</para>
	/// </remarks>
    [DataContract(Name = "JobDescription", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public class JobDescription
    {

        /// <summary>
        /// Gets and sets type name of the job
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        /// <summary>
        /// Gets and sets timeout of the job
        /// </summary>
        public TimeSpan Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// Gets and sets ResultTTL property. This value is used to specify how long JE will expect results once 
        /// request is submitted.
        /// If job does not returns the result within this time interval, it will be timed out. This value does not
        /// specify how long the result will stay in the memory. Result retrieval methods will throw an exception
        /// NoSuchExecutionError if result is older than this value. If user will not retrieve result instance, it
        /// will stay in memory for about 24 hours.
        /// </summary>
        public TimeSpan ResultTTL
        {
            get { return resultTTL; }
            set { resultTTL = value; }
        }

        /// <summary>
        /// Gets and sets the job configuration
        /// </summary>
        public string JobDetailConfiguration
        {
            get { return jobDetailConfiguration; }
            set
            {
                jobDetailConfiguration = value;
                // Drops any compressed copy so Decompress and Equals cannot bring back the
                // previous configuration over the new text.
                compressedJobDetailConfiguration = null;
            }
        }

        /// <summary>
        /// Gets and sets the RunAs property
        /// </summary>
        public bool RunAs 
        { 
            get 
            {
                return runas;
            }
            set
            {
                runas = value;
            }
        }

        /// <summary>
        /// Gets and sets the JobCredential
        /// </summary>
        [Obsolete("Use the Credential property")]
        public JobCredential JobCredential 
        { 
            get
            {
                return jobCredential;
            }
            set
            {
                // Null is stored as JobCredential.Empty, so the getter is non-null after any set
                // through this property. Deserialization writes the field directly and skips this
                // substitution.
                if(value == null)
                {
                    jobCredential = JobCredential.Empty;
                }
                else
                {
                    jobCredential = value; 
                }
            }
        }

        /// <summary>
        /// Gets and sets the Credential
        /// </summary>
        public Credential Credential
        {
            get
            {
                return this.credential;
            }
            set
            {
                // Same null substitution as JobCredential, using Credential.Empty.
                if( value == null )
                {
                    this.credential = Credential.Empty;
                }
                else
                {
                    this.credential = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the old target node
        /// </summary>
        [Obsolete("use TargetNode")]
        public TargetNode OldTargetNode
        {
            get{ return node; }
            set
            {
                if (value == null)
                {
                    node = new TargetNode();
                }
                else
                {
                    node = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the target node
        /// </summary>
        public HostAddress TargetNode
        {
            get { return targetNode; }
            set
            {
                if (value == null)
                {
                    targetNode = new HostAddress();
                }
                else
                {
                    targetNode = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the legacy engine
        /// </summary>
        public string LegacyEngine
        {
            get { return legacyEngine; }
            set { legacyEngine = value; }
        }

        /// <summary>
        /// Gets and sets the job namespace
        /// </summary>
        public string JobNamespace
        {
            get { return jobNamespace; }
            set { jobNamespace = value; }
        }

        /// <summary>
        /// Gets and sets the job priority
        /// </summary>
        [DataMember(Name = "Priority", IsRequired = false, Order = 3, EmitDefaultValue = true)]
        public JobPriority Priority
        {
            get { return priority; }
            set { priority = value; }
        }


        // Member Fields (Private)
        [DataMember(Name = "Timeout", Order = 1)] private TimeSpan timeout = TimeSpan.FromMinutes(5);
        /// <summary>
        /// DataContractSerializer writes members by Order, then alphabetically by Name, and expects
        /// them in that order when reading, so changing an Order or Name changes the wire format.
        /// It also skips field initializers, so a member missing from the XML comes back as its
        /// default, e.g. ResultTTL as TimeSpan.Zero rather than five minutes.
        /// </summary>
        [DataMember(Name = "ResultTTL", Order = 1)] private TimeSpan resultTTL = TimeSpan.FromMinutes(5);
        [DataMember(Name = "JobCredential", Order = 1)] private JobCredential jobCredential = JobCredential.Empty;
        [DataMember(Name = "Credential", Order = 2)] private Credential credential = Credential.Empty;
        [DataMember(Name = "JobNamespace", Order = 2)] private string jobNamespace;
		[DataMember(Name = "JobType", Order = 1)] private string typeName;
		[DataMember(Name = "TargetNode", Order = 1)] private TargetNode node = new TargetNode();
        [DataMember(Name = "RunAs", Order = 1)] private bool runas = false;
        [DataMember(Name = "legacyEngine", Order = 2)] private string legacyEngine;
		[DataMember(Name = "JobConfiguration", Order = 1)] private string jobDetailConfiguration;
		[DataMember(Name = "CompressedJobConfiguration", Order = 1)] private byte[] compressedJobDetailConfiguration;
        /// <summary>
        /// This field is serialized as "priority" in addition to the Priority property above, so
        /// the same value is written under both names.
        /// </summary>
        [DataMember(Name = "priority", EmitDefaultValue = true, IsRequired = false, Order = 3)] private JobPriority priority;
        [DataMember(Name = "hostAddress", Order = 2)] private HostAddress targetNode = new HostAddress();

        /// <summary>
        /// A string that represents an XML serialized JobDescription with its gzip compressed data set expanded into the jobDetailConfiguration member.
        /// </summary>
        /// <param name="description"></param>
        /// <returns></returns>
        public static string ToUncompressedXml(JobDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            // Both fields are saved so the instance passed in keeps its compressed form after
            // serialization. With no try/finally, an exception from serialization leaves the
            // instance decompressed.
            byte[] swap = description.compressedJobDetailConfiguration;
            string configurationSwap = description.jobDetailConfiguration;
            description.Decompress();
            string result = SerializationHelper<JobDescription>.ToXmlString(description);
            description.jobDetailConfiguration = configurationSwap;
            description.compressedJobDetailConfiguration = swap;
            return result;
        }

        /// <summary>
        /// Serializes a job description object to a string
        /// </summary>
        /// <param name="description">The JobDescription object to serialize</param>
        /// <returns>A string containing the serialized object that was passed in</returns>
        public static string ToXml(JobDescription description)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            // Writes whichever form is currently held; a compressed description serializes the
            // gzip bytes, not the text.
            return SerializationHelper<JobDescription>.ToXmlString(description);
        }

        /// <summary>
        /// Deserializes a job description string
        /// </summary>
        /// <param name="xml">A string containing an XML serialized JobDescription</param>
        /// <returns>A JobDescription object represented by the data in the passed xml string</returns>
        public static JobDescription FromXml(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            return SerializationHelper<JobDescription>.FromXml(xml);
        }

        /// <summary>
        /// Compresses the job configuration
        /// </summary>
        public void Compress()
        {
            // Null or empty text leaves any existing compressed bytes untouched. A second Compress
            // call is therefore a no-op, because the text is empty by then.
            if (string.IsNullOrEmpty(jobDetailConfiguration))
            {
                return;
            }
            using (MemoryStream outputStream = new MemoryStream())
            {
                GZipStream compressionStream = new GZipStream(outputStream, CompressionMode.Compress);
                int byteCount = Encoding.UTF8.GetByteCount(jobDetailConfiguration);
                compressionStream.Write(Encoding.UTF8.GetBytes(jobDetailConfiguration), 0, byteCount);
                // Closing the gzip stream flushes the final block and trailer into outputStream,
                // so ToArray must come after it. MemoryStream.ToArray still works once the stream
                // is closed.
                compressionStream.Close();

                this.compressedJobDetailConfiguration = outputStream.ToArray();
                // Set to string.Empty, not null. Equals relies on the empty text to switch to
                // comparing the compressed bytes.
                jobDetailConfiguration = string.Empty;
            }
        }

        /// <summary>
        /// Decompresses the job configuration.
        /// </summary>
        public void Decompress()
        {
            if (compressedJobDetailConfiguration == null)
            {
                return;
            }
            using (MemoryStream inputStream = new MemoryStream(compressedJobDetailConfiguration))
            {
                GZipStream decompressionStream = new GZipStream(inputStream, CompressionMode.Decompress);
                StreamReader reader = new StreamReader(decompressionStream, Encoding.UTF8);
                // Decoded as UTF-8 to mirror the encoding used by Compress.
                jobDetailConfiguration = reader.ReadToEnd();
            }

            // Clearing the bytes keeps only one form set, so a later Compress starts from this
            // text.
            this.compressedJobDetailConfiguration = null;
        }

        /// <summary>
        /// Returns whether the jobdescription is equal to the object passed in
        /// </summary>
        /// <param name="obj">object to compare with</param>
        /// <returns>true if the job type, timeout and configuration are equal</returns>
        public override bool Equals(object obj)
        {
            // Only type name, timeout and configuration are compared; credentials, target,
            // namespace and priority are ignored.
            if (obj is JobDescription)
            {
                JobDescription other = (JobDescription)obj;
                // When both texts are empty, both sides count as compressed and their gzip bytes
                // are compared. Otherwise the texts are compared, so a compressed and an
                // uncompressed copy of the same configuration are unequal.
                if (string.IsNullOrEmpty(this.jobDetailConfiguration) && string.IsNullOrEmpty(other.jobDetailConfiguration))
                {
                    return this.typeName == other.typeName
                        && this.timeout == other.timeout
                        && ByteArraysEqual(this.compressedJobDetailConfiguration, other.compressedJobDetailConfiguration);
                }
                else
                {
                    return this.typeName == other.typeName
                        && this.timeout == other.timeout
                        && this.jobDetailConfiguration == other.jobDetailConfiguration;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compares two byte arrays. Used to verify compression results.
        /// </summary>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        /// <returns></returns>
        internal static bool ByteArraysEqual(byte[] b1, byte[] b2)
        {
            // The same reference, including both null, counts as equal; exactly one null counts as
            // unequal.
            if (b1 == b2)
            {
                return true;
            }
            if (b1 == null || b2 == null)
            {
                return false;
            }
            if (b1.Length != b2.Length)
            {
                return false;
            }

            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
