/*
 * Links an account to a group with a role, as a change-tracked business object. Every property
 * setter passes its field by reference, plus an expression naming the property, to
 * ChangePropertyValue from the base class. IsPropertyDirty then checks the base PropertyChanges
 * collection for a name. FromDataReader builds an instance through a private constructor that
 * passes false to the base, fills it from named columns, calls AcceptChanges and only then sets
 * TrackChanges to true. Only Role is listed for auditing and change tracking.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Runtime.Serialization;

using ValteMex.IPAM.Common.Security;
using ValteMex.Orion.Common;

namespace ValteMex.IPAM.BusinessObjects
{
    [DataContract(Name = "GroupRole", Namespace = "http://www.valtemex.com/ipam")]
    [KnownType(typeof(AccountRole))]
    public partial class GroupRole : BusinessObjectBase, IValidate, IAuditable, ICloneable
    {
        /// <summary>
        /// These names are both the column names FromDataReader looks up and the property names
        /// listed for auditing, change tracking and EIM_ALLPROPERTIES.
        /// </summary>
        public const string EIM_ENTITYNAME = "IPAM.GroupRole";
        public const string EIM_ID = "Id";
        public const string EIM_ACCOUNTID = "AccountId";
        public const string EIM_GROUPID = "GroupId";
        public const string EIM_ROLE = "Role";

        #region Fields

        /// <summary>
        /// Id is nullable; FromDataReader leaves it null when the Id column holds DB null.
        /// </summary>
        [DataMember(Name = "Id")]
        internal int? _id;
        [DataMember(Name = "AccountId")]
        internal string _accountId;
        [DataMember(Name = "GroupId")]
        internal int _groupId;
        /// <summary>
        /// Role keeps the enum default until it is set from the string constructor or from the Role
        /// column.
        /// </summary>
        [DataMember(Name = "Role")]
        internal AccountRole _role = default(AccountRole);

        #endregion

        #region Properties

        public int? Id
        {
            get { return _id; }
            // Like the other setters, this assigns through ChangePropertyValue rather than writing
            // the field directly.
            set { ChangePropertyValue(ref _id, o => o.Id, value); }
        }

        public string AccountId
        {
            get { return _accountId; }
            set { ChangePropertyValue(ref _accountId, o => o.AccountId, value); }
        }

        public int GroupId
        {
            get { return _groupId; }
            set { ChangePropertyValue(ref _groupId, o => o.GroupId, value); }
        }

        public AccountRole Role
        {
            get { return _role; }
            set { ChangePropertyValue(ref _role, o => o.Role, value); }
        }

        #endregion

        #region Custom methods

        /// <summary>
        /// Each read walks _allauditprops afresh, so callers get the names but never the array
        /// itself.
        /// </summary>
        public IEnumerable<string> PropertiesToAudit
        {
            get
            {
                foreach (string property in _allauditprops)
                    yield return property;
            }
        }

        public IEnumerable<string> PropertiesToTrackChanges
        {
            get
            {
                foreach (string property in _trackChanges)
                    yield return property;
            }
        }

        private static string[] _allauditprops = new[] { EIM_ROLE };
        /// <summary>
        /// This array is public and not readonly, so reassigning or editing it changes what
        /// PropertiesToTrackChanges and BOTrackChangesToDataRow report.
        /// </summary>
        public static string[] _trackChanges = new[] { EIM_ROLE };

        public DataRow BusinessObjectToDataRow()
        {
            // Only the audited names, at present just Role, are passed to AuditHelper.ToDataRow.
            return AuditHelper.ToDataRow(this, PropertiesToAudit);
        }

        public DataRow BOTrackChangesToDataRow()
        {
            return AuditHelper.ToDataRow(this, PropertiesToTrackChanges);
        }

        /// <summary>
        /// An empty name is rejected the same way as null, with ArgumentNullException. A null
        /// PropertyChanges means nothing is dirty. Otherwise a property is dirty when its name,
        /// such as EIM_ROLE, is a key there.
        /// </summary>
        public bool IsPropertyDirty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            if (PropertyChanges == null)
            {
                return false;
            }
            return PropertyChanges.ContainsKey(propertyName);
        }
        
        /// <summary>
        /// Lists all four column names in declaration order; unlike PropertiesToAudit, it includes
        /// Id, AccountId and GroupId.
        /// </summary>
        public static IEnumerable<string> EIM_ALLPROPERTIES
        {
            get
            {
                yield return EIM_ID;
                yield return EIM_ACCOUNTID;
                yield return EIM_GROUPID;
                yield return EIM_ROLE;
            }
        }

        #endregion

        #region Constructors

        public GroupRole() {}

        /// <summary>
        /// GroupId and role arrive as text and are converted by IpamAccountRole.ParseGroupId and
        /// ParseRole before going through the setters.
        /// </summary>
        public GroupRole(string accountId, string groupId, string role)
        {
            AccountId = accountId;
            GroupId = IpamAccountRole.ParseGroupId(groupId);
            Role = IpamAccountRole.ParseRole(role);
        }
        /// <summary>
        /// Private, so that only code in this class can choose the flag handed to the base
        /// constructor; FromDataReader uses it with false.
        /// </summary>
        private GroupRole(bool trackChanges)
            : base(trackChanges)
        {}

        #endregion

        #region Conversion (BO <-> DataTransferObject) and Comperation
        public static GroupRole FromDataReader(IDataReader reader)
        {
            if (reader == null) throw new ArgumentNullException("reader must not be null");

            // Ordinals for all four columns are looked up before any check. AccountId and GroupId
            // must be present and non-null, while Id and Role may hold DB null.
            int idOrdinal = reader.GetOrdinal(EIM_ID);
            int nameOrdinal = reader.GetOrdinal(EIM_ACCOUNTID);
            int GroupIdOrdinal = reader.GetOrdinal(EIM_GROUPID);
            int AccountRoleOrdinal = reader.GetOrdinal(EIM_ROLE);
            
            
            if (nameOrdinal < 0) throw new InvalidOperationException("AccountId is not present within dataset");
            if (GroupIdOrdinal < 0) throw new InvalidOperationException("GroupId is not present within dataset");

            if (reader.IsDBNull(nameOrdinal)) throw new InvalidOperationException("AccountId is not allowed to be NULL");
            if (reader.IsDBNull(GroupIdOrdinal)) throw new InvalidOperationException("GroupId is not allowed to be NULL");

            
            // False goes to the base constructor before the setters below run. TrackChanges is
            // switched on only after AcceptChanges at the end.
            var groupaccount = new GroupRole(false);

            // properties that we can assimilate from DB without further knowledge
            groupaccount.AccountId = DatabaseFunctions.GetString(reader, nameOrdinal);
            groupaccount.GroupId = DatabaseFunctions.GetInt32(reader, GroupIdOrdinal);

            // When the Id column is DB null, the returned GroupRole has a null Id.
            if (!reader.IsDBNull(idOrdinal)) groupaccount.Id = DatabaseFunctions.GetInt32(reader, idOrdinal);

            if (!reader.IsDBNull(AccountRoleOrdinal))
            {
                string AccountRoleValue = DatabaseFunctions.GetString(reader, AccountRoleOrdinal);
                // Role text from the database is parsed the same way as in the string constructor;
                // with a DB null Role, the enum default stays.
                groupaccount.Role = IpamAccountRole.ParseRole(AccountRoleValue);
            }

            // AcceptChanges runs before TrackChanges becomes true, so the values just read are
            // accepted before any tracking is switched on.
            groupaccount.AcceptChanges();
            groupaccount.TrackChanges = true;
            return groupaccount;
        }

        public object Clone()
        {
            // MemberwiseClone copies the field values. Nulling both change collections on the
            // clone means IsPropertyDirty on it returns false for every name right after cloning.
            var clone = (GroupRole) MemberwiseClone();
            clone.PropertyChanges = null;
            clone.CustomPropertyChanges = null;
            return clone;
        }

        public override string ToString()
        {
            // Example: Id 5, account "acct" and group 3 give "Id: 5; Account: acct; GroupId: 3;
            // Role: " followed by the enum's text. A null Id prints as empty.
            return string.Format("Id: {0}; Account: {1}; GroupId: {2}; Role: {3}", Id, AccountId, GroupId, Role);
        }


        #endregion
    }
}
