/*
 * Holds one DNS record and builds it either from a database reader or from the attributes of an
 * XML node, keyed by the EIM name constants. Every property setter goes through the base class's
 * ChangePropertyValue. Both factory methods assign the values, call AcceptChanges and then set
 * TrackChanges to true. The audit members turn fixed lists of property names into DataRows through
 * AuditHelper. IsPropertyDirty answers from the base class's PropertyChanges map.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

using ValteMex.IPAM.Common;
using ValteMex.Logging;
using ValteMex.Orion.Common;

using Type = ValteMex.IPAM.BusinessObjects.DNS.Type;

namespace ValteMex.IPAM.BusinessObjects
{
	/// <summary>
	/// Business object of DnsRecord. Remarks.
	/// </summary>
	[DataContract(Name="DnsRecord", Namespace="http://www.valtemex.com/ipam")]
    [KnownType(typeof(Type))]
	public partial class DnsRecord : BusinessObjectBase, IValidate, IAuditable, ICloneable
	{
		#region EIM

		/// <summary>
		/// The same strings serve as reader column names, XML attribute names and audit property
		/// names.
		/// </summary>
		public const string EIM_ENTITYNAME = "IPAM.DnsRecord";
		public const string EIM_DNSRECORDID = "DnsRecordId";
		public const string EIM_DNSZONEID = "DnsZoneId";
		public const string EIM_NAME = "Name";
		public const string EIM_TYPE = "Type";
		public const string EIM_DATA = "Data";
		public const string EIM_IPADDRESSN = "IPAddressN";

		#endregion

		#region Private Members

		/// <summary>
		/// The ids start at -1, and both factory methods replace them with required values.
		/// </summary>
		[DataMember(Name="DnsRecordId")] internal int _dnsRecordId = -1;
		[DataMember(Name="DnsZoneId")] internal int _dnsZoneId = -1;
		[DataMember(Name="Name")] internal string _name;
		/// <summary>
		/// Type keeps Unknown whenever the source gives no usable type.
		/// </summary>
		[DataMember(Name="Type")] internal Type _type = Type.Unknown;
		[DataMember(Name="Data")] internal string _data;
		/// <summary>
		/// The address is kept as a nullable Guid, and null means no address.
		/// </summary>
		[DataMember(Name="IPAddressN")] internal Guid? _ipAddressN;

		/// <summary>
		/// Auditing and change tracking cover only Name, Type and Data; the ids and the address are
		/// left out.
		/// </summary>
		private static string[] _allauditprops = new string[] { EIM_NAME, EIM_TYPE, EIM_DATA };
		private static string[] _trackChanges = new string[] { EIM_NAME, EIM_TYPE, EIM_DATA };

		#endregion

		#region Properties

		public int DnsRecordId
		{
			get { return _dnsRecordId; }
			set { this.ChangePropertyValue<DnsRecord, int>(ref _dnsRecordId, o => o.DnsRecordId, value); }
		}

		public int DnsZoneId
		{
			get { return _dnsZoneId; }
			set { this.ChangePropertyValue<DnsRecord, int>(ref _dnsZoneId, o => o.DnsZoneId, value); }
		}

		public string Name
		{
			get { return _name; }
			set { this.ChangePropertyValue<DnsRecord, string>(ref _name, o => o.Name, value); }
		}

		public Type Type
		{
			get { return _type; }
			set { this.ChangePropertyValue<DnsRecord, Type>(ref _type, o => o.Type, value); }
		}

		public string Data
		{
			get { return _data; }
			set { this.ChangePropertyValue<DnsRecord, string>(ref _data, o => o.Data, value); }
		}

		/// <summary>
		/// This property is write-only: it converts the address to a SqlGuid with IPStorageHelper
		/// and then to a Guid through its bytes.
		/// </summary>
		public IPAddress IPAddress
		{
			set
			{
				this.ChangePropertyValue<DnsRecord, Guid?>(ref _ipAddressN, o => o.IPAddressN,
					new Guid(IPStorageHelper.IntoSqlGuid(value).ToByteArray()));
			}
		}

		public SqlGuid? IPAddressN
		{
			// When there is no address the getter returns SqlGuid.Null and not a null nullable, so
			// the result always has a value and emptiness shows only through IsNull.
			get { return _ipAddressN.HasValue ? new SqlGuid(_ipAddressN.Value) : SqlGuid.Null; }
			// Unwraps twice, first the nullable and then SqlGuid.Value.
			private set { this.ChangePropertyValue<DnsRecord, Guid?>(ref _ipAddressN, o => o.IPAddressN, value.Value.Value); }
		}

		#endregion

		#region Audit

		/// <summary>
		/// Lists all six column names, including the two ids and the address that are not audited.
		/// </summary>
		public static IEnumerable<string> EIM_ALLPROPERTIES
		{
			get
			{
				foreach (string property in new string[] { EIM_DNSRECORDID, EIM_DNSZONEID, EIM_NAME, EIM_TYPE, EIM_DATA, EIM_IPADDRESSN })
					yield return property;
			}
		}

		public IEnumerable<string> PropertiesToAudit
		{
			get
			{
				foreach (string property in _allauditprops)
					yield return property;
			}
		}

		public DataRow BusinessObjectToDataRow()
		{
			return AuditHelper.ToDataRow(this, PropertiesToAudit);
		}

		/// <summary>
		/// A null or empty name throws. If no change map exists the answer is false; otherwise it
		/// is whether the map has that name as a key.
		/// </summary>
		public bool IsPropertyDirty(string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException("propertyName");
			if (PropertyChanges == null) return false;
			return PropertyChanges.ContainsKey(propertyName);
		}

		public IEnumerable<string> PropertiesToTrackChanges
		{
			get
			{
				foreach (string property in _trackChanges)
					yield return property;
			}
		}

		public DataRow BOTrackChangesToDataRow()
		{
			return AuditHelper.ToDataRow(this, PropertiesToTrackChanges);
		}

		#endregion
		
		#region Constructors
		
		/// <summary>
		/// base constructor
		/// </summary>
		public DnsRecord() : base() { }

        /// <summary>
        /// FromDataReader uses this with false, so the values it loads are assigned with tracking
        /// off.
        /// </summary>
        private DnsRecord(bool trackChanges) : base(trackChanges) { }
	
		#region DataReaders
				
		/// <summary>
		/// Creates a DnsRecord from a DataReader
		/// </summary>
		/// <param name="reader">DataReader to create DnsRecord from.</param>
		/// <returns>DnsRecord BusinessObject</returns>
		public static DnsRecord FromDataReader(IDataReader reader)
		{
			if (reader == null) throw new ArgumentNullException("reader must not be null");
			IDataReader currentReader = reader;
			// get ordinals
			int ordinalDnsRecordId = reader.GetOrdinal(EIM_DNSRECORDID);
			int ordinalDnsZoneId = reader.GetOrdinal(EIM_DNSZONEID);
			int ordinalName = reader.GetOrdinal(EIM_NAME);
			int ordinalType = reader.GetOrdinal(EIM_TYPE);
			int ordinalData = reader.GetOrdinal(EIM_DATA);
			int ordinalIPAddressN = reader.GetOrdinal(EIM_IPADDRESSN);
			// verify that required keys are not null
			if (reader.IsDBNull(ordinalDnsRecordId)) throw new InvalidOperationException("DnsRecordId is not allowed to be NULL");			
			if (reader.IsDBNull(ordinalDnsZoneId)) throw new InvalidOperationException("DnsZoneId is not allowed to be NULL");			
			DnsRecord tmpDnsRecord = new DnsRecord(false);
			tmpDnsRecord.DnsRecordId = reader.GetInt32(ordinalDnsRecordId);
			tmpDnsRecord.DnsZoneId = reader.GetInt32(ordinalDnsZoneId);
			if (!reader.IsDBNull(ordinalName)) tmpDnsRecord.Name = DatabaseFunctions.GetString(currentReader, ordinalName);
			if (!reader.IsDBNull(ordinalType))
			{
			    // The type is read as a byte and widened: a stored 5 becomes (Type)5. If the
			    // conversion throws, Type falls back to Unknown.
			    Int32 enumValue = DatabaseFunctions.GetByte(currentReader, ordinalType);
			    try
			    {
			        tmpDnsRecord.Type = (Type) Enum.ToObject(typeof (Type), enumValue);
			    }
			    catch (Exception)
			    {
			       tmpDnsRecord.Type = Type.Unknown;
			    }
			}
            if (!reader.IsDBNull(ordinalData)) tmpDnsRecord.Data = DatabaseFunctions.GetString(currentReader, ordinalData);
			if (!reader.IsDBNull(ordinalIPAddressN)) tmpDnsRecord.IPAddressN = (SqlGuid) DatabaseFunctions.GetGuid(currentReader, ordinalIPAddressN);
			// The record is returned with tracking switched on, and only after AcceptChanges has
			// run on the loaded values.
			tmpDnsRecord.AcceptChanges();
		    tmpDnsRecord.TrackChanges = true;
		    return tmpDnsRecord;		
		}

        public static DnsRecord FromXmlNode(XmlNode node)
        {
            // Unlike FromDataReader, this uses the public constructor, so tracking during loading
            // follows the base class default.
            var record = new DnsRecord();
            if (node == null) throw new ArgumentNullException("node must not be null");
            // get ordinals
            XmlAttribute dnsRecordIdAttribute = node.Attributes[EIM_DNSRECORDID];
            // verify that required keys are not null
            if (dnsRecordIdAttribute == null) throw new InvalidOperationException("DnsRecordId is not allowed to be NULL");
            XmlAttribute dnsZoneIdAttribute = node.Attributes[EIM_DNSZONEID];
            // verify that required keys are not null
            if (dnsZoneIdAttribute == null ) throw new InvalidOperationException("DnsZoneId is not allowed to be NULL");
            XmlAttribute nameAttribute = node.Attributes[EIM_NAME];            
            XmlAttribute typeAttribue = node.Attributes[EIM_TYPE];            
            XmlAttribute dataAttribute = node.Attributes[EIM_DATA];            
            XmlAttribute iPAddressNAttribute = node.Attributes[EIM_IPADDRESSN];           

            // int.Parse throws on text that is not a number; only these two attributes are
            // required.
            record.DnsRecordId = int.Parse(dnsRecordIdAttribute.Value);            
            record.DnsZoneId = int.Parse(dnsZoneIdAttribute.Value);            

            // The type is set only when the attribute parses as an integer: "28" gives (Type)28.
            // Text that does not parse leaves Type as Unknown.
            Int32 enumValue = -1;
            if ((typeAttribue != null) && (!string.IsNullOrEmpty(typeAttribue.Value)) && (Int32.TryParse(typeAttribue.Value, out enumValue)))
            {
                try
                {
                    record.Type = (Type)Enum.ToObject(typeof(Type), enumValue);
                }
                catch (Exception)
                {
                    record.Type = Type.Unknown;
                }
            }
            // An empty attribute is treated as missing, so Name or Data stays null.
            if ((nameAttribute != null) && (!string.IsNullOrEmpty(nameAttribute.Value))) record.Name = nameAttribute.Value;
            if ((dataAttribute != null) && (!string.IsNullOrEmpty(dataAttribute.Value))) record.Data = dataAttribute.Value;
            // The Guid constructor throws on malformed text, and the Guid then converts through
            // SqlGuid into the private setter.
            if ((iPAddressNAttribute != null) && (!string.IsNullOrEmpty(iPAddressNAttribute.Value))) record.IPAddressN = new Guid(iPAddressNAttribute.Value);
            
            record.AcceptChanges();
            record.TrackChanges = true;
            return record;
        }

	   #endregion DataReaders

        #region DatabaseOperations

        #endregion DatabaseOperations
		#region Clone
		/// <summary>
		/// Clone method
		/// </summary>
		/// <returns>object - DnsRecord</returns>
		public object Clone()
		{
			// MemberwiseClone copies every field. Setting both change maps to null makes
			// IsPropertyDirty return false on the clone for every property.
			DnsRecord tmpClone = (DnsRecord) base.MemberwiseClone();
			tmpClone.PropertyChanges = null;
			tmpClone.CustomPropertyChanges = null;
			return tmpClone;
		}
		#endregion
		#endregion
	}
}
