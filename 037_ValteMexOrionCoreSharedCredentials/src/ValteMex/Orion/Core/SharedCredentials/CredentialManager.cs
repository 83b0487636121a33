/*
 * Stores credentials of any Credential subclass in two tables. Each credential gets one Credential
 * row with its ID, name, description, type name and owner, plus one CredentialProperty row per
 * property that carries CredentialPropertyAttribute. Reads match on owner and the type's full
 * name, build the base fields in ReadCredentials, then fill the marked properties in
 * LoadProperties, which parses each stored string back into the property's type. AddCredential
 * inserts the main row first because the property rows need the identity it returns.
 * GetStoredProperties alone decides which properties are written and which are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.SharedCredentials
{
    /// <summary>
    /// Reads and writes credentials in the Credential and CredentialProperty tables; a credential
    /// belongs to an owner ("Orion", "VIM", ...) and is stored under its type's full name, each
    /// <see cref="CredentialPropertyAttribute"/> property as one name/value row.
    /// </summary>
    public class CredentialManager
    {
        /// <summary>
        /// Returns only credentials stored under exactly T's full name, in ID order.
        /// ReadCredentials hands back a filled list, so disposing the command on return does not
        /// cut off the caller's enumeration.
        /// </summary>
        public IEnumerable<T> GetCredentials<T>(string owner) where T : Credential, new()
        {
            using (SqlCommand command = SqlHelper.GetTextCommand(
                "SELECT ID, Name, Description FROM Credential WHERE CredentialOwner = @owner AND CredentialType = @type ORDER BY ID"))
            {
                command.Parameters.AddWithValue("@owner", owner);
                // This must equal what AddCredential wrote from credential.GetType().FullName, or
                // the row is never found here.
                command.Parameters.AddWithValue("@type", typeof(T).FullName);
                return ReadCredentials<T>(command);
            }
        }

        /// <summary>
        /// Returns null when no row matches all three of owner, type and id, including an id that
        /// belongs to another owner or type.
        /// </summary>
        public T GetCredential<T>(string owner, int id) where T : Credential, new()
        {
            using (SqlCommand command = SqlHelper.GetTextCommand(
                "SELECT ID, Name, Description FROM Credential WHERE CredentialOwner = @owner AND CredentialType = @type AND ID = @id"))
            {
                command.Parameters.AddWithValue("@owner", owner);
                command.Parameters.AddWithValue("@type", typeof(T).FullName);
                command.Parameters.AddWithValue("@id", id);
                return ReadCredentials<T>(command).FirstOrDefault();
            }
        }

        /// <summary>
        /// Stores a new credential and sets its ID.
        /// </summary>
        public void AddCredential<T>(string owner, T credential) where T : Credential
        {
            if (credential == null)
                throw new ArgumentNullException("credential");

            using (SqlCommand command = SqlHelper.GetTextCommand(
                "INSERT INTO Credential (Name, Description, CredentialType, CredentialOwner) VALUES (@name, @description, @type, @owner); SELECT CAST(SCOPE_IDENTITY() AS int)"))
            {
                // A null name or description is stored as an empty string, so it reads back as ""
                // rather than null.
                command.Parameters.AddWithValue("@name", (object)credential.Name ?? string.Empty);
                command.Parameters.AddWithValue("@description", (object)credential.Description ?? string.Empty);
                // Uses the runtime type, not T, so a credential passed in as Credential is stored
                // under its concrete type and is found by GetCredentials of that type.
                command.Parameters.AddWithValue("@type", credential.GetType().FullName);
                command.Parameters.AddWithValue("@owner", owner);
                // SCOPE_IDENTITY in the same batch yields this insert's identity. The ID is set
                // before the loop because each property row references it.
                credential.ID = Convert.ToInt32(SqlHelper.ExecuteScalar(command));
            }

            // A null property value is written as NULL. LoadProperties skips NULL rows, so such a
            // property keeps its default on reading.
            foreach (PropertyInfo property in GetStoredProperties(credential.GetType()))
            {
                object value = property.GetValue(credential, null);
                using (SqlCommand command = SqlHelper.GetTextCommand(
                    "INSERT INTO CredentialProperty (CredentialID, Name, Value) VALUES (@id, @name, @value)"))
                {
                    command.Parameters.AddWithValue("@id", credential.ID.Value);
                    command.Parameters.AddWithValue("@name", property.Name);
                    // Values go in as text. For example, an enum becomes its name and an int 5
                    // becomes "5"; LoadProperties parses both back.
                    command.Parameters.AddWithValue("@value", value == null ? (object)DBNull.Value : Convert.ToString(value));
                    SqlHelper.ExecuteNonQuery(command);
                }
            }
        }

        /// <summary>
        /// Reads all base rows first and loads the properties only after the reader is disposed, so
        /// no reader of this method is still open while each property query runs.
        /// </summary>
        private static List<T> ReadCredentials<T>(SqlCommand command) where T : Credential, new()
        {
            var credentials = new List<T>();
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    credentials.Add(new T
                    {
                        ID = reader.GetInt32(0),
                        Name = reader.IsDBNull(1) ? null : reader.GetString(1),
                        Description = reader.IsDBNull(2) ? null : reader.GetString(2)
                    });
                }
            }
            foreach (T credential in credentials)
                LoadProperties(credential);
            return credentials;
        }

        private static void LoadProperties(Credential credential)
        {
            // Keyed by property name. A stored row whose name matches no writable marked property
            // of the type is ignored.
            Dictionary<string, PropertyInfo> properties = GetStoredProperties(credential.GetType()).ToDictionary(p => p.Name);
            using (SqlCommand command = SqlHelper.GetTextCommand("SELECT Name, Value FROM CredentialProperty WHERE CredentialID = @id"))
            {
                command.Parameters.AddWithValue("@id", credential.ID.Value);
                using (IDataReader reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        PropertyInfo property;
                        // Skips rows with a NULL value and rows for unknown names; the property
                        // keeps whatever value the new instance had.
                        if (reader.IsDBNull(1) || !properties.TryGetValue(reader.GetString(0), out property))
                            continue;
                        string value = reader.GetString(1);
                        Type type = property.PropertyType;
                        // Enums are parsed by name with Enum.Parse. Other types go through
                        // Convert.ChangeType, so "5" for an int property becomes 5.
                        property.SetValue(credential, type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type), null);
                    }
                }
            }
        }

        private static IEnumerable<PropertyInfo> GetStoredProperties(Type type)
        {
            // CanWrite is required because LoadProperties sets these properties. The attribute
            // lookup includes inherited declarations.
            return type.GetProperties().Where(p => p.CanWrite && p.IsDefined(typeof(CredentialPropertyAttribute), true));
        }
    }
}
