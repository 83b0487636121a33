/*
 * Holds one custom attribute definition: its column name, display text and order, database and
 * runtime type strings, value constraint, participating tables and attribute type. Each setter ORs
 * a change into a dirty flag. The ValueDbType setter also rejects any type string that
 * TryGetValueBaseType and TryGetValueTextLength cannot read as varchar or nvarchar with a one to
 * four digit length. FromDataReader fills a new instance from the reader's current row by the EIM_
 * column names, writes the stored database type straight into its field so that check is skipped,
 * and clears the dirty flag last. Auditing reads a fixed property list through AuditHelper.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Data;
using System.Text.RegularExpressions;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name="AttrDefine", Namespace=ProtoNamespaces.ProtoNamespace)]
    public class AttrDefine : IValidate, IAuditable, ICloneable
    {

		/// <summary>
		/// Column names read by FromDataReader and listed by EIM_ALLPROPERTIES; changing one
		/// changes which database column is read.
		/// </summary>
		public const string EIM_ENTITYNAME = "IPAM.AttrDefine";

		public const string EIM_ATTRID = "AttrId";
		public const string EIM_ATTRIBUTETYPEID = "AttributeTypeID";
		public const string EIM_COLUMNNAME = "ColumnName";
		public const string EIM_DISPLAYNAME = "DisplayName";
		public const string EIM_LINKTITLE = "LinkTitle";
		public const string EIM_DISPLAYORDER = "DisplayOrder";
		public const string EIM_DESCRIPTION = "Description";
		public const string EIM_VALUERTTYPE = "ValueRtType";
		public const string EIM_VALUEDBTYPE = "ValueDbType";
		public const string EIM_VALUECONSTRAINT = "ValueConstraint";
		public const string EIM_TABLEPARTICIPANTS = "TableParticipants";

		public const string TIM_GROUPNODES = "groups";
		public const string TIM_IPNODES = "ips";

		/// <summary>
		/// Null means the definition has no stored key yet; the AttrId property shows that as -1
		/// and IsNew tests for it.
		/// </summary>
		[DataMember(Name="AttrId")]
		internal int? _attrId;

		[DataMember(Name="ColumnName")]
		internal string _columnName;

		[DataMember(Name="DisplayName")]
		internal string _displayName;

		[DataMember(Name="DisplayOrder")]
		internal int _displayOrder;

		[DataMember(Name="Description")]
		internal string _description;

		[DataMember(Name="ValueRtType")]
		internal string _runtimeType;

		[DataMember(Name="ValueDbType")]
		internal string _databaseType;

		[DataMember(Name="ValueConstraint")]
		internal string _valueConstraint;

		[DataMember(Name="TableParticipants")]
		internal string _tableParticipants;

		[DataMember(Name="AttributeType")]
		internal AttributeType _attributeType;

		[DataMember(Name="LinkTitle")]
		internal string _linkTitle;


		/// <summary>
		/// Not a data member, so it is not carried across serialization and a deserialized object
		/// starts with it false.
		/// </summary>
		private bool _isDirty;

		//-------------------------------------------------
		// Business Object Properties
		//-------------------------------------------------
		
		public int AttrId
		{ 
			get
			{
				// A never-assigned definition therefore reads back AttrId -1.
				if (!_attrId.HasValue)
					return -1;

				return _attrId.Value;
			}
		        set 
			{
				// Any negative value, not just -1, clears the key, so setting -5 reads back as -1.
				// Unlike the other setters, this one does not touch _isDirty.
				if (value < 0)
					_attrId = null;
				else
					_attrId = new int?(value);
			}
		}

		public string ColumnName
		{ 
			get { return _columnName; }
			set 
			{ 
				// The OR keeps the flag set once any change is seen, even if the old value is
				// later restored; only assigning IsDirty clears it. String != compares by value,
				// so assigning an equal string leaves the flag alone.
				_isDirty |= value != _columnName;
				_columnName = value;
			}
		}

		public string DisplayName
		{ 
			get { return _displayName; }
			set 
			{ 
				_isDirty |= value != _displayName;
				_displayName = value;
			}
		}
		
		public int DisplayOrder
		{
			get { return _displayOrder; }
			set 
			{ 
				_isDirty |= value != _displayOrder;
				_displayOrder = value;
			}
		}
				
		public string Description
		{ 
			get { return _description; }
			set 
			{ 
				_isDirty |= value != _description;
				_description = value;
			}
		}

		public string ValueRtType
		{ 
			get { return _runtimeType; }
			set 
			{ 
				_isDirty |= value != _runtimeType;
				_runtimeType = value;
			}
		}

		public AttributeType AttributeType
		{ 
			get { return _attributeType; }
			set 
			{ 
				_isDirty |= value != _attributeType;
				_attributeType = value;
			}
		}		

		public string LinkTitle
		{ 
			get { return _linkTitle; }
			set 
			{ 
				_isDirty |= value != _linkTitle;
				_linkTitle = value;
			}
		}

		public static bool TryGetValueBaseType(string ValueDbType, out SqlDbType basetype)
		{
			// An out parameter must be assigned before any return, so on a false result this Int
			// means nothing and callers must check the return value.
			basetype = System.Data.SqlDbType.Int;

			if(ValueDbType == null)
				throw new ArgumentNullException("Database Value Type must not be null");

			// Only the text before the first '(' names the type, trimmed and compared
			// case-insensitively: " NVarChar (50)" gives "NVarChar", which matches NVarChar.
			int parenBegin = ValueDbType.IndexOf('(');
			string basetypeName = parenBegin < 0 ? ValueDbType : ValueDbType.Substring(0, parenBegin);
			basetypeName = basetypeName.Trim();

			// A blank string, or one that starts with '(', has no type name and is rejected.
			if ( basetypeName == string.Empty)
				return false;

			if ( basetypeName.Equals("nvarchar", StringComparison.OrdinalIgnoreCase) )
			{
				basetype = SqlDbType.NVarChar;
				return true;
			}

			if ( basetypeName.Equals("varchar", StringComparison.OrdinalIgnoreCase) )
			{
				basetype = SqlDbType.VarChar;
				return true;
			}

			// Every other type name, such as int or char, is reported unsupported.
			return false;
		}

		public static bool TryGetValueTextLength(string ValueDbType, out int length)
		{
			length = -1;
			SqlDbType basetype;
			// A null type string reaches TryGetValueBaseType and throws there instead of returning
			// false.
			if ( !TryGetValueBaseType(ValueDbType, out basetype) )
				return false;

			if ( basetype != SqlDbType.VarChar && basetype != SqlDbType.NVarChar )
				return false;

			int parenBegin = ValueDbType.IndexOf('(');
			// The substring keeps the '(' so the pattern can demand the whole parenthesised
			// suffix.
			string stringtypelength = parenBegin < 0 ? string.Empty : ValueDbType.Substring(parenBegin);

			// Only one to four digits inside parentheses, with optional spaces, pass:
			// "nvarchar(100)" gives 100 and "varchar( 50 ) " gives 50, while "nvarchar",
			// "nvarchar(max)" and "nvarchar(12345)" fail. Four digits cap the value at 9999, so
			// int.Parse cannot overflow.
			System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(stringtypelength, @"^\s*\(\s*([0-9]{1,4})\s*\)\s*$");
			if ( !m.Success )
				return false;

			length = int.Parse(m.Groups[1].Value);
			return true;
		}

		
		public string ValueDbType
		{ 
			get { return _databaseType; }
			set 
			{ 
				SqlDbType basetype;
				// Both checks run before the assignment, so a rejected value leaves the field and
				// the dirty flag unchanged; a null value throws ArgumentNullException from
				// TryGetValueBaseType.
				if ( !TryGetValueBaseType(value, out basetype) )
					throw new NotSupportedException(
						string.Format("Custom Field Database Type '{0}' is not supported.", value));

				// Only varchar and nvarchar get past the check above, so every accepted value must
				// also carry a length.
				if ( basetype == SqlDbType.NVarChar || basetype == SqlDbType.VarChar )
				{
					int length;
					if ( !TryGetValueTextLength(value, out length) )
						throw new ArgumentOutOfRangeException(
							String.Format("Custom Field Database Type '{0}' must be in the following format: nvarchar(100)", value));
				}

				_isDirty |= value != _databaseType;
				_databaseType = value;
			}
		}

		public string ValueConstraint
		{ 
			get { return _valueConstraint; }
			set 
			{ 
				_isDirty |= value != _valueConstraint;
				_valueConstraint = value;
			}
		}

		public string TableParticipants
		{
			get { return _tableParticipants; }
			set
			{
				_isDirty |= value != _tableParticipants;
				_tableParticipants = value;
			}
		}
		
        /// <summary>
        /// FromDataReader sets this to false after loading; callers can also reset it themselves.
        /// </summary>
        public bool IsDirty
        {
			get { return _isDirty; }
			set { _isDirty = value; }
		}

        public bool IsNew
        {
			// True while _attrId is null, since AttrId then reads -1.
			get { return this.AttrId < 0; }
		}

		//-------------------------------------------------
		// IValidate Interface Methods
		//-------------------------------------------------
		public bool IsValid
		{
			get { throw new NotImplementedException(); }
		}
		public void Validate()
		{
			throw new NotImplementedException();
		}

		//-------------------------------------------------
		// IAuditable Interface Methods
		//-------------------------------------------------
		static string[] _allauditprops = new string[]{
			"ColumnName",
			"DisplayName",
			"LinkTitle",
			"Description",
			"ValueRtType",
			"ValueDbType",
			"ValueConstraint",
			"TableParticipants"

		};

		/// <summary>
		/// Yields the names one by one from the shared static array, so callers cannot change the
		/// list. AttrId, DisplayOrder and AttributeType are not audited.
		/// </summary>
		public IEnumerable<string> PropertiesToAudit {
			get {
				foreach (string s in _allauditprops)
					yield return s;
			}
		}
		
		public DataRow BusinessObjectToDataRow()
		{
			// Builds the audit row from exactly the names PropertiesToAudit yields.
			return AuditHelper.ToDataRow(this,this.PropertiesToAudit);
		}

		/// <summary>
		/// Yields every EIM_ column name in declared order, including the key and attribute type id
		/// that the audit list leaves out.
		/// </summary>
		public static IEnumerable<string> EIM_ALLPROPERTIES {
			get{
				yield return EIM_ATTRID;
				yield return EIM_ATTRIBUTETYPEID;
				yield return EIM_COLUMNNAME;
				yield return EIM_DISPLAYNAME;
				yield return EIM_LINKTITLE;
				yield return EIM_DISPLAYORDER;
				yield return EIM_DESCRIPTION;
				yield return EIM_VALUERTTYPE;
				yield return EIM_VALUEDBTYPE;
				yield return EIM_VALUECONSTRAINT;
				yield return EIM_TABLEPARTICIPANTS;
			}
		}

		/// <summary>
		/// Matches the key against a comma-separated list after trimming each entry, ignoring case:
		/// "1, 5 ,7" contains "5". A null list gives false, and a null key never matches.
		/// </summary>
		public static bool KeyInIdList(string idlist, string key)
		{
			if ( idlist == null ) return false;

			foreach ( string id in idlist.Split(',') )
			{
				string trimmedId = id.Trim();
				if ( trimmedId.Equals(key, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		//-------------------------------------------------
		// Common Code Shared Across All EIM Objects
		//-------------------------------------------------
		public static AttrDefine FromDataReader(IDataReader reader)
		{
			if(reader == null) throw new ArgumentNullException("reader must not be null");
			// The key column is required and must not hold NULL; every other column below is also
			// looked up by name.
			int KEYIndex = reader.GetOrdinal(EIM_ATTRID);
			if(KEYIndex < 0) throw new InvalidOperationException("AttrId is not present within dataset");
			if(reader.IsDBNull(KEYIndex)) throw new InvalidOperationException("AttrId is not allowed to be NULL");
			AttrDefine instance = new AttrDefine();

			int ColumnNameIndex = reader.GetOrdinal(EIM_COLUMNNAME);
			int DisplayNameIndex = reader.GetOrdinal(EIM_DISPLAYNAME);
			int DisplayOrderIndex = reader.GetOrdinal(EIM_DISPLAYORDER);
			int DescriptionIndex = reader.GetOrdinal(EIM_DESCRIPTION);
			int ValueRtTypeIndex = reader.GetOrdinal(EIM_VALUERTTYPE);
			int ValueDbTypeIndex = reader.GetOrdinal(EIM_VALUEDBTYPE);
			int ValueConstraintIndex = reader.GetOrdinal(EIM_VALUECONSTRAINT);
			int TableParticipantsIndex = reader.GetOrdinal(EIM_TABLEPARTICIPANTS);

			int AttributeTypeIndex = reader.GetOrdinal(EIM_ATTRIBUTETYPEID);
			int LinkTitleIndex = reader.GetOrdinal(EIM_LINKTITLE);


			// Goes through the AttrId setter, so a negative stored key leaves the instance marked
			// new.
			instance.AttrId = reader.GetInt32(KEYIndex);

			// Columns holding NULL are skipped and keep their defaults: null strings and
			// DisplayOrder 0.
			if (!reader.IsDBNull(ColumnNameIndex))
				instance.ColumnName = DatabaseFunctions.GetString(reader, ColumnNameIndex);

			if (!reader.IsDBNull(DisplayNameIndex))
				instance.DisplayName = DatabaseFunctions.GetString(reader, DisplayNameIndex);

			if (!reader.IsDBNull(DisplayOrderIndex))
                instance.DisplayOrder = DatabaseFunctions.GetInt32(reader, DisplayOrderIndex);

			if (!reader.IsDBNull(DescriptionIndex))
				instance.Description = DatabaseFunctions.GetString(reader, DescriptionIndex);

			if (!reader.IsDBNull(ValueRtTypeIndex))
				instance.ValueRtType = DatabaseFunctions.GetString(reader, ValueRtTypeIndex);

			if (!reader.IsDBNull(ValueDbTypeIndex))
			{
				// The set method will throw an exception if the value type is not supported.  This would
				// get called each time the object is loaded, the exceptions would contribute unnecessary
				// overhead and the message logs would grow too quickly.
				instance._databaseType = DatabaseFunctions.GetString(reader, ValueDbTypeIndex);
			}

			if (!reader.IsDBNull(ValueConstraintIndex))
				instance.ValueConstraint = DatabaseFunctions.GetString(reader, ValueConstraintIndex);

			if (!reader.IsDBNull(TableParticipantsIndex))
				instance.TableParticipants = DatabaseFunctions.GetString(reader, TableParticipantsIndex);

			
			if (!reader.IsDBNull(AttributeTypeIndex))
			{
				int tempAttributeType = DatabaseFunctions.GetInt32(reader, AttributeTypeIndex);
				// A stored id with no matching AttributeType member falls back to Text instead of
				// producing an undefined enum value; a NULL id leaves the enum's default value.
				if (System.Enum.IsDefined(typeof(ValteMex.IPAM.BusinessObjects.AttributeType),tempAttributeType))
					instance.AttributeType = (ValteMex.IPAM.BusinessObjects.AttributeType) tempAttributeType;
				else
					instance.AttributeType = AttributeType.Text;
			}
			if (!reader.IsDBNull(LinkTitleIndex))
                instance.LinkTitle = DatabaseFunctions.GetString(reader, LinkTitleIndex);

			// The setters above raised the dirty flag, so it must be cleared after them for a
			// freshly loaded object to read as unchanged.
			instance.IsDirty = false;
			return instance;
		}

		#region ICloneable Members


        public object Clone()
        {
			// The fields are strings, numbers and enum values, so the shallow copy shares no
			// mutable state; it also copies the key and dirty flag, so a clone of a stored
			// definition is not new.
			return this.MemberwiseClone();
		}
		#endregion
	}

}
