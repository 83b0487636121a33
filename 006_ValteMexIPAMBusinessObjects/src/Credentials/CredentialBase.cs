/*
 * Abstract base for stored credentials: ID, name, description, owner and user name, with
 * IsRescanRequired raised by any setter that sees a changed value. For auditing, the runtime
 * type's public properties marked [Auditable] are found by reflection once per instance and
 * cached, along with those also marked [NonDisplayAudit]. BusinessObjectToDataRow builds the row
 * through AuditHelper from the first list and then hashes the columns named in the second.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects.Credentials
{
    [DataContract(Name="CredentialBase", Namespace=ProtoNamespaces.CredentialsNamespace)]
    public abstract class CredentialBase : ICredentials, IAuditable
    {
		public const string StorageOwnerId = "IPAM";
                
        /// <summary>
        /// Nothing in this class clears the flag; it has to be reset from outside.
        /// </summary>
        [DataMember(Name="IsRescanRequired")] public bool IsRescanRequired {get; set;}

        /// <summary>
        /// ID and Description are serialized through their properties, so their setters run during
        /// deserialization and compare against the current field.
        /// </summary>
        [DataMember(Name="ID")]
        public int ID
        {
            get{ return id; }
            set
            {
                IsRescanRequired |= value != id;
                id = value;
            }
        }
        internal int id;

        [Auditable]
        public string Name
        {
            get{ return name; }
            set
            {
                IsRescanRequired |= value != name;
                name = value;
            }
        }
        // Name, Owner, UserName and the subclass members come after IsRescanRequired on the wire,
        // so the serializer fills their fields: through the setters a load would set the flag.
        [DataMember(Name="Name")] internal string name;

        [DataMember(Name="Description")][Auditable]
        public string Description
        {
            get{ return description; }
            set
            {
                IsRescanRequired |= value != description;
                description = value;
            }
        }
        internal string description;

        /// <summary>
        /// Owner carries no [Auditable], so it never appears in the audit row, though changing it
        /// still raises the flag.
        /// </summary>
        public string Owner
        {
            get{ return owner; }
            set
            {
                IsRescanRequired |= value != owner;
                owner = value;
            }
        }
        [DataMember(Name="Owner")] internal string owner;

        [Auditable]
        public string UserName
        {
            get{ return username; }
            set
            {
                IsRescanRequired |= value != username;
                username = value;
            }
        }
        [DataMember(Name="UserName")] internal string username;

        /// <summary>
        /// Per-instance caches, null until CollectAuditProperties first runs.
        /// </summary>
        protected System.Collections.Generic.List<string> auditProperties;
        protected System.Collections.Generic.List<string> nonDisplayProperties;

        public System.Collections.Generic.IEnumerable<string> PropertiesToAudit
        {
            get
            {
                // Filling the cache here lets PropertiesToAudit be enumerated on its own, before
                // any audit row is built.
                CollectAuditProperties();
                foreach (string propertyName in auditProperties)
                    yield return propertyName;
            }
        }

        /// <summary>
        /// Builds an audit row from the [Auditable] properties. Values of [NonDisplayAudit]
        /// properties are replaced by the hex SHA-256 digest of their text, so the row never carries
        /// them in plain text, and a changed value still gives a changed digest.
        /// </summary>
        public System.Data.DataRow BusinessObjectToDataRow()
        {
            // Ensures nonDisplayProperties is not null before the loop below reads it.
            CollectAuditProperties();
            System.Data.DataRow row = ValteMex.IPAM.BusinessObjects.AuditHelper.ToDataRow(this,this.PropertiesToAudit);

            foreach (string propertyName in nonDisplayProperties)
            {
                // A [NonDisplayAudit] name is hashed only if AuditHelper produced a column for it.
                if(row.Table.Columns.Contains(propertyName))
                    using (var sha = System.Security.Cryptography.SHA256.Create())
                        row[propertyName] = BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(row[propertyName].ToString()))).Replace("-", "");
            }

            return row;
        }

        private void CollectAuditProperties()
        {
            // Both lists are built together, so once they exist the reflection pass is skipped for
            // the life of the object.
            if (auditProperties != null && nonDisplayProperties != null)
                return;
            auditProperties = new System.Collections.Generic.List<string>();
            nonDisplayProperties = new System.Collections.Generic.List<string>();
            // GetProperties returns the runtime type's public properties, so a subclass such as
            // CLICredential adds its own members; reflection promises no property order, so the
            // list order is not fixed.
            System.Reflection.PropertyInfo[] props = this.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo prop in props)
            {
                if (!prop.IsDefined(typeof(AuditableAttribute), false))
                    continue;
                auditProperties.Add(prop.Name);
                if (prop.IsDefined(typeof(NonDisplayAuditAttribute), false))
                    nonDisplayProperties.Add(prop.Name);
            }
        }
    }
}
