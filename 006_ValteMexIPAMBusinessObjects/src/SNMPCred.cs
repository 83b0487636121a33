/*
 * Maps one stored SNMP credential to an object that can be serialized as a data contract, loaded
 * from a database row, and fed to auditing. Values live in internal fields marked as data members.
 * Every property setter except CredId raises a shared dirty flag when the new value differs from
 * the old one. FromDataReader finds each column by the EIM_ name constants, copies the non-NULL
 * values through those setters, and then clears the flag, so a freshly loaded object reads as
 * unchanged. The static constructor fills two name lists once for all instances: EIM_ALLPROPERTIES
 * enumerates the full list, and PropertiesToAudit supplies the audit subset to
 * AuditHelper.ToDataRow.
 */
using System;
using System.Data;
using System.Runtime.Serialization;
using System.Collections.Generic;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects 
{
    /// <summary>
    /// The BusinessObject for SNMPCred
    /// </summary>
    [DataContract(Name = "SNMPCred", Namespace = "http://www.vendor.example/ipam")]
	[KnownType(typeof(ValteMex.IPAM.BusinessObjects.SNMPAuthMethod))]
	[KnownType(typeof(ValteMex.IPAM.BusinessObjects.SNMPPrivMethod))]
    public partial class SNMPCred : IValidate, IAuditable
    {
        /// <summary>
        /// These names serve as the column names that FromDataReader reads and as the entries of
        /// both property lists, so changing one changes which column is read and what gets audited.
        /// </summary>
        public const string EIM_ENTITYNAME = "IPAM.SNMPCred";
        public const string EIM_CREDID = "CredId";
        public const string EIM_PERMANENTID = "PermanentId";
        public const string EIM_DISPLAYNAME = "DisplayName";
        public const string EIM_DISPLAYORDER = "DisplayOrder";
        public const string EIM_SNMPVERSION = "SNMPVersion";
        public const string EIM_AGENTPORT = "AgentPort";
        public const string EIM_SNMPV2ONLY = "SNMPV2Only";
        public const string EIM_COMMUNITY = "Community";
        public const string EIM_SNMPV3USERNAME = "SNMPV3Username";
        public const string EIM_SNMPV3CONTEXT = "SNMPV3Context";
        public const string EIM_SNMPV3PRIVMETHOD = "SNMPV3PrivMethod";
        public const string EIM_SNMPV3PRIVKEY = "SNMPV3PrivKey";
        public const string EIM_SNMPV3PRIVKEYISPWD = "SNMPV3PrivKeyIsPwd";
        public const string EIM_SNMPV3AUTHMETHOD = "SNMPV3AuthMethod";
        public const string EIM_SNMPV3AUTHKEY = "SNMPV3AuthKey";
        public const string EIM_SNMPV3AUTHKEYISPWD = "SNWUG2OwduUdsDcSpc";
        
 		#region Private, internal and protected members
		
        /// <summary>
        /// Null means no stored id. The CredId property shows null as -1, and IsNew depends on
        /// that.
        /// </summary>
        [DataMember(Name = "CredId")]
        internal int? _credId;

        [DataMember(Name = "PermanentId")]
        internal Guid _permanentId;

        [DataMember(Name = "DisplayName")]
        internal string _displayName;

        [DataMember(Name = "DisplayOrder")]
        internal int _displayOrder;

        [DataMember(Name = "SNMPVersion")]
        internal byte _SNMPVersion;

        [DataMember(Name = "AgentPort")]
        internal int _agentPort;

        [DataMember(Name = "SNMPV2Only")]
        internal bool _snmpV2Only;

        [DataMember(Name = "Community")]
        internal string _community;

        [DataMember(Name = "SNMPV3Username")]
        internal string _snmpV3UserName;

        [DataMember(Name = "SNMPV3Context")]
        internal string _snmpV3Context;

        [DataMember(Name = "SNMPV3PrivMethod")]
        internal SNMPPrivMethod _snmpV3PrivMethod;

        [DataMember(Name = "SNMPV3PrivKey")]
        internal string _snmpV3PrivKey;

        [DataMember(Name = "SNMPV3PrivKeyIsPwd")]
        internal bool _snmpV3PrivKeyIsPwd;

        [DataMember(Name = "SNMPV3AuthMethod")]
        internal SNMPAuthMethod _snmpV3AuthMethod;

        [DataMember(Name = "SNMPV3AuthKey")]
        internal string _snmpV3AuthKey;

        /// <summary>
        /// The data member name is the same string as EIM_SNMPV3AUTHKEYISPWD, so the serialized
        /// name and the column name stay identical.
        /// </summary>
        [DataMember(Name = "SNWUG2OwduUdsDcSpc")]
        internal bool _snmpV3AuthKeyIsPwd;

        /// <summary>
        /// Every setter except CredId sets this flag when its value changes. Only the IsDirty
        /// setter clears it.
        /// </summary>
        private bool _isDirty;
        /// <summary>
        /// Both arrays are static and are filled once by the static constructor, so all instances
        /// share them.
        /// </summary>
        private static string[] _allprops;
        private static string[] _allauditprops;

        // Property

        public int CredId 
        {
            get
            {
				// A null id reads as -1. An object with no stored id therefore reports CredId ==
				// -1 and IsNew == true.
				if (!_credId.HasValue) return -1; return _credId.Value;
            }
            set
            {
			    // Any negative value is normalized to null. For example, setting -5 and then
			    // reading gives -1. This setter never touches _isDirty, so changing the id alone
			    // does not make the object dirty.
			    if (value < 0) _credId = null; else _credId = value;
            }
        }

        public Guid PermanentId 
        {
            get
            {
                return _permanentId;
            }
            set
            {
                // The OR keeps the flag raised once it is set. Setting a value back to its old one
                // does not clear it.
                _isDirty = _isDirty || value != _permanentId;
                _permanentId = value;
            }
        }

        public string DisplayName 
        {
            get
            {
                return _displayName;
            }
            set
            {
                // Strings are compared by value. Null and an empty string count as different, so
                // assigning "" over null raises the flag.
                _isDirty = _isDirty || value != _displayName;
                _displayName = value;
            }
        }

        public int DisplayOrder 
        {
            get
            {
                return _displayOrder;
            }
            set
            {
                _isDirty = _isDirty || value != _displayOrder;
                _displayOrder = value;
            }
        }

        public byte SNMPVersion 
        {
            get
            {
                return _SNMPVersion;
            }
            set
            {
                _isDirty = _isDirty || value != _SNMPVersion;
                _SNMPVersion = value;
            }
        }

        public int AgentPort 
        {
            get
            {
                return _agentPort;
            }
            set
            {
                _isDirty = _isDirty || value != _agentPort;
                _agentPort = value;
            }
        }

        public bool SNMPV2Only 
        {
            get
            {
                return _snmpV2Only;
            }
            set
            {
                _isDirty = _isDirty || value != _snmpV2Only;
                _snmpV2Only = value;
            }
        }

        public string Community 
        {
            get
            {
                return _community;
            }
            set
            {
                _isDirty = _isDirty || value != _community;
                _community = value;
            }
        }

        public string SNMPV3Username 
        {
            get
            {
                return _snmpV3UserName;
            }
            set
            {
                _isDirty = _isDirty || value != _snmpV3UserName;
                _snmpV3UserName = value;
            }
        }

        public string SNMPV3Context 
        {
            get
            {
                return _snmpV3Context;
            }
            set
            {
                _isDirty = _isDirty || value != _snmpV3Context;
                _snmpV3Context = value;
            }
        }

        public SNMPPrivMethod SNMPV3PrivMethod 
        {
            get
            {
                return _snmpV3PrivMethod;
            }
            set
            {
                // Enum values compare by their underlying number. Assigning the member already
                // held leaves the flag unchanged.
                _isDirty = _isDirty || value != _snmpV3PrivMethod;
                _snmpV3PrivMethod = value;
            }
        }

        public string SNMPV3PrivKey 
        {
            get
            {
                return _snmpV3PrivKey;
            }
            set
            {
                _isDirty = _isDirty || value != _snmpV3PrivKey;
                _snmpV3PrivKey = value;
            }
        }

        public bool SNMPV3PrivKeyIsPwd 
        {
            get
            {
                return _snmpV3PrivKeyIsPwd;
            }
            set
            {
                _isDirty = _isDirty || value != _snmpV3PrivKeyIsPwd;
                _snmpV3PrivKeyIsPwd = value;
            }
        }

        public SNMPAuthMethod SNMPV3AuthMethod 
        {
            get
            {
                return _snmpV3AuthMethod;
            }
            set
            {
                _isDirty = _isDirty || value != _snmpV3AuthMethod;
                _snmpV3AuthMethod = value;
            }
        }

        public string SNMPV3AuthKey 
        {
            get
            {
                return _snmpV3AuthKey;
            }
            set
            {
                _isDirty = _isDirty || value != _snmpV3AuthKey;
                _snmpV3AuthKey = value;
            }
        }

        public bool SNMPV3AuthKeyIsPwd 
        {
            get
            {
                return _snmpV3AuthKeyIsPwd;
            }
            set
            {
                _isDirty = _isDirty || value != _snmpV3AuthKeyIsPwd;
                _snmpV3AuthKeyIsPwd = value;
            }
        }

        public bool IsDirty 
        {
            get
            {
                return _isDirty;
            }
            set
            {
                // Callers can clear the flag after saving, or force it on. FromDataReader uses
                // this to reset the flag after loading.
                _isDirty = value;
            }
        }

        public bool IsNew 
        {
            get
            {
                // This is true whenever CredId reads below zero. That includes the -1 reported
                // when no id is stored.
                return (CredId < 0);
            }
        }
		
		#endregion
        
        #region Implementation of IAuditable
        public IEnumerable<string> PropertiesToAudit
        {
            get
            {
                // Each enumeration yields the names straight from the shared static array. Callers
                // get the names in order but cannot replace entries through this sequence.
                foreach (string prop in _allauditprops)
                    yield return prop;
            }
        }

        public DataRow BusinessObjectToDataRow()
        {
            // The row is built from the audit subset only. CredId, PermanentId, DisplayOrder and
            // the two key-is-password flags never appear in it.
            return AuditHelper.ToDataRow(this, PropertiesToAudit);
        }
        #endregion

        #region Support methods
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
			{
                // Yields all 16 names in the order the static constructor lists them, starting
                // with CredId.
                foreach (string prop in _allprops)
                    yield return prop;
			}
        }

        public static SNMPCred FromDataReader(IDataReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader must not be null");

            // CredId is the only required column. If it is absent or NULL, an
            // InvalidOperationException is thrown before any object is created.
            int credIdCol = reader.GetOrdinal(SNMPCred.EIM_CREDID);
            if (credIdCol < 0) throw new InvalidOperationException("CredId is not present within dataset");
            if (reader.IsDBNull(credIdCol)) throw new InvalidOperationException("CredId is not allowed to be NULL");

            // The object is created with default field values. Any column that is NULL below
            // leaves its field at that default: Guid.Empty, null, 0, false, or the default enum
            // member.
            SNMPCred tmp = new SNMPCred();
            // Every other column is looked up by name before any values are read. The reader must
            // therefore supply each of these names, even when a value is NULL.
            int permanentIdCol = reader.GetOrdinal(SNMPCred.EIM_PERMANENTID);
            int displayNameCol = reader.GetOrdinal(SNMPCred.EIM_DISPLAYNAME);
            int displayOrderCol = reader.GetOrdinal(SNMPCred.EIM_DISPLAYORDER);
            int SNMPVersionCol = reader.GetOrdinal(SNMPCred.EIM_SNMPVERSION);
            int agentPortCol = reader.GetOrdinal(SNMPCred.EIM_AGENTPORT);
            int snmpV2OnlyCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV2ONLY);
            int communityCol = reader.GetOrdinal(SNMPCred.EIM_COMMUNITY);
            int SNMPV3UsernameCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV3USERNAME);
            int SNMPV3ContextCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV3CONTEXT);
            int SNMPV3PrivMethodCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV3PRIVMETHOD);
            int SNMPV3PrivKeyCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV3PRIVKEY);
            int SNMPV3PrivKeyIsPwdCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV3PRIVKEYISPWD);
            int SNMPV3AuthMethodCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV3AUTHMETHOD);
            int SNMPV3AuthKeyCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV3AUTHKEY);
            int SNMPV3AuthKeyIsPwdCol = reader.GetOrdinal(SNMPCred.EIM_SNMPV3AUTHKEYISPWD);

            // This assignment goes through the CredId setter, so a negative id in the row is
            // stored as null and the object then reports IsNew.
            tmp.CredId = reader.GetInt32(credIdCol);
            // Each value is copied through its property setter, which raises the dirty flag. The
            // flag is cleared at the end of the method.
            if (!(reader.IsDBNull(permanentIdCol))) tmp.PermanentId = ValteMex.Orion.Common.DatabaseFunctions.GetGuid(reader, permanentIdCol);
            if (!(reader.IsDBNull(displayNameCol))) tmp.DisplayName = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, displayNameCol);
            if (!(reader.IsDBNull(displayOrderCol))) tmp.DisplayOrder = ValteMex.Orion.Common.DatabaseFunctions.GetInt32(reader, displayOrderCol);
            if (!(reader.IsDBNull(SNMPVersionCol))) tmp.SNMPVersion = ValteMex.Orion.Common.DatabaseFunctions.GetByte(reader, SNMPVersionCol);
            if (!(reader.IsDBNull(agentPortCol))) tmp.AgentPort = ValteMex.Orion.Common.DatabaseFunctions.GetInt32(reader, agentPortCol);
            if (!(reader.IsDBNull(snmpV2OnlyCol))) tmp.SNMPV2Only = ValteMex.Orion.Common.DatabaseFunctions.GetBoolean(reader, snmpV2OnlyCol);
            if (!(reader.IsDBNull(communityCol))) tmp.Community = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, communityCol);
            if (!(reader.IsDBNull(SNMPV3UsernameCol))) tmp.SNMPV3Username = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, SNMPV3UsernameCol);
            if (!(reader.IsDBNull(SNMPV3ContextCol))) tmp.SNMPV3Context = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, SNMPV3ContextCol);
            if (!(reader.IsDBNull(SNMPV3PrivMethodCol)))
            {
                // The privacy method is stored as text. Enum.Parse is called with case ignored, so
                // text that differs from a member name only in case still matches that member.
                // Numeric text is also accepted by Enum.Parse.
                string fromDB = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, SNMPV3PrivMethodCol);
                try {
                    tmp.SNMPV3PrivMethod = (ValteMex.IPAM.BusinessObjects.SNMPPrivMethod)Enum.Parse(typeof(ValteMex.IPAM.BusinessObjects.SNMPPrivMethod), fromDB, true);
                } catch (Exception) {
                    // Any text that Enum.Parse rejects becomes Unknown instead of failing the
                    // whole load.
                    tmp.SNMPV3PrivMethod = SNMPPrivMethod.Unknown;
                }
            }
            if (!(reader.IsDBNull(SNMPV3PrivKeyCol))) tmp.SNMPV3PrivKey = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, SNMPV3PrivKeyCol);
            if (!(reader.IsDBNull(SNMPV3PrivKeyIsPwdCol))) tmp.SNMPV3PrivKeyIsPwd = ValteMex.Orion.Common.DatabaseFunctions.GetBoolean(reader, SNMPV3PrivKeyIsPwdCol);
            if (!(reader.IsDBNull(SNMPV3AuthMethodCol)))
            {
                // The auth method follows the same text-to-enum rules as the privacy method above.
                string fromDB = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, SNMPV3AuthMethodCol);
                try {
                    tmp.SNMPV3AuthMethod = (ValteMex.IPAM.BusinessObjects.SNMPAuthMethod)Enum.Parse(typeof(ValteMex.IPAM.BusinessObjects.SNMPAuthMethod), fromDB, true);
                } catch (Exception) {
                    // Rejected auth method text likewise falls back to Unknown.
                    tmp.SNMPV3AuthMethod = SNMPAuthMethod.Unknown;
                }
            }
            if (!(reader.IsDBNull(SNMPV3AuthKeyCol))) tmp.SNMPV3AuthKey = ValteMex.Orion.Common.DatabaseFunctions.GetString(reader, SNMPV3AuthKeyCol);
            if (!(reader.IsDBNull(SNMPV3AuthKeyIsPwdCol))) tmp.SNMPV3AuthKeyIsPwd = ValteMex.Orion.Common.DatabaseFunctions.GetBoolean(reader, SNMPV3AuthKeyIsPwdCol);
            // This reset must come after every setter call. Otherwise a freshly loaded object
            // would report IsDirty == true even though nothing was edited.
            tmp.IsDirty = false;
            return tmp;
        }
        #endregion

        #region Static constructor
        static SNMPCred() 
        {
			// The full list holds all 16 EIM_ names in declaration order, matching the column
			// lookups in FromDataReader.
			_allprops = new string[]
			{
				EIM_CREDID,
				EIM_PERMANENTID,
				EIM_DISPLAYNAME,
				EIM_DISPLAYORDER,
				EIM_SNMPVERSION,
				EIM_AGENTPORT,
				EIM_SNMPV2ONLY,
				EIM_COMMUNITY,
				EIM_SNMPV3USERNAME,
				EIM_SNMPV3CONTEXT,
				EIM_SNMPV3PRIVMETHOD,
				EIM_SNMPV3PRIVKEY,
				EIM_SNMPV3PRIVKEYISPWD,
				EIM_SNMPV3AUTHMETHOD,
				EIM_SNMPV3AUTHKEY,
				EIM_SNMPV3AUTHKEYISPWD
			};
			// The audit list holds 11 of the 16 names. It leaves out CredId, PermanentId,
			// DisplayOrder and the two key-is-password flags, and lists SNMPV2Only last.
			_allauditprops = new string[]
			{
				EIM_DISPLAYNAME,
				EIM_SNMPVERSION,
				EIM_AGENTPORT,
				EIM_COMMUNITY,
				EIM_SNMPV3USERNAME,
				EIM_SNMPV3CONTEXT,
				EIM_SNMPV3PRIVMETHOD,
				EIM_SNMPV3PRIVKEY,
				EIM_SNMPV3AUTHMETHOD,
				EIM_SNMPV3AUTHKEY,
				EIM_SNMPV2ONLY
			};
        }
        #endregion
    }
}
