/*
 * Holds one DHCP option set: scalar fields (id, type, created, updated and deleted timestamps)
 * plus option values keyed by a DHCP code from 0 to 255. It can be built from a data reader, read
 * from XML or written to XML, and it turns pending changes into an audit DataRow. Scalar setters
 * and the code indexer report each change to BusinessObjectBase, which keeps the change records
 * shared by the audit and dirty checks. The factories turn tracking on only after loading and
 * calling AcceptChanges. ValidateException collects per-property validation messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Logging;
using ValteMex.IPAM.DHCP;
using System.Data;
using ValteMex.Orion.Common;



namespace ValteMex.IPAM.BusinessObjects
{
	/// <summary>
	/// Declares these types to the data contract serializer so it can resolve them where a
	/// serialized member is declared by a base type or interface.
	/// </summary>
	[KnownType(typeof(DhcpOptionDNSSettings))]
	[KnownType(typeof(DhcpOptionLeaseTime))]
	[KnownType(typeof(DhcpOptionSubnetMask))]
	[KnownType(typeof(DhcpOptionsType))]
	[DataContract(Name = "DhcpOptions", Namespace = "http://www.valtemex.com/ipam")]
	public class DhcpOptions: BusinessObjectBase, IValidate, IAuditable, ICloneable
	{
		/// <summary>
		/// These names serve as reader column names, XML attribute names and audit property names,
		/// so renaming one changes all three formats at once.
		/// </summary>
		public const string EIM_ENTITYNAME = "IPAM.DhcpOptions";
		public const string EIM_OPTIONID = "OptionId";
		public const string EIM_OPTIONTYPE = "OptionType";
		public const string EIM_CREATED = "Created";
		public const string EIM_UPDATED = "Updated";
		public const string EIM_DELETED = "Deleted";
		public const string EIM_VALUES_CODE = "Code";
		public const string EIM_VALUES_XMLVALUE = "Value";

		/// <summary>
		/// PropertiesToAudit yields these names, so they choose the columns of the audit row that
		/// AuditHelper builds.
		/// </summary>
		private static string[] _allauditprops = new string[] { EIM_CREATED, EIM_UPDATED, EIM_DELETED };
		/// <summary>
		/// Lists the same three names that PropertiesToTrackChanges yields.
		/// </summary>
		public static string[] _trackChanges = new string[] { EIM_OPTIONTYPE, EIM_UPDATED, EIM_DELETED };

		[DataMember(Name = EIM_OPTIONID)]
		internal Int32 _optionId = -1;

		public Int32 OptionId
        {
			get { return _optionId; }
			// Assigns the field directly instead of going through ChangePropertyValue, so id
			// changes are not reported to the base class.
			set { _optionId = value;}
		}

		[DataMember(Name = EIM_OPTIONTYPE)]
		internal DhcpOptionsType _optionType = DhcpOptionsType.Unknown;

		/// <summary>
		/// Returns Option type
		/// </summary>
		public DhcpOptionsType OptionType
		{
			get { return _optionType; }
			// Goes through ChangePropertyValue so the base class sees the change to OptionType.
			set {this.ChangePropertyValue<DhcpOptions, DhcpOptionsType>(ref _optionType, o => o.OptionType, value); }
		}

		[DataMember(Name = EIM_CREATED)]
		internal DateTime _created;
		public DateTime Created
		{
			get { return _created; }
			protected set { this.ChangePropertyValue<DhcpOptions, DateTime>(ref _created, o => o.Created, value); }
		}

		[DataMember(Name = EIM_UPDATED)]
		internal DateTime _updated;
		public DateTime Updated
		{
			get { return _updated; }
			set { this.ChangePropertyValue<DhcpOptions, DateTime>(ref _updated, o => o.Updated, value); }
		}

		[DataMember(Name = EIM_DELETED)]
		internal Nullable<DateTime> _deleted;
		public Nullable<DateTime> Deleted
		{
			get { return _deleted; }
			set { this.ChangePropertyValue<DhcpOptions, Nullable<DateTime>> (ref _deleted, o => o.Deleted, value); }
		}

		#region IValidate
		public bool IsValid
		{ get { throw new NotImplementedException(); } }

		public void Validate()
		{ throw new NotImplementedException(); }
		#endregion

		/// <summary>
		/// Serialized under the member name "Values"; a code can be present with a null value,
		/// because the indexer stores nulls instead of removing the key.
		/// </summary>
		[DataMember(Name = "Values")]
		internal Dictionary<int, IDhcpOptionsValue> _values = new Dictionary<int, IDhcpOptionsValue>();

		/// <summary>
		/// Indexer to access DhcpOption value categorized by code
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public IDhcpOptionsValue this[int code]
		{
			get
			{
				// An absent code reads as null, which looks the same as a code stored with a null
				// value.
				return _values.ContainsKey(code) ? _values[code] : null;
			}

			set
			{
				// Only the setter checks the range, so reading an out-of-range code just returns
				// null.
				if (!(code >= 0 && code <= 255))
					throw new ArgumentOutOfRangeException("code", "Code must be between 0 - 255");

				IDhcpOptionsValue currentValue = this[code];

				// Setting null on an empty code is a no-op, so it records no change and adds no
				// key.
				if (value == null && currentValue == null)
					return;

				// track value changes
				if (currentValue != null)
				{
                    // Don't record a change when setting data that's the same as before.
                    if (!currentValue.IsIdentical(value))
                        CustomPropertyChanged(code.ToString(), currentValue.Serialize());
				}
				else
				{
					// A new code is reported with a null old value, so the change record can tell
					// added codes from edited ones.
					CustomPropertyChanged(code.ToString(), null);					
				}

				// Assignment runs after change reporting; a null value overwrites the entry rather
				// than removing the key.
				_values[code] = value;
			}
		}

		public IEnumerable<KeyValuePair<int, IDhcpOptionsValue>> Values
		{
			get
			{
				// Enumerates the live dictionary lazily, so setting a new code through the indexer
				// while a caller enumerates throws InvalidOperationException.
				foreach (KeyValuePair<int, IDhcpOptionsValue> option in _values)
					yield return option;
			}
		}

		/// <summary>
		/// Returns true if there is at least one value defined
		/// </summary>
		public bool HasValues
		{
			get { return _values.Count > 0; }
		}


		#region IAuditable

		public IEnumerable<string> PropertiesToAudit
        {
			get
			{
				foreach (string property in _allauditprops)
					yield return property;
			}
		}

		/// <summary>
		/// When codes have changed, the result is a new row in the same table, not the row from
		/// AuditHelper; with no changed codes the AuditHelper row is returned unchanged.
		/// </summary>
		public DataRow BusinessObjectToDataRow()
		{
			DataRow row = AuditHelper.ToDataRow(this, this.PropertiesToAudit);

			// Add custom attributes if any
			List<string> customCodes = this.GetChangesCustomProperties();
			// GetChangesCustomProperties holds the code strings recorded by the indexer as
			// code.ToString(), which is why int.Parse below turns them back into keys.
			if (customCodes.Count() <= 0)
				return row;

			// create columns
			object[] values = row.ItemArray;
			foreach (string code in customCodes)
			{
				if (string.IsNullOrEmpty(code)) continue;
				string columnName = this.GetOptionValueAuditColumnName(code);
				// Each changed code adds one column, so codes "6" and "51" add DhcpOptionValue_6
				// and DhcpOptionValue_51.
				row.Table.Columns.Add(columnName);
			}

			DataRow auditRow = row.Table.Rows.Add(values);
			foreach (string code in customCodes)
			{
				if (string.IsNullOrEmpty(code)) continue;
				string columnName = this.GetOptionValueAuditColumnName(code);
				IDhcpOptionsValue value = this[int.Parse(code)];
				// A code that now holds null, or was set to null, is audited as an empty string
				// rather than DBNull.
				auditRow[columnName] = value == null ? string.Empty : value.GetAuditValue();
			}

			return auditRow;
		}

		private string GetOptionValueAuditColumnName(string code)
		{
			return string.Format("DhcpOptionValue_{0}", code);
		}
		#endregion

		#region IChangeTracking

		public bool IsPropertyDirty(string propertyName)
		{
		    // A null or empty name throws before any lookup; with no change dictionary yet, every
		    // property counts as clean.
		    if( string.IsNullOrEmpty(propertyName) )
		    {
                throw new ArgumentNullException("propertyName");
		    }

            if (PropertyChanges == null)
            {
                return false;
            }

            return PropertyChanges.ContainsKey(propertyName);
		}

        public bool IsCustomPropertyDirty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (CustomPropertyChanges == null)
            {
                return false;
            }

            return CustomPropertyChanges.ContainsKey(propertyName);
        }

        /// <summary>
        /// Yields the same three names as _trackChanges.
        /// </summary>
        public IEnumerable<string> PropertiesToTrackChanges
		{
			get
			{
				yield return "OptionType";
				yield return "Updated";
				yield return "Deleted";
			}
		}
		#endregion

		/// <summary>
		/// Lists only the scalar columns; option values are handled through the Values element and
		/// the audit columns.
		/// </summary>
		public static IEnumerable<string> EIM_ALLPROPERTIES
		{
			get
			{
				yield return EIM_OPTIONID;
				yield return EIM_OPTIONTYPE;
				yield return EIM_CREATED;
				yield return EIM_UPDATED;
				yield return EIM_DELETED;
			}
		}
		
		public DhcpOptions()
		{
			// Both timestamps start at the current local time, so the factories only override them
			// when their source supplies a value.
			Created = DateTime.Now;
			Updated = DateTime.Now;
		}

		/// <summary>
		/// Private constructor.
		/// Used for datareader-based initialization.
		/// </summary>
		///
		private DhcpOptions(bool trackChanges): base(trackChanges)
		{
			Created = DateTime.Now;
			Updated = DateTime.Now;
		}

		/// <summary>
		/// Returns new instance of DhcpOptions populated from the given datareader
		/// </summary>
		/// <param name="reader">IDataReader to initialize DhcpOptions</param>
		/// <returns>New instance of DhcpOptions</returns>
		/// <remarks>Static method will call AcceptChanges() on the new instance.</remarks>
		/// 
		public static DhcpOptions FromDataReader(IDataReader reader)
		{
			if (reader == null)
				throw new ArgumentNullException("reader must not be null");

		    // Built with tracking off, so the assignments below are not reported as changes.
		    DhcpOptions dhcpOptions = new DhcpOptions(false);
			int ordOptionId = reader.GetOrdinal(EIM_OPTIONID);

			// The id column must be non-null; the other columns are optional and keep constructor
			// defaults when null.
			if (reader.IsDBNull(ordOptionId))
				throw new InvalidOperationException("OptionId is not allowed to be NULL");

			int ordOptionType = reader.GetOrdinal(EIM_OPTIONTYPE);
			int ordCreated = reader.GetOrdinal(EIM_CREATED);
			int ordUpdated = reader.GetOrdinal(EIM_UPDATED);
			int ordDeleted = reader.GetOrdinal(EIM_DELETED);

			dhcpOptions.OptionId = reader.GetInt32(ordOptionId);

			{
				if (!reader.IsDBNull(ordOptionType))
				{ 
					// OptionType is stored as a byte; if the enum conversion throws, the type
					// falls back to Unknown.
					int value = DatabaseFunctions.GetByte(reader, ordOptionType);
					try
					{
						dhcpOptions.OptionType = (DhcpOptionsType)Enum.ToObject(typeof(DhcpOptionsType), value);
					}
					catch (Exception)
					{
						dhcpOptions.OptionType = DhcpOptionsType.Unknown;
					}
				}	
				if (!reader.IsDBNull(ordCreated))
					dhcpOptions.Created = DatabaseFunctions.GetDateTime(reader, ordCreated);			
				if (!reader.IsDBNull(ordUpdated))
					dhcpOptions.Updated = DatabaseFunctions.GetDateTime(reader, ordUpdated);
				if (!reader.IsDBNull(ordDeleted))
					dhcpOptions.Deleted = DatabaseFunctions.GetDateTime(reader, ordDeleted);
			}

			// Pending changes are accepted before tracking is turned on, so only later edits are
			// seen as changes.
			dhcpOptions.AcceptChanges();
			dhcpOptions.TrackChanges = true;

			return dhcpOptions;
		}

		/// <summary>
		/// Returns new instance of DhcpOptions populated from the given xml node
		/// </summary>
		/// <param name="node"></param>
		/// <returns>New instance of DhcpOptions</returns>
		/// <remarks>Static method will call AcceptChanges() on the new instance.</remarks>
		/// 
		public static DhcpOptions FromXmlNode(System.Xml.XmlNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node must not be null");

			// Unlike FromDataReader this uses the public constructor; AcceptChanges below handles
			// the scalar assignments made here. Option values are not read here; Deserialize adds
			// them.
			DhcpOptions dhcpOptions = new DhcpOptions();
			System.Xml.XmlAttribute attributeOptionId = node.Attributes[EIM_OPTIONID];
			if (attributeOptionId == null)
				throw new InvalidOperationException("OptionId is not allowed to be NULL");

			System.Xml.XmlAttribute attributeOptionType = node.Attributes[EIM_OPTIONTYPE];
			System.Xml.XmlAttribute attributeCreated = node.Attributes[EIM_CREATED];
			System.Xml.XmlAttribute attributeDeleted = node.Attributes[EIM_DELETED];
			System.Xml.XmlAttribute attributeUpdated = node.Attributes[EIM_UPDATED];

			// int.Parse throws FormatException on a non-numeric id.
			dhcpOptions.OptionId = int.Parse(attributeOptionId.Value);

			int value = -1;
			// OptionType is set only when the attribute parses as an int; otherwise it stays
			// Unknown.
			if (attributeOptionType != null && !string.IsNullOrEmpty(attributeOptionType.Value) && int.TryParse(attributeOptionType.Value, out value))
			{
				 try
				 {
					dhcpOptions.OptionType = (DhcpOptionsType)Enum.ToObject(typeof(DhcpOptionsType), value);
				}
				catch (Exception)
				{
					dhcpOptions.OptionType = DhcpOptionsType.Unknown;
				}
			}
			if (attributeCreated != null && !string.IsNullOrEmpty(attributeCreated.Value))
				dhcpOptions.Created = DateTime.Parse(attributeCreated.Value);			
			if (attributeUpdated != null && !string.IsNullOrEmpty(attributeUpdated.Value))
				dhcpOptions.Updated = DateTime.Parse(attributeUpdated.Value);
			if (attributeDeleted != null && !string.IsNullOrEmpty(attributeDeleted.Value))
				dhcpOptions.Deleted = DateTime.Parse(attributeDeleted.Value);

			dhcpOptions.AcceptChanges();
			dhcpOptions.TrackChanges = true;

			return dhcpOptions;
		}

		public object Clone()
		{
			// MemberwiseClone is shallow, so the change records and the value dictionary are
			// replaced below to keep the clone from sharing them with the source.
			DhcpOptions clone = (DhcpOptions)this.MemberwiseClone();
			clone.PropertyChanges = null;
			clone.CustomPropertyChanges = null;
			clone._values = new Dictionary<int, IDhcpOptionsValue>();

			foreach (KeyValuePair<int, IDhcpOptionsValue> value in _values)
				clone._values[value.Key] = value.Value == null ? null : value.Value.Clone();

			return clone;
		}

		public string Serialize()
		{
			System.IO.StringWriter sb = new System.IO.StringWriter();

			// XmlTextWriter over a StringWriter writes a declaration with the StringWriter's
			// UTF-16 encoding.
			System.Xml.XmlWriter xmlWriter = new System.Xml.XmlTextWriter(sb);

			xmlWriter.WriteStartDocument();

			xmlWriter.WriteStartElement(typeof(DhcpOptions).Name);

			xmlWriter.WriteAttributeString(EIM_OPTIONID, System.Xml.XmlConvert.ToString(this.OptionId));
			xmlWriter.WriteAttributeString(EIM_OPTIONTYPE, System.Xml.XmlConvert.ToString((int)this.OptionType));
			xmlWriter.WriteAttributeString(EIM_CREATED, System.Xml.XmlConvert.ToString(this.Created, System.Xml.XmlDateTimeSerializationMode.RoundtripKind));
			xmlWriter.WriteAttributeString(EIM_UPDATED, System.Xml.XmlConvert.ToString(this.Updated, System.Xml.XmlDateTimeSerializationMode.RoundtripKind));
			// Deleted is written only when set, so reading the XML back leaves it null.
			if (this.Deleted.HasValue)
				xmlWriter.WriteAttributeString(EIM_DELETED, System.Xml.XmlConvert.ToString(this.Deleted.Value, System.Xml.XmlDateTimeSerializationMode.RoundtripKind));

			xmlWriter.WriteStartElement("Values");
			foreach (KeyValuePair<int, IDhcpOptionsValue> kvp in this.Values)
			{
				IDhcpOptionsValue optionsValue = kvp.Value;
				// Null entries are skipped, so a code holding null is absent after a round trip.
				if (optionsValue == null)
					continue;
				xmlWriter.WriteStartElement(EIM_VALUES_XMLVALUE);
				xmlWriter.WriteAttributeString(EIM_OPTIONID, System.Xml.XmlConvert.ToString(this.OptionId));
				xmlWriter.WriteAttributeString(EIM_VALUES_CODE, System.Xml.XmlConvert.ToString(optionsValue.Code));

				// WriteRaw inserts the value's XML unescaped, so each value's Serialize must
				// return a well-formed fragment.
				xmlWriter.WriteRaw(optionsValue.Serialize());

				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndElement();

			xmlWriter.Close();

			return sb.ToString();
		}


		/// <summary>
		/// An iterator: nothing is parsed until enumeration starts, so malformed XML throws on the
		/// first MoveNext, not on this call.
		/// </summary>
		public static IEnumerable<DhcpOptions> Deserialize(string xmlValue)
		{
			System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
			// With no resolver, external DTDs and entities in the input are not fetched.
			xmldoc.XmlResolver = null;
			xmldoc.LoadXml(xmlValue);

			// Matches DhcpOptions elements at any depth, so a document may carry several option
			// sets.
			System.Xml.XmlNodeList optionNodes = xmldoc.GetElementsByTagName(typeof(DhcpOptions).Name);
			foreach (System.Xml.XmlNode optionNode in optionNodes)
			{
				DhcpOptions option = DhcpOptions.FromXmlNode(optionNode);

				System.Xml.XmlNodeList optionValueNodes = optionNode.SelectNodes("Values/Value");
				foreach (System.Xml.XmlNode optionValueNode in optionValueNodes)
				{
					IDhcpOptionsValue value = DhcpOptionsValueBase.FromXmlNode(optionValueNode);
					if (value != null)
						option[value.Code] = value;
				}

				// AcceptChanges is called again after the values are set through the indexer,
				// which recorded them as changes.
				option.AcceptChanges();
				option.TrackChanges = true;
				yield return option;
			}
		}

		public void ClearValues()
		{
			// Replaces the dictionary without using the indexer, so removed codes are not reported
			// as custom changes.
			this._values = new Dictionary<int, IDhcpOptionsValue>();
		}
	}


    /// <summary>
    /// Thrown to indicate that business objects fail validation.
    /// </summary>
    /// <value>
    /// Exception.Data property
    /// contains dictionary object which contains validated property names
    /// and user friendly representation of the validation fail
    /// </value>
    public class ValidateException : Exception
    {
		private Dictionary<string, string> _messages = null;
	    private ValidationMessage _first = null;

		/// <param name="message">Exception message</param>
        /// <param name="messages">
        /// Set of the ValidationMessage objects.
        /// </param>
		public ValidateException(string message, IEnumerable<ValidationMessage> messages)
			: base(message)
		{
            // Duplicate property names keep the last message, and a null propertyName makes the
            // dictionary throw ArgumentNullException. An empty sequence gives an empty dictionary
            // with First null.
            if (messages != null)
            {
                _messages = new Dictionary<string, string>();
    			foreach (ValidationMessage msg in messages)
                {
                    if (_first == null)
                        _first = msg;
					_messages[msg.propertyName] = msg.validationMessage;
                }
            }
		}

		/// <summary>
		/// Returns set of validated properties and error messages.
		/// </summary>
		/// <remarks>
		/// The key does not always have to represent an actual property name.
		/// </remarks>
		public override System.Collections.IDictionary Data
		{
			get
			{
				// Callers get the message dictionary whenever the constructor received a non-null
				// sequence, even an empty one; otherwise they get the base Exception.Data.
				if (_messages != null)
					return _messages;

				return base.Data;
			}
		}

	    public ValidationMessage First
	    {
	        // The first message in enumeration order, even if a later message has the same
	        // property name and replaced it in Data.
	        get { return _first; }
	    }
	}

	public class ValidationMessage {
		public string propertyName;
		public string validationMessage;

		public ValidationMessage(string name, string msg)
		{
			this.propertyName = name;
			this.validationMessage = msg;
		}
	}
}
