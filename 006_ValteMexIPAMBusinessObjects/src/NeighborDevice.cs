/*
 * Represents one neighbor device row with its id, a subnet id and an optional job Guid, and
 * serializes it through the data contract. FromDataReader is the loading path. It checks the
 * required columns, fills an instance created with change tracking off, accepts those values as
 * the baseline, and then switches tracking on. After that, edits to SubnetId and JobId go through
 * ChangePropertyValue. The EIM constants name both the entity and the columns the reader must
 * supply. Clone makes a shallow copy without the change collections, the validation members throw
 * NotSupportedException, and the audit property list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;
using DBF = ValteMex.Orion.Common.DatabaseFunctions;


namespace ValteMex.IPAM.BusinessObjects
{
	/// <summary>
	/// NeighborDevice business objects to store IP network related information.
	/// </summary>
	[DataContract(Name = "NeighborDevice", Namespace = "http://www.valtemex.com/ipam")]
	public class  NeighborDevice : BusinessObjectBase, IValidate, IAuditable, ICloneable
	{
		#region EIM alias constants

		public const string EIM_ENTITYNAME             = "IPAM.NeighborDevice";
		public const string EIM_NEIGHBORDEVICEID       = "NeighborDeviceId";
		public const string EIM_SUBNETID           = "SubnetId";
		public const string EIM_JOBID             = "JobId";

		#endregion

		#region Fields

		[DataMember(Name = "NeighborDeviceId")]
		internal int _neighborDeviceId = 0;
		[DataMember(Name = "SubnetId")]
		internal int _subnetId = 0;
		[DataMember(Name = "JobId")]
		internal Guid _jobId;

		#endregion

		#region Public Properties
		public int NeighborDeviceId
		{
			get { return _neighborDeviceId; }
			// This setter assigns the field directly, while SubnetId and JobId route through
			// ChangePropertyValue.
			set { _neighborDeviceId = value; }
		}
		/// <summary>
		/// Get or Set IP Subnet ID.
		/// </summary>
		public int SubnetId
		{
			get { return _subnetId; }
			set { ChangePropertyValue<NeighborDevice, int>(ref _subnetId, o => o.SubnetId, value); }
		}
		public Guid JobId
		{
			get { return _jobId; }
			set { ChangePropertyValue<NeighborDevice, Guid>(ref _jobId, o => o.JobId, value); }
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the NeighborDevice class. 
		/// </summary>
		public NeighborDevice() {}

		private NeighborDevice(bool trackChanges)
			: base(trackChanges) {}

		#endregion

		public static IEnumerable<string> EIM_ALLPROPERTIES
		{
			// Each enumeration re-runs GetEntityProperties, so callers get a fresh sequence of the
			// three column names every time.
			get { foreach (var i in GetEntityProperties()) yield return i; }
		}

		public static IEnumerable<string> GetEntityProperties()
		{
			string[] props = 
			{
				EIM_NEIGHBORDEVICEID,
				EIM_SUBNETID,
				EIM_JOBID
			};

			foreach (var p in props)
			{
				yield return p;
			}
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

		#region IAuditable Members

		/// <summary>
		/// Because the array is empty, PropertiesToAudit yields nothing, and
		/// BusinessObjectToDataRow hands AuditHelper no properties.
		/// </summary>
		private static readonly string[] _allauditprops =new string[0];

		public IEnumerable<string> PropertiesToAudit
		{
			get
			{
				foreach(var s in _allauditprops)
					yield return s;
			}
		}

		public DataRow BusinessObjectToDataRow()
		{
			return AuditHelper.ToDataRow(this, PropertiesToAudit);
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			NeighborDevice newNeighborDevice = (NeighborDevice)this.MemberwiseClone();
			// MemberwiseClone copies the references to the change collections, so they are nulled
			// here to keep the copy from sharing the original's recorded changes.
			newNeighborDevice.PropertyChanges = null;
			newNeighborDevice.CustomPropertyChanges = null;
			return newNeighborDevice;
		}

		#endregion

		public static NeighborDevice FromDataReader(IDataReader reader)
		{
			#region Validation

			if (reader == null) throw new ArgumentNullException("reader must not be null");

			// Both NeighborDeviceId and SubnetId must be present and non-NULL.
			int neighborDeviceIdOrdinal = reader.GetOrdinal(EIM_NEIGHBORDEVICEID);
			if (neighborDeviceIdOrdinal < 0) throw new InvalidOperationException("NeighborDeviceId is not present within dataset");
			if (reader.IsDBNull(neighborDeviceIdOrdinal)) throw new InvalidOperationException("NeighborDeviceId is not allowed to be NULL");

			int subnetIdOrdinal = reader.GetOrdinal(EIM_SUBNETID);
			if (subnetIdOrdinal < 0) throw new InvalidOperationException("SubnetId is not present within dataset");
			if (reader.IsDBNull(subnetIdOrdinal)) throw new InvalidOperationException("SubnetId is not allowed to be NULL");

			// JobId must be present as a column, but NULL is allowed and handled when the value is
			// read.
			int jobIdOrdinal = reader.GetOrdinal(EIM_JOBID);
			if (jobIdOrdinal < 0) throw new InvalidOperationException("JobId is not present within dataset");

			#endregion

			// Tracking is off while the loaded values are set. AcceptChanges then fixes them as
			// the baseline before tracking is enabled, and reversing that order would start
			// tracking before the baseline exists.
			NeighborDevice data = new NeighborDevice(false);
			data.NeighborDeviceId = DBF.GetInt32(reader, neighborDeviceIdOrdinal);
			data.SubnetId = reader.GetInt32(subnetIdOrdinal);
			// A NULL JobId leaves _jobId at its default, Guid.Empty.
			if (!reader.IsDBNull(jobIdOrdinal)) data.JobId = DBF.GetGuid(reader, jobIdOrdinal);

			data.AcceptChanges();
			data.TrackChanges = true;  // start monitoring changes.

			return data;
		}

		public override string ToString()
		{
			// Produces text such as "NeighborDeviceId: 5, SubnetId: 12, JobId:
			// 00000000-0000-0000-0000-000000000000" when the JobId column was NULL.
			return String.Format("NeighborDeviceId: {0}, SubnetId: {1}, JobId: {2}",
				NeighborDeviceId, SubnetId, JobId);
		}
	}
}
