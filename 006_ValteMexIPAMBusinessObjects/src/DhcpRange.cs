/*
 * DhcpRange holds one DHCP address range: its owning scope, IPv4 start and end addresses, and
 * range type, serialized through data-contract names that double as database column names. Each
 * address setter trims and validates its input as IPv4, then stores both the text and a Guid form
 * built by IPStorageHelper, so the two stay in step. Every setter raises a dirty flag when the
 * value differs. FromDataReader builds a range from a database row through those same setters and
 * then clears the flag, so a freshly loaded range reads as unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using ValteMex.IPAM.Common;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
	/// <summary>
	/// DhcpRange definition and class
	/// </summary>
	[DataContract(Name="DhcpRange", Namespace="http://ipam.example/ipam")]
	[KnownType(typeof(DhcpRangeType))]
	public class DhcpRange
	{
		#region Properties / entities
		public const string EIM_ENTITYNAME = "IPAM.DhcpRange";
		public const string EIM_SCOPEID = "ScopeId";
		public const string EIM_STARTADDRESS = "StartAddress";
		public const string EIM_STARTADDRESSN = "StartAddressN";
		public const string EIM_ENDADDRESS = "EndAddress";
		public const string EIM_ENDADDRESSN = "EndAddressN";
		public const string EIM_RANGETYPE = "RangeType";

		/// <summary>
		/// Identifier of the scope this range belongs to
		/// </summary>
		[DataMemberAttribute(Name = EIM_SCOPEID)]
		internal Int32? _scopeId;

		/// <summary>
		/// First address within this range
		/// </summary>
		[DataMemberAttribute(Name = EIM_STARTADDRESS)]
		internal String _startAddress;

		/// <summary>
		/// Integer representation of <c>StartAddress</c>
		/// </summary>
		[DataMemberAttribute(Name = EIM_STARTADDRESSN)]
		internal Guid? _startAddressN;

		/// <summary>
		/// Last address within this range.
		/// </summary>
		[DataMemberAttribute(Name = EIM_ENDADDRESS)]
		internal String _endAddress;

		/// <summary>
		/// Integer representation of <c>EndAddress</c>
		/// </summary>
		[DataMemberAttribute(Name = EIM_ENDADDRESSN)]
		internal Guid? _endAddressN;

		/// <summary>
		/// Type of range
		/// </summary>
		[DataMemberAttribute(Name = EIM_RANGETYPE)]
		internal DhcpRangeType _rangeType = DhcpRangeType.Unknown;


		/// <summary>
		/// This is set by the setters and cleared only through IsDirty. Once true, later setters
		/// never reset it, because they OR into it.
		/// </summary>
		private bool _isDirty = false;


		/// <summary>
		/// Null and negative are interchangeable here. Setting -5 stores null, and reading it back
		/// then gives -1.
		/// </summary>
		public Int32 ScopeId { get { if(!_scopeId.HasValue) return -1; else return _scopeId.Value; } set { if(value < 0) _scopeId = null; else _scopeId = value; } }

		public String StartAddress
		{
			get
			{
				return _startAddress;
			}
			set
			{
				IPAddress ip;
				String val;

				// A null value only flags dirtiness when an address was set. Both the stored text
				// and the Guid form are left as they are.
				if(null==value)
				{
					_isDirty |= (null!=_startAddress);
				}
				else
				{
					_isDirty |= (value!=_startAddress);
					val = value.Trim();

					if(!IPAddress.TryParse(val, out ip) || AddressFamily.InterNetwork!=ip.AddressFamily)
						throw new ArgumentException("IPAddress is not a valid IPv4 address");

					// The Guid form is assigned before the text. Both are written only after
					// validation passes, so a rejected value changes neither.
					_startAddressN = new Guid(IPStorageHelper.IntoSqlGuid(ip).ToByteArray());
					_startAddress = val;
				}
			}
		}
		
		/// <summary>
		/// This returns SqlGuid.Null until an address has been set, so the value can go straight
		/// into a SQL parameter.
		/// </summary>
		public SqlGuid StartAddressN { get { return (!_startAddressN.HasValue) ? SqlGuid.Null : new SqlGuid(_startAddressN.Value); } }

		public String EndAddress
		{
			get
			{
				return _endAddress;
			}
			set
			{
				IPAddress ip;
				String v;

				if(null==value)
				{
					_isDirty |= (null!=_endAddress);
				}
				else
				{
					_isDirty |= (value!=_endAddress);
					v = value.Trim();

					if(!IPAddress.TryParse(v, out ip) || AddressFamily.InterNetwork!=ip.AddressFamily)
						throw new ArgumentException("IPAddress is not a valid IPv4 address");

					_endAddressN = new Guid(IPStorageHelper.IntoSqlGuid(ip).ToByteArray());
					_endAddress = v;
				}
			}
		}

		public SqlGuid EndAddressN { get { return (!_endAddressN.HasValue) ? SqlGuid.Null : new SqlGuid(_endAddressN.Value); } }

		public DhcpRangeType RangeType
		{
			get
			{
				return _rangeType;
			}
			set
			{
				_isDirty |= (value!=_rangeType);
				_rangeType = value;
			}
		}

		public Boolean IsDirty
		{
			get { return _isDirty; }
			set { _isDirty = value; }
		}

		/// <summary>
		/// This yields the six column names in declaration order. Each call starts a fresh
		/// sequence.
		/// </summary>
		public static IEnumerable<String> EIM_ALLPROPERTIES 
		{
			get
			{
				yield return EIM_SCOPEID;
				yield return EIM_STARTADDRESS;
				yield return EIM_STARTADDRESSN;
				yield return EIM_ENDADDRESS;
				yield return EIM_ENDADDRESSN;
				yield return EIM_RANGETYPE;
			}
		}
		#endregion

		/// <summary>
		/// Instantiates a DhcpRange from an IDataReader
		/// </summary>
		/// <param name="reader">IDataReader containing the scope data</param>
		/// <returns>The DhcpRange</returns>
		public static DhcpRange FromDataReader(IDataReader reader)
		{
			// ScopeId is the only required column. The other three may be NULL and are then left
			// at their defaults.
			if(null==reader)
				throw new ArgumentNullException("reader must not be null");

			int IX_SCOPEID;
			int IX_STARTADDRESS;
			int IX_ENDADDRESS;
			int IX_RANGETYPE;
			byte _byte;
			DhcpRange range;

			IX_SCOPEID = reader.GetOrdinal(EIM_SCOPEID);

			if(IX_SCOPEID < 0)
				throw new InvalidOperationException("ScopeId is not present within dataset");
			if(reader.IsDBNull(IX_SCOPEID))
				throw new InvalidOperationException("ScopeId is not allowed to be NULL");
			
			range = new DhcpRange();
			IX_STARTADDRESS = reader.GetOrdinal(EIM_STARTADDRESS);
			IX_ENDADDRESS = reader.GetOrdinal(EIM_ENDADDRESS);
			IX_RANGETYPE = reader.GetOrdinal(EIM_RANGETYPE);

			// This goes through the ScopeId setter. A negative stored id therefore becomes an
			// unset scope.
			range.ScopeId = reader.GetInt32(IX_SCOPEID);
			if(!reader.IsDBNull(IX_STARTADDRESS))range.StartAddress = DatabaseFunctions.GetString(reader, IX_STARTADDRESS);
			if(!reader.IsDBNull(IX_ENDADDRESS))range.EndAddress = DatabaseFunctions.GetString(reader, IX_ENDADDRESS);
			if(!reader.IsDBNull(IX_RANGETYPE))
			{
				_byte = DatabaseFunctions.GetByte(reader, IX_RANGETYPE);
				// If converting the stored byte to DhcpRangeType throws any exception, the range
				// type falls back to Unknown instead of failing the whole row.
				try
				{
					range.RangeType = (DhcpRangeType) Enum.ToObject(typeof(DhcpRangeType), _byte);
				}
				catch(Exception)
				{
					range.RangeType = DhcpRangeType.Unknown;
				}
			}

			// The setters above marked the range dirty while loading. Clearing the flag makes a
			// loaded row start clean.
			range.IsDirty = false;
			return range;
		}
	}
}
